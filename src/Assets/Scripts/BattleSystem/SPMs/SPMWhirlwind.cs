/*
 * Execute is overridden so one use strikes the four orthogonal neighbours of posTarget. ExecuteSPM
 * is called for each occupied neighbour and deals 1.15 times Atk, uncountered, where CanAttack
 * permits. Experience for one action is granted up front and then taken back once per occupied
 * neighbour not at war with the actor. SP is deducted once at the end, and the queued SPM record
 * is cleared.
 */
using System;
public class SPMWhirlwind : SPM
{
    private SPMWhirlwind(SystemRegistry reg, int id) : base(reg)
    {
        this.id = id;
        targetType = TARGET_TYPE_FOE;
        aiUsage = (true);
        rangeType = (0);
        aoeType = (2);
        sp = (18);

        name = "Whirlwind";
        description = "A strong sweeping blow to all adjacent fields. Cannot be countered. (Atk).";
    }

    private static SPMWhirlwind singleton = null;
    public static SPMWhirlwind Create(SystemRegistry reg, int id)
    {
        if (singleton == null)
        {
            singleton = new SPMWhirlwind(reg, id);
        }
        return singleton;
    }

    protected override void ExecuteSPM(Char chrActor, Coord target, bool flagPlaySound)
    {
        try
        {
            // Skipping the actor's own square keeps the sweep from striking the actor when it
            // stands next to posTarget.
            if (chrActor.GetXY().Equals(target))
            {
                return;
            }
            if (mReg.ce.CanAttack(chrActor, target))
            {
                // Atk 20 gives 2300/100 = 23.
                mReg.ce.Attack(chrActor, mReg.charList.Get(target), (chrActor.GetAtk() * 115) / 100, chrActor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(chrActor), flagPlaySound, false, true, true);
            }
        }
        catch
        {
            if (GameConfiguration.IS_LOG_ON)
            {
                UnityEngine.Debug.Log("Exception SPMWhirlwind");
            }
        }
    }

    public override void Execute(Char chrActor, Coord posTarget)
    {
        // The neighbours are above, right, below and left, in that order, and posTarget itself is
        // not among them.
        CoordList actionPosList = new CoordList();
        actionPosList.Add(new Coord(posTarget.GetX(), posTarget.GetY()-1));
        actionPosList.Add(new Coord(posTarget.GetX()+1, posTarget.GetY()));
        actionPosList.Add(new Coord(posTarget.GetX(), posTarget.GetY()+1));
        actionPosList.Add(new Coord(posTarget.GetX()-1, posTarget.GetY()));
        System.Collections.IEnumerator iterator = actionPosList.GetEnumerator();
        // The reward is given once, before any hit, and does not depend on how many neighbours are
        // struck.
        chrActor.SetExp(chrActor.GetExp() + mReg.ce.GetExpForAction(chrActor));
        while (iterator.MoveNext())
        {
			Coord posCur = (Coord)iterator.Current;
            Char chrCur = mReg.charList.Get(posCur);
            if (chrCur != null)
            {
                this.ExecuteSPM(chrActor, posCur, true);

                // This check runs for every occupied neighbour, even one ExecuteSPM skipped. With
                // two non-hostile neighbours, the net change is minus one action's experience.
                if (Faction.IsWarBetween(chrActor.GetFaction(), chrCur.GetFaction())==false && GetTargetType() == TARGET_TYPE_FOE)
                {
					chrActor.SetExp(chrActor.GetExp() - mReg.ce.GetExpForAction(chrActor));
				}

            }
        }
        // The cost is read from the actor's GetSPMUsed record, not from this instance's sp field,
        // so it must run before ResetSPMUsed clears that record.
        chrActor.SetSP(chrActor.GetSP() - chrActor.GetSPMUsed().GetSP());
        mReg.cmdQueue.ResetSPMUsed(chrActor);
    }
}
