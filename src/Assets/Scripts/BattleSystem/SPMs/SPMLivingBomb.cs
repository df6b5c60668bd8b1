/// <summary>
/// Resolves Living Bomb as an explosion dealing holy-type damage that is computed up front from the
/// actor's HP max and level. The result is then applied through AttackWithPrecalculatedDmg. When
/// the target is the actor itself, the damage is set to its current HP. ExecuteSPM has no try
/// block, so its exceptions reach the caller.
/// </summary>
public class SPMLivingBomb : SPM {
    private SPMLivingBomb(SystemRegistry reg, int id) : base(reg) {
        this.id = id;
        this.targetType = TARGET_TYPE_FOE;
        this.aiUsage = true;
        this.rangeType = 0;
        this.aoeType = 2;
        this.sp = 2;
        this.name = "Living Bomb";
        this.description = "The unit retreats instantly from battle with a loud bang (HP Max).";
    }

    private static SPMLivingBomb singleton = null;

    public static SPMLivingBomb Create(SystemRegistry reg, int id) {
        if (singleton == null)
            singleton = new SPMLivingBomb(reg, id);
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound) {
        Char chrTarget = SPM.mReg.charList.Get(target);
        // Raw damage is random between HPMax/5+Lvl and HPMax-HPMax/4+Lvl. HPMax 100 and Lvl 10
        // give 30 to 85, which CalculateEffectiveDamage turns into a Damage with an amount and a
        // critical flag.
        Damage dmg = SPM.mReg.ce.CalculateEffectiveDamage(chrActor, chrTarget, Randomizer.getInt(chrActor.GetHPMax() / 5 + chrActor.GetLvl(), chrActor.GetHPMax() - chrActor.GetHPMax() / 4 + chrActor.GetLvl()), CharConstants.ATK_TYPE_HOLY, false);
        // A self-target takes exactly its remaining HP, which overrides the rolled amount. The
        // rolled critical flag is kept.
        if (chrTarget == chrActor)
            dmg.amount = chrActor.GetHP();
        SPM.mReg.ce.AttackWithPrecalculatedDmg(chrActor, chrTarget, dmg.amount, dmg.flagCritical, EffectFactory.ATK_EXPLODE, flagPlaySound, false, true);
    }
}
