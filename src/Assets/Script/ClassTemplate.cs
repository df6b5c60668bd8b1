/// <summary>
/// Per-class data record with public fields and no behavior.
/// </summary>
public class ClassTemplate {
		
	/// <summary>
	/// identifier of the class template specifying which character this template refers to
	/// </summary>
	public byte templateId; 
		
	/// <summary>
	/// Start Attributes contains the character minimum attributes he starts with.
	/// </summary>
	public Attributes startAttributes;
		
	/// <summary>
	///  Lvl Up Attributes is the attribute spreading screen in case of lvl up.
	/// </summary>
	public Attributes lvlUpAttributes;
		
	/// <summary>
	/// Identifier of the attribute this character is focussed on 
	/// </summary>
	public byte focussedAttrib;
		
	/// <summary>
	/// Identifier for determining the usable weapon type for this character
	/// </summary>
	public byte wpnCatalogId;
		
	/// <summary>
	/// Identifier for determining the usable armor type for this character
	/// </summary>
	public byte armorCatalogId;
		
	/// <summary>
	/// The type of attack this character has ... range, melee (axe, sword, charge...)
	/// </summary>
	public byte atkType;
		
	/// <summary>
	/// SPM mini list.
	/// Special movement: It is here implemented as a skill as well. 
	/// </summary>
	public SPMMiniList spmMiniList;
		
	/// <summary>
	/// Determines the equipped item type wpn
	/// </summary>
	public byte equippedItemTypeWpn;
		
	/// <summary>
	/// Determines the equipped item type armor
	/// </summary>
	public byte equippedItemTypeArmor;
	/// <summary>
	/// Every reference field is created here, so a new template never holds null attributes or a
	/// null SPM list. Both equipped types start as the NONE item types.
	/// </summary>
	public ClassTemplate () {
		startAttributes = new Attributes();
		lvlUpAttributes = new Attributes();
		spmMiniList = new SPMMiniList();
		equippedItemTypeWpn = Item.TYPE_WPN_NONE;
		equippedItemTypeArmor = Item.TYPE_ARMOR_NONE;
	}

}
