/// <summary>
/// Defines the Mobility passive skill as one shared instance flagged passive and not for AI use.
/// Its attributeGain carries movement range +1.
/// </summary>
public class SPMPassiveMobility : SPM {
    private SPMPassiveMobility(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.flagPassiveSkill = true;
        attributeGain = new Attributes();
        attributeGain.SetMovRange(1);
        this.name = "Mobility";
        this.description = "Attribute Bonus: Move Range +1";
    }

    private static SPMPassiveMobility singleton = null;

    public static SPMPassiveMobility Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPassiveMobility(reg, id);
        return singleton;
    }

    /// <summary>
    /// Empty, so executing the skill does nothing; its effect is the attributeGain set in the
    /// constructor.
    /// </summary>
    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
    }
}
