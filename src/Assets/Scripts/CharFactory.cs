/*
 * Builds game characters from binary class specifications and class templates stored as Unity text
 * assets under "scenarios/". Each parsed specification and template is kept in a static cache
 * keyed by its id, and both caches are shared by all callers for the life of the process. Create
 * loads the specification for a class id and constructs the Char with its visual and roster data.
 * It then copies the template's starting attributes and elite scaling onto the character and
 * levels it up. Characters that are not being loaded also get the focus boost, random equipment
 * and a rest.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class CharFactory {	
	/// <summary>
	/// Keyed by the class id byte; holds only specifications that were read completely, so a failed
	/// load is retried on the next request.
	/// </summary>
	protected static Hashtable classSpecCache = new Hashtable();
	/// <summary>
	/// Keyed by template id; unlike the specification cache it also stores templates whose load
	/// failed, with whatever values they held at that point.
	/// </summary>
	protected static Hashtable classTemplateCache = new Hashtable();

	protected static Attributes lvlUp = new Attributes();
	
	public CharFactory() {		
	}
	
	//--- ONLY FOR GAME RUN .................
	public static Char Create (SystemRegistry reg, bool loadedChar, byte classId, int level, 
	string firstName, int posX, int posY, 
	int faction, bool flagKeyChar, int eliteLvl, bool flagSummoned, bool flagWithGameObjects) {
		
		CharClassSpecification charClassSpec = GetCharClassSpecification(reg, classId);
		
		// The specification's frame sequence speed is an integer divided by 1000 into a float, so
		// a stored 250 becomes 0.25.
		Char chr = new Char ( reg, charClassSpec.classImageName, charClassSpec.classId, firstName, charClassSpec.gender, 
			faction, flagKeyChar, eliteLvl, flagSummoned, ((float)charClassSpec.frameSequenceSpeed)/1000, flagWithGameObjects
		);
		chr.SetXY(posX, posY);
		chr.SetRangeType(charClassSpec.rangeType);
		chr.SetHireFee(charClassSpec.hireFee);
		chr.SetRace(charClassSpec.race);
		chr.className = charClassSpec.className;
		chr.templateId = charClassSpec.templateId;
		chr.SetGameObjectName();
		
		// The template is applied first, so ForceLvlUp and every later step see the template's
		// base attributes, attack type and focussed attribute.
		ClassTemplate template = GetClassTemplate(reg, charClassSpec.templateId);
		ApplyClassTemplate(reg, chr, template);

		chr.ForceLvlUp(level);
		// Loaded characters skip the focus boost, random equipment and rest that a newly created
		// character receives.
		if (!loadedChar) {			
			Focus.ApplyAttribChange(chr, chr.GetFocussedAttrib(), Focus.GetAttribBoost(chr.GetFocussedAttrib(), level));
			// Runs after ForceLvlUp, so the random item levels are drawn relative to the final
			// character level.
			ApplyStandardEquipment(reg, chr, template);
						
			chr.Rest();
		}
		return chr;
	}

	/// <summary>
	/// Returns the cached template or reads it from its asset; the read itself stores the result in
	/// the cache.
	/// </summary>
	public static ClassTemplate GetClassTemplate(SystemRegistry reg, byte templateId) {
		ClassTemplate template = (ClassTemplate) classTemplateCache[templateId];		
		if (template == null) {
			template = ReadPersistentClassTemplate(reg, templateId);
		}		
		return template;
	}
	
	public static CharClassSpecification GetCharClassSpecification(SystemRegistry reg, byte classId) {
		CharClassSpecification spec = (CharClassSpecification) classSpecCache[classId];
		// On a cache miss the specification starts with default values; if loading fails they are
		// returned as they are and nothing is cached.
		if (spec == null) {
			spec = new CharClassSpecification();
			try {
				// The asset name is "cs" followed by the decimal class id, e.g. class 12 loads
				// scenarios/cs12.
				string characterlistFilename = ("cs" + classId);
				TextAsset textAsset = Resources.Load ("scenarios/" + characterlistFilename) as TextAsset;
				// A missing asset leaves textAsset null, so reading its bytes throws and the catch
				// below logs the class id.
				Stream inStream = new MemoryStream(textAsset.bytes);
				using (BinaryReader binReader = new BinaryReader(inStream)) {
					binReader.BaseStream.Seek(0, SeekOrigin.Begin);						
	            
					// Fields must be read in exactly this order, since they follow one another in
					// the asset's binary layout.
					spec.classId = Platform.ReadByte(binReader ,1);
					spec.templateId = Platform.ReadByte(binReader ,1);
					spec.className = Platform.ReadString(binReader ,1);
					spec.race = Platform.ReadByte(binReader ,1);
					spec.gender = Platform.ReadByte(binReader ,1);
					spec.classImageName = Platform.ReadString(binReader ,1);
					spec.rangeType = Platform.ReadInt(binReader ,1);
					spec.hireFee = Platform.ReadInt(binReader ,1);
					spec.frameSequenceSpeed = Platform.ReadInt(binReader ,1);
					
					// Cached only after every field was read, so a truncated asset never enters
					// the cache.
					classSpecCache.Add(classId, spec);			
					binReader.Close();
					Resources.UnloadAsset (textAsset);
				}
			} catch {
				Debug.Log(" Problem to load class specification for CLASS_ID=" +classId);
			}				
		}
		return spec;
	}
	
	/// <summary>
	/// Copies the template's catalog ids, attack type, SPM list and starting attributes onto the
	/// character, then scales them by its elite level.
	/// </summary>
	public static void ApplyClassTemplate(SystemRegistry reg, Char chr, ClassTemplate templ) {
		chr.wpnCatalogId			= templ.wpnCatalogId;
		chr.armorCatalogId			= templ.armorCatalogId;
		chr.SetAtkType(templ.atkType);
		chr.spmMiniList				= templ.spmMiniList;
		
		chr.hpMax					= templ.startAttributes.GetHPMax();
		chr.spMax					= templ.startAttributes.GetSPMax();
		chr.atk						= templ.startAttributes.GetAtk();
		chr.pow						= templ.startAttributes.GetPow();
		chr.defPhy					= templ.startAttributes.GetDefPhy();
		chr.defMag					= templ.startAttributes.GetDefMag();
		chr.defBow					= templ.startAttributes.GetDefBow();
		chr.aggro					= templ.startAttributes.GetAgg();
		chr.critChance				= templ.startAttributes.GetCritChance();
		chr.movRange				= templ.startAttributes.GetMovRange();
		chr.hpRegen					= templ.startAttributes.GetHPRegen();
		
		
		// The elite level splits in two: its last two digits multiply HP and HP regen, and its
		// hundreds plus one scale SP, attack and power. Example: elite level 102 gives bonus 2 and
		// factor 2, so hpMax 100 becomes 300, hpRegen 4 becomes 8 and spMax 20 becomes 40; elite
		// level 0 leaves everything unchanged.
		int statIncrFactorBonus		= chr.GetEliteLvl() % 100;
		int statIncrFactor			= 0;
		if (chr.GetEliteLvl() > 0) {
			statIncrFactor = 1 + chr.GetEliteLvl() / 100;
		}
		
		// Integer arithmetic: hpRegen is multiplied before halving, while SP, attack and power are
		// halved first, so odd values lose a point, e.g. atk 7 with factor 1 becomes 10.
		chr.hpMax					+= statIncrFactorBonus * chr.hpMax;
		chr.hpRegen					+= statIncrFactorBonus * chr.hpRegen / 2;
		
		chr.spMax					+= statIncrFactor * (chr.spMax / 2);
		chr.atk						+= statIncrFactor * (chr.atk / 2);
		
		chr.pow						+= statIncrFactor * (chr.pow / 2);
		
		chr.SetFocussedAttrib(templ.focussedAttrib);
	}
	
	/// <summary>
	/// The template's weapon and armor fields are only checked against NONE; the actual item types
	/// come from the GetRandom...Type calls for this character. Item levels are drawn between the
	/// character level minus 3 for weapons, 4 for armor or 5 for amulets and rings, at least 1, and
	/// the character level capped at CHAR_MAX_LVL; e.g. level 6 gives weapon levels 3 to 6.
	/// </summary>
	public static void ApplyStandardEquipment(SystemRegistry reg, Char chr, ClassTemplate templ) {
		
		if (templ.equippedItemTypeWpn != Item.TYPE_WPN_NONE) {
			reg.items.EquipItem(chr, reg.items.GetRandomWpnType(chr),  (byte) Randomizer.getInt(Mathf.Max(1,chr.GetLvl()-3), Mathf.Min(reg.cfg.CHAR_MAX_LVL, chr.GetLvl())) );
		}

		if (templ.equippedItemTypeArmor != Item.TYPE_ARMOR_NONE) {
			reg.items.EquipItem(chr, reg.items.GetRandomArmorType(chr), (byte) Randomizer.getInt(Mathf.Max(1,chr.GetLvl()-4), Mathf.Min(reg.cfg.CHAR_MAX_LVL, chr.GetLvl())) );
		}
		
		// Level 1 characters get no amulet or ring.
		if (chr.GetLvl() > 1) {
			// amulet and ring are chance dependent			
			int chanceValue = Randomizer.getInt(1, 6 + chr.GetLvl() + GameOptions.difficulty);
			if (chanceValue != 2) {
				reg.items.EquipItem(chr, reg.items.GetRandomAmuletType(chr), (byte) Randomizer.getInt(Mathf.Max(1,chr.GetLvl()-5), Mathf.Min(reg.cfg.CHAR_MAX_LVL, chr.GetLvl())) );
			}
			chanceValue = Randomizer.getInt(1, 6 + chr.GetLvl() + GameOptions.difficulty);
			if (chanceValue != 3) {
				reg.items.EquipItem(chr, reg.items.GetRandomRingType(chr), (byte) Randomizer.getInt(Mathf.Max(1,chr.GetLvl()-5), Mathf.Min(reg.cfg.CHAR_MAX_LVL, chr.GetLvl())) );
			}
		} 
	}

	//---- private stuff -------------
	
	protected static ClassTemplate ReadPersistentClassTemplate(SystemRegistry reg, byte templateId) {
		// Starts from a default template that is cached even if reading fails partway, so later
		// requests get whatever fields were filled before the error.
		ClassTemplate template = new ClassTemplate();
		try {
			// The asset name is "ct" followed by the decimal template id.
			string templateFilename = ("ct" + templateId);
			TextAsset textAsset = Resources.Load ("scenarios/" + templateFilename) as TextAsset;
			Stream inStream = new MemoryStream(textAsset.bytes);
			using (BinaryReader binReader = new BinaryReader(inStream)) {
				binReader.BaseStream.Seek(0, SeekOrigin.Begin);				
            
				// Layout in order: template id, catalog ids and attack type; an int count followed
				// by that many int pairs for the SPM list; eleven start attribute ints; weapon and
				// armor item type bytes; eleven level-up attribute ints; and the focussed
				// attribute byte.
				template.templateId			= Platform.ReadByte(binReader ,1);
				template.wpnCatalogId		= Platform.ReadByte(binReader ,1);
				template.armorCatalogId		= Platform.ReadByte(binReader ,1);
				template.atkType			= Platform.ReadByte(binReader ,1);
				int listCount				= Platform.ReadInt(binReader ,1);
	            for (int i=0; i < listCount; i++) {				
					// C# evaluates arguments left to right, so the first int read goes to
					// SPMMini's first parameter; a count of zero or less adds nothing.
					template.spmMiniList.Add(new SPMMini(Platform.ReadInt(binReader ,1), Platform.ReadInt(binReader ,1)));				
				}
				
				template.startAttributes.SetHPMax(Platform.ReadInt(binReader ,1));
				template.startAttributes.SetSPMax(Platform.ReadInt(binReader ,1));
				template.startAttributes.SetAtk(Platform.ReadInt(binReader ,1));
				template.startAttributes.SetPow(Platform.ReadInt(binReader ,1));
				template.startAttributes.SetDefPhy(Platform.ReadInt(binReader ,1));			
				template.startAttributes.SetDefMag(Platform.ReadInt(binReader ,1));			
				template.startAttributes.SetDefBow(Platform.ReadInt(binReader ,1));			
				template.startAttributes.SetAgg(Platform.ReadInt(binReader ,1));
				template.startAttributes.SetCritChance(Platform.ReadInt(binReader ,1));			
				template.startAttributes.SetMovRange(Platform.ReadInt(binReader ,1));
				template.startAttributes.SetHPRegen(Platform.ReadInt(binReader ,1));
									
				template.equippedItemTypeWpn				= Platform.ReadByte(binReader ,1);
				template.equippedItemTypeArmor				= Platform.ReadByte(binReader ,1);
				

				template.lvlUpAttributes.SetHPMax(Platform.ReadInt(binReader ,1));
				template.lvlUpAttributes.SetSPMax(Platform.ReadInt(binReader ,1));
				template.lvlUpAttributes.SetAtk(Platform.ReadInt(binReader ,1));
				template.lvlUpAttributes.SetPow(Platform.ReadInt(binReader ,1));
				template.lvlUpAttributes.SetDefPhy(Platform.ReadInt(binReader ,1));			
				template.lvlUpAttributes.SetDefMag(Platform.ReadInt(binReader ,1));			
				template.lvlUpAttributes.SetDefBow(Platform.ReadInt(binReader ,1));			
				template.lvlUpAttributes.SetAgg(Platform.ReadInt(binReader ,1));
				template.lvlUpAttributes.SetCritChance(Platform.ReadInt(binReader ,1));			
				template.lvlUpAttributes.SetMovRange(Platform.ReadInt(binReader ,1));
				template.lvlUpAttributes.SetHPRegen(Platform.ReadInt(binReader ,1));
				
				template.focussedAttrib 						= Platform.ReadByte(binReader ,1);
							
				binReader.Close();
				Resources.UnloadAsset (textAsset);
			}
		} catch {
			Debug.Log(" Problem to load class template for TEMPLATE_ID=" +templateId);
		}
		// Hashtable.Add throws on a duplicate key; GetClassTemplate calls this only after a cache
		// miss.
		classTemplateCache.Add(templateId, template);			
		
		return template;
	}
}
