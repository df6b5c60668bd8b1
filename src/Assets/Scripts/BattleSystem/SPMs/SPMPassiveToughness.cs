/// <summary>
/// Defines the Toughness passive skill as one shared instance flagged passive and not for AI use.
/// Its attributeGain raises physical, magic and bow defense by 5 each.
/// </summary>
public class SPMPassiveToughness : SPM {
    private SPMPassiveToughness(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.flagPassiveSkill = true;
        attributeGain = new Attributes();
        attributeGain.SetDefPhy(5);
        attributeGain.SetDefMag(5);
        attributeGain.SetDefBow(5);

        this.name = "Toughness";
        this.description = "Attribute Bonus: DPhy +5%, DMag +5%, DBow +5%";
    }

    private static SPMPassiveToughness singleton = null;

    public static SPMPassiveToughness Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPassiveToughness(reg, id);
        return singleton;
    }

    /// <summary>
    /// Empty, so executing the skill does nothing; its three defense gains in attributeGain carry
    /// the whole effect.
    /// </summary>
    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
    }
}
