/// <summary>
/// Defines the Brutality passive skill as one shared instance flagged passive and not for AI use.
/// Its attributeGain carries Atk +10.
/// </summary>
public class SPMPassiveBrutality : SPM {
    private SPMPassiveBrutality(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.flagPassiveSkill = true;
        attributeGain = new Attributes();
        attributeGain.SetAtk(10);
        this.name = "Brutality";
        this.description = "Attribute Bonus: Atk +10";
    }

    private static SPMPassiveBrutality singleton = null;

    public static SPMPassiveBrutality Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPassiveBrutality(reg, id);
        return singleton;
    }

    /// <summary>
    /// Empty, so executing the skill does nothing; its effect is the attributeGain set in the
    /// constructor.
    /// </summary>
    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
    }
}
