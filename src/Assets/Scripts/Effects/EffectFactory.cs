/*
 * Turns an integer effect ID and a grid position into a ready-to-run Effect object, and picks the
 * attack effect ID that suits an attacker. Create switches on the ID and asks reg.factory for the
 * matching kind of effect: scrolling text, HP-loss marker, missile, frame-sequence animation or
 * scrolling image. It then sets the effect's position, frames and speed before returning it.
 * GetWpnRelatedEffectId returns an ATK_ ID that callers can pass back into Create. The three
 * object parameters carry extra data for each ID and are unboxed by cast, so their runtime types
 * must match what that case reads.
 */
using UnityEngine;

public abstract class EffectFactory
{
	/// <summary>
	/// IDs are grouped by hundreds: BAS_ for general feedback, ATK_ for attack visuals and SPM_ for
	/// spell effects. Values in the gaps, such as 2 or 207 to 210, have no case in Create, which
	/// returns null for them.
	/// </summary>
	public const int NONE=-1;
	public const int BAS_FAILURE=0;
	public const int BAS_LEVEL_UP=1;
	public const int BAS_HP_LOSS=3;
	public const int BAS_ATTRIBUTE_CHANGE=4;
	public const int BAS_GET_KILL_REWARD=5;
	public const int ATK_ARROW=100;
	public const int ATK_BLUNT_WPN=101;
	public const int ATK_SPEAR=102;
	public const int ATK_SLASH=103;
	public const int ATK_THUNDER=104;
	public const int ATK_FIRE=105;
	public const int ATK_STAFF=106;
	public const int ATK_EXPLODE=107;
	public const int ATK_ANIMAL=108;
	public const int ATK_FIRE_HOLY=109;
	public const int ATK_BLOOD_BOLT=110;
	public const int SPM_SHIELD=200;
	public const int SPM_HEAL=201;
	public const int SPM_DISTRACT=202;
	public const int SPM_TELEPORT=203;
	public const int SPM_SKULL=204;
	public const int SPM_CURE=205;
	public const int SPM_WEAKEN=206;
	public const int SPM_STEALTH=211;

	/// <summary>
	/// flagSound only chooses between a case's own sound and SOUND_NONE. NONE and BAS_LEVEL_UP are
	/// silent whatever the flag, and BAS_HP_LOSS takes no sound at all. An unmatched ID ends in
	/// null, so callers must check the result before adding it to an EffectList.
	/// </summary>
	public static Effect Create(SystemRegistry reg, int effectId, bool flagSound, int posX, int posY, System.Object param1, System.Object param2, System.Object param3)
	{
		switch(effectId)
		{
		case NONE:
			// NONE still builds an object: an empty, silent text that scrolls for 1.0 like the
			// other texts, so the caller gets an effect that is busy for that time rather than
			// null.
			EffectScrollingText efcNone=reg.factory.CreateEffectScrollingText(reg, "", GameConfiguration.COLOR_RED, GameConfiguration.SOUND_NONE);
			efcNone.Init(reg);
			efcNone.SetXYAndSpeed(posX, posY, 1.0f);
			return efcNone;
		case BAS_FAILURE:
			EffectScrollingText efc_failure=reg.factory.CreateEffectScrollingText(reg, "Failed", GameConfiguration.COLOR_RED, flagSound ? GameConfiguration.SOUND_FAILURE : GameConfiguration.SOUND_NONE);
			efc_failure.Init(reg);
			efc_failure.SetXYAndSpeed(posX, posY, 1.0f);
			return efc_failure;
		case BAS_LEVEL_UP:
			EffectScrollingText efc_level_up=reg.factory.CreateEffectScrollingText(reg, "Lvl Up", GameConfiguration.COLOR_WHITE, GameConfiguration.SOUND_NONE);
			efc_level_up.Init(reg);
			efc_level_up.SetXYAndSpeed(posX, posY, 1.0f);
			return efc_level_up;
		case BAS_HP_LOSS:
			// param1 must be a boxed int and param2 a boxed bool; unboxing to any other type
			// throws InvalidCastException.
			int hp=(int)param1;
			bool flagCriticalHit=(bool)param2;
			// Unlike the text cases there is no Init call here, yet SetXY reads the font made in
			// EffectHPLoss.Init, so the object returned by CreateEffectHPLoss must already be
			// initialised.
			EffectHPLoss efc_hp_loss=reg.factory.CreateEffectHPLoss(reg, flagCriticalHit, hp);
			efc_hp_loss.SetXY(posX, posY);
			return efc_hp_loss;
		case BAS_ATTRIBUTE_CHANGE:
			string attribute=(string)param1;
			int value=(int)param2;
			// Zero and positive values get an explicit plus, so ("STR", 5) gives "STR+5" in blue.
			// A negative int already prints its minus sign, so ("STR", -3) is rebuilt as "STR-3"
			// and drawn red.
			string attribute_value=attribute+"+"+value;
			byte attributeColor=GameConfiguration.COLOR_BLUE;
			if(value < 0)
			{
				attribute_value=attribute+value;
				attributeColor=GameConfiguration.COLOR_RED;
			}  
			EffectScrollingText efc_attribute=reg.factory.CreateEffectScrollingText(reg, attribute_value, attributeColor, GameConfiguration.SOUND_NONE);  
			efc_attribute.Init(reg);
			efc_attribute.SetXYAndSpeed(posX, posY, 1.0f);
			return efc_attribute; 
		case BAS_GET_KILL_REWARD:
			// param1 is the finished reward text; it is shown exactly as given, with no sound.
			string kill_reward=(string)param1;
			EffectScrollingText efc_kill_reward=reg.factory.CreateEffectScrollingText(reg, kill_reward, 3,GameConfiguration.SOUND_NONE);
			efc_kill_reward.Init(reg);
			efc_kill_reward.SetXYAndSpeed(posX, posY, 1.0f);  
			return efc_kill_reward; 
			
		case ATK_ARROW:
			// param1 is the launch Coord, param2 the texture name handed to the missile and param3
			// a boxed byte sound ID; a boxed int in param3 throws on this cast. The target is the
			// (posX, posY) cell.
			Coord arrowFromPos=(Coord)param1;
			string tag_arrow=(string)param2;
			byte soundId_arrow=(byte)param3;
			float arrowSpeed=0.08f;
			EffectMissile efc_arrow=reg.factory.CreateEffectMissile(reg, 3, arrowFromPos, new Coord(posX, posY), arrowSpeed, tag_arrow, flagSound ? soundId_arrow : GameConfiguration.SOUND_NONE,false);
			// The arrow shows only frame 0 of its texture, while ATK_STAFF shows frame 2 of
			// ef_arrow.png.
			efc_arrow.SetFrameSequence(new int[]{0});
			return efc_arrow;
		case ATK_BLUNT_WPN:
			// The four melee cases (blunt, animal, spear and slash) share the same five-frame
			// ef7.png animation at speed 0.06 and differ only in the sound played.
			EffectFrameSequence efc_blunt=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_BLOW : GameConfiguration.SOUND_NONE);
			efc_blunt.SetXY(posX, posY);
			efc_blunt.SetFrameSequence(new int[] {0,1,2,3,4});
			efc_blunt.SetFrameSequenceSpeed(0.06f);
			return efc_blunt;
		case ATK_ANIMAL:
			EffectFrameSequence efc_animal=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_ANIMAL_GROWL : GameConfiguration.SOUND_NONE);
			efc_animal.SetXY(posX, posY);
			efc_animal.SetFrameSequence(new int[] {0,1,2,3,4});
			efc_animal.SetFrameSequenceSpeed(0.06f);
			return efc_animal;	
		case ATK_SPEAR:
			EffectFrameSequence efc_spear=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_SPEAR : GameConfiguration.SOUND_NONE);
			efc_spear.SetXY(posX, posY);
			efc_spear.SetFrameSequence(new int[] {0,1,2,3,4});
			efc_spear.SetFrameSequenceSpeed(0.06f);
			return efc_spear;
		case ATK_SLASH:
			EffectFrameSequence efc_slash=reg.factory.CreateEffectFrameSequence(reg, "ef7.png", 
			
			flagSound ? GameConfiguration.SOUND_SLASH : GameConfiguration.SOUND_NONE);
			efc_slash.SetXY(posX, posY);
			efc_slash.SetFrameSequence(new int[] {0,1,2,3,4});
			efc_slash.SetFrameSequenceSpeed(0.06f);
			return efc_slash;
		case ATK_STAFF:
			// Only param1 is read for the staff; its texture and sound are fixed.
			Coord staffFromPos=(Coord)param1;
			float staffSpeed=0.08f;
			EffectMissile efc_staff=reg.factory.CreateEffectMissile(reg, 3, staffFromPos, new Coord( posX,posY), staffSpeed, "ef_arrow.png", flagSound ? GameConfiguration.SOUND_STAFF_MISSILE : GameConfiguration.SOUND_NONE,false);
			efc_staff.SetFrameSequence(new int[]{2});
			return efc_staff;
		case ATK_EXPLODE:
			// Explosion and fire use CreateEffectFrameSequence8 and all eight frames of ef4.png,
			// where the other animations use CreateEffectFrameSequence.
			EffectFrameSequence efc_explode=reg.factory.CreateEffectFrameSequence8(reg, "ef4.png", 
			
			flagSound ? GameConfiguration.SOUND_EXPLODE : GameConfiguration.SOUND_NONE);
			efc_explode.SetXY(posX, posY);
			efc_explode.SetFrameSequence(new int[] {0,1,2,3,4,5,6,7});
			efc_explode.SetFrameSequenceSpeed(0.06f);
			return efc_explode;
		case ATK_THUNDER:
			EffectFrameSequence efc_thunder=reg.factory.CreateEffectFrameSequence(reg, "ef3.png", 
			
			flagSound ? GameConfiguration.SOUND_THUNDER : GameConfiguration.SOUND_NONE );
			efc_thunder.SetXY(posX, posY);
			// Plays 0 to 4 then steps back to 3, twice over, so the flash flickers across twelve
			// frames. ATK_BLOOD_BOLT repeats this pattern with its own texture and the thunder
			// sound.
			efc_thunder.SetFrameSequence(new int[] {0,1,2,3,4,3,0,1,2,3,4,3});
			efc_thunder.SetFrameSequenceSpeed(0.065f);
			return efc_thunder; 			
		case ATK_BLOOD_BOLT:
			EffectFrameSequence efc_blood_bolt=reg.factory.CreateEffectFrameSequence(reg, "ef_blood_bolt.png", 
			
			flagSound ? GameConfiguration.SOUND_THUNDER : GameConfiguration.SOUND_NONE );
			efc_blood_bolt.SetXY(posX, posY);
			efc_blood_bolt.SetFrameSequence(new int[] {0,1,2,3,4,3,0,1,2,3,4,3});
			efc_blood_bolt.SetFrameSequenceSpeed(0.065f);
			return efc_blood_bolt;
		case ATK_FIRE:
			EffectFrameSequence efc_fire=reg.factory.CreateEffectFrameSequence8(reg, "ef4.png", 
			
			flagSound ? GameConfiguration.SOUND_FIRE : GameConfiguration.SOUND_NONE);
			efc_fire.SetXY(posX, posY);
			efc_fire.SetFrameSequence(new int[] {0,1,2,3,4,5,6,7});
			efc_fire.SetFrameSequenceSpeed(0.06f);
			return efc_fire;		
		case ATK_FIRE_HOLY:
			EffectFrameSequence efc_fire_holy=reg.factory.CreateEffectFrameSequence(reg, "ef15.png", 
			
			flagSound ? GameConfiguration.SOUND_FIRE : GameConfiguration.SOUND_NONE);
			efc_fire_holy.SetXY(posX, posY);
			// The frames rise to 4 and fall back to 1, eight frames in all.
			efc_fire_holy.SetFrameSequence(new int[] {0,1,2,3,4,3,2,1});
			efc_fire_holy.SetFrameSequenceSpeed(0.06f);
			return efc_fire_holy;
		case SPM_SHIELD:
			EffectFrameSequence efc_shield=reg.factory.CreateEffectFrameSequence(reg, "ef6.png", 
			
			flagSound ? GameConfiguration.SOUND_SHIELD : GameConfiguration.SOUND_NONE);
			efc_shield.SetXY(posX, posY);
			// Frame 4 is repeated ten times, so the finished shield stays on screen until the
			// cycle ends and the effect stops being busy.
			efc_shield.SetFrameSequence(new int[] {0,1,2,3,4,4,4,4,4,4,4,4,4,4});
			efc_shield.SetFrameSequenceSpeed(0.04f);
			return efc_shield;
		case SPM_STEALTH:
			EffectFrameSequence efc_stealth=reg.factory.CreateEffectFrameSequence(reg, "ef_stealth.png", 
			
			flagSound ? GameConfiguration.SOUND_VANISH : GameConfiguration.SOUND_NONE);
			efc_stealth.SetXY(posX, posY);
			efc_stealth.SetFrameSequence(new int[] {0,1,2,3});
			efc_stealth.SetFrameSequenceSpeed(0.07f);
			return efc_stealth;						
		case SPM_HEAL:
			EffectScrollingImage efc_heal=reg.factory.CreateEffectScrollingImage(reg, "ef10.png", 
			
			flagSound ? GameConfiguration.SOUND_HEAL : GameConfiguration.SOUND_NONE);
			// The image effects move from row posY toward posY-1, and all five spell images use
			// the same 1.1 speed.
			efc_heal.SetXYAndSpeed(posX, posY, 1.1f);
			return efc_heal;
		case SPM_WEAKEN:
			EffectScrollingImage efc_weaken=reg.factory.CreateEffectScrollingImage(reg, "ef14.png", 
			
			flagSound ? GameConfiguration.SOUND_BEWITCH : GameConfiguration.SOUND_NONE);
			efc_weaken.SetXYAndSpeed(posX, posY, 1.1f);
			return efc_weaken;  
		case SPM_CURE:
			EffectScrollingImage efc_cure=reg.factory.CreateEffectScrollingImage(reg, "ef13.png", 
			
			flagSound ? GameConfiguration.SOUND_HEAL : GameConfiguration.SOUND_NONE);
			efc_cure.SetXYAndSpeed(posX, posY, 1.1f);
			return efc_cure;			
		case SPM_TELEPORT:
			EffectFrameSequence efc_teleport=reg.factory.CreateEffectFrameSequence(reg, "ef1.png", 
			
			flagSound ? GameConfiguration.SOUND_TELEPORT : GameConfiguration.SOUND_NONE);
			efc_teleport.SetXY(posX, posY);
			efc_teleport.SetFrameSequence(new int[] {0,1,2,3,4});
			efc_teleport.SetFrameSequenceSpeed(0.05f);
			return efc_teleport;
		case SPM_DISTRACT:
			EffectScrollingImage efc_distract=reg.factory.CreateEffectScrollingImage(reg, "ef8.png", 
			
			flagSound ? GameConfiguration.SOUND_BEWITCH : GameConfiguration.SOUND_NONE);
			efc_distract.SetXYAndSpeed(posX, posY, 1.1f);
			return efc_distract;
		case SPM_SKULL:
			EffectScrollingImage efc_skull=reg.factory.CreateEffectScrollingImage(reg, "ef11.png", 
			
			flagSound ? GameConfiguration.SOUND_SKULL : GameConfiguration.SOUND_NONE);
			efc_skull.SetXYAndSpeed(posX, posY, 1.1f);
			return efc_skull;
		}
		return null;
	}

	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	public static int GetWpnRelatedEffectId(Char chrAttacker)
	{
		// Race is checked first, so an animal gets ATK_ANIMAL whatever weapon it holds.
		if(chrAttacker.GetRace()==CharConstants.RACE_ANIMAL)
			return ATK_ANIMAL;
			
		switch(chrAttacker.GetWpnCatalogId())
		{		
		case Item.CATALOG_ID_STAFFS:
			return ATK_STAFF;
		case Item.CATALOG_ID_SWORDS:
			return ATK_SLASH;
		case Item.CATALOG_ID_BOWS:
			return ATK_ARROW;
		case Item.CATALOG_ID_SPEARS:
			return ATK_SPEAR;
		}
		// Any catalog ID not listed above falls back to the blunt-weapon effect.
		return ATK_BLUNT_WPN;
	}		
	
	
}
