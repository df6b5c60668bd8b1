/// <summary>
/// Defines the Willpower passive skill as one shared instance flagged passive and not for AI use.
/// Its attributeGain carries Pow +10.
/// </summary>
public class SPMPassiveWillpower : SPM {
    private SPMPassiveWillpower(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.flagPassiveSkill = true;
        attributeGain = new Attributes();
        attributeGain.SetPow(10);
        this.name = "Willpower";
        this.description = "Attribute Bonus: Pow +10";
    }

    private static SPMPassiveWillpower singleton = null;

    public static SPMPassiveWillpower Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPassiveWillpower(reg, id);
        return singleton;
    }

    /// <summary>
    /// Empty, so executing the skill does nothing; its effect is the attributeGain set in the
    /// constructor.
    /// </summary>
    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
    }
}
