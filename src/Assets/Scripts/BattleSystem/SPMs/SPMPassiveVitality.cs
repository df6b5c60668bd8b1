/// <summary>
/// Defines the Vitality passive skill as one shared instance flagged passive and not for AI use.
/// Its attributeGain adds 20 to both HP max and current HP.
/// </summary>
public class SPMPassiveVitality : SPM {
    private SPMPassiveVitality(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FRIEND;
        this.aiUsage = false;
        this.flagPassiveSkill = true;
        attributeGain = new Attributes();
        attributeGain.SetHPMax(20);
        attributeGain.SetHP(20);
        this.name = "Vitality";
        this.description = "Attribute Bonus: HP +20";
    }

    private static SPMPassiveVitality singleton = null;

    public static SPMPassiveVitality Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMPassiveVitality(reg, id);
        return singleton;
    }

    /// <summary>
    /// Empty, so executing the skill does nothing; its effect is the attributeGain set in the
    /// constructor.
    /// </summary>
    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
    }
}
