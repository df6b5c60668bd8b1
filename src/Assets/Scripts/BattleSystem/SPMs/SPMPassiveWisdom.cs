/// <summary>
/// Defines the Wisdom passive skill as one shared instance flagged passive and not for AI use. Its
/// attributeGain adds 20 to both SP max and current SP.
/// </summary>
public class SPMPassiveWisdom : SPM {
    private SPMPassiveWisdom(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.flagPassiveSkill = true;
        attributeGain = new Attributes();
        attributeGain.SetSPMax(20);
        attributeGain.SetSP(20);
        this.name = "Wisdom";
        this.description = "Attribute Bonus: SP +20";
    }

    private static SPMPassiveWisdom singleton = null;

    public static SPMPassiveWisdom Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPassiveWisdom(reg, id);
        return singleton;
    }

    /// <summary>
    /// Empty, so executing the skill does nothing; its effect is the attributeGain set in the
    /// constructor.
    /// </summary>
    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
    }
}
