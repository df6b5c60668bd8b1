/// <summary>
/// Defines the Precision passive skill as one shared instance flagged passive and not for AI use.
/// Its attributeGain carries crit chance +10.
/// </summary>
public class SPMPassivePrecision : SPM {
    private SPMPassivePrecision(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.flagPassiveSkill = true;
        attributeGain = new Attributes();
        attributeGain.SetCritChance(10);
        this.name = "Precision";
        this.description = "Attribute Bonus: Crit + 10%";
    }

    private static SPMPassivePrecision singleton = null;

    public static SPMPassivePrecision Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPassivePrecision(reg, id);
        return singleton;
    }

    /// <summary>
    /// Empty, so executing the skill does nothing; its effect is the attributeGain set in the
    /// constructor.
    /// </summary>
    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
    }
}
