using UnityEngine;

/// <summary>
/// Plans one AI actor's turn for each call. The queued actions end by calling CalculateAICharAction
/// again through commandQueue, until no actor and no spawn remains.
/// </summary>
public class EngineAI : EngineCharacter {

    /// <summary>
    /// Both thresholds are HP percentages. A buddy at or below 70 % counts as wounded for healing,
    /// and an actor at or below 25 % may shield itself.
    /// </summary>
    private const int HEAL_REQUIRED_FOR_PER_CENT_HP = 70;
    private const int SHIELD_REQUIRED_FOR_PER_CENT_HP = 25;

    /// <summary>
    /// These negative focus flags choose the counting rules in GetSPMAffectedCharRecords.
    /// FOCUS_COUNT_OPPONENTS is also reused as an HP threshold in DetermineSPMOnOpponent.
    /// </summary>
    private const int FOCUS_COUNT_WOUNDED_BUDDIES = -1;
    private const int FOCUS_COUNT_BUDDIES = -2;
    private const int FOCUS_COUNT_OPPONENTS = -3;

    private int currAIFaction;

    /// <summary>
    /// -1 means the spawns have not been rolled for this faction turn. It is reset to -1 when the
    /// faction has neither actors nor a spawn left.
    /// </summary>
    private int noOfRemainingSpawns = -1;
    private int maxFactionMemmbersAccordingToSpawnProbability;

    /// <summary>
    /// Rebuilt on every AdaptOpponentAggro call. It holds enemy-barracks tiles that an ally can
    /// reach or is standing on.
    /// </summary>
    private CoordList threatenedOwnBarracks;
    private int noOfThreatenedUnoccupiedBarracks;

    /// <summary>
    /// Always true and passed as ignoreAlmostDead, so weak, badly hurt opponents are not counted as
    /// able to reach a tile.
    /// </summary>
    private bool AGRESSIVE_PLAYSTYLE = true;

    public EngineAI(SystemRegistry reg) : base(reg) { }

    /// <summary>
    /// Assigns aggro buffs to opponents depending on their HP, their position and the threat they pose to own barracks.
    /// </summary>
    protected void AdaptOpponentAggro() {
        // Both the list and the counter start empty on every call, so threats found in an earlier
        // call never carry over.
        threatenedOwnBarracks = new CoordList();
        noOfThreatenedUnoccupiedBarracks = 0;

        CharVector lstActors = charList.GetOpponentVectorIncludingHidden(currAIFaction);

        // The earlier AGGRO buffs are removed first so the buffs below do not stack over repeated
        // calls in the same turn.
        for (int i = 0; i < lstActors.Count; i++) {
            Char currOpponent = (Char)lstActors[i];

            // remove previously assigned focus buffs
            mReg.buffList.RemoveBuffs(currOpponent, Attributes.AGGRO);

            // opponent aggro due to HP
            if (currOpponent.GetHPPercent() < Char.HP_ALMOST_DEAD) {
                // The HP checks run from the lowest threshold upwards, so only one HP buff
                // applies: 550, 400 or 70.
                mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, 550, BuffConstants.TURN));
            } else if (currOpponent.GetHPPercent() < Char.HP_LOW_ALERT_PER_CENT) {
                mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, 400, BuffConstants.TURN));
            } else if (currOpponent.GetHPPercent() < Char.HP_WOUNDED_PER_CENT) {
                mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, 70, BuffConstants.TURN));
            }

            // rise opponent aggro by armor catalog id
            if (currOpponent.GetArmorCatalogId() == Item.CATALOG_ID_ROBES)
                mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, 80, BuffConstants.TURN));

            // bonus for  barracks without defense
            CoordList vCoordsUnoccupiedBarracks = mReg.objList.GetCoords(Obj.OBJ_TYPE_ENEMY_BARRACKS);
            // The list comes from GetCoords, so it holds every enemy barracks. Occupancy is tested
            // per tile by charList.Get(...) == null.
            foreach (Coord unoccBarracks in vCoordsUnoccupiedBarracks) {
                // Only allies that can reach a free enemy barracks add to this bonus and to the
                // threatened list.
                if (mReg.charList.Get(unoccBarracks) == null && currOpponent.IsAlly() && CanMoveTo(currOpponent, unoccBarracks)) {
                    int bonusScore = 500;
                    // A single enemy barracks doubles the base score. The buff is then max(0, base
                    // - 37 * distance): distance 5 gives 315, or 815 with one barracks, and 14 or
                    // more gives 0 with the 500 base.
                    if (vCoordsUnoccupiedBarracks.GetSize() == 1) {
                        bonusScore = 1000;
                    }
                    mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, Mathf.Max(0, bonusScore - 37 * currOpponent.GetXY().GetDistance(unoccBarracks)), BuffConstants.TURN));
                    if (!threatenedOwnBarracks.ContainsContent(unoccBarracks)) {
                        threatenedOwnBarracks.Add(unoccBarracks);
                        // The counter only rises for a tile not yet in the list, so two allies
                        // threatening one barracks count once.
                        noOfThreatenedUnoccupiedBarracks++;
                    }
                }
            }

            // rise if opponent standing on enemy barracks
            if (mReg.objList.IsEnemyBarracks(currOpponent.GetX(), currOpponent.GetY())) {
                // The same 500 or 1000 scoring applies here, with no distance reduction.
                int bonusScore = 500;
                if (vCoordsUnoccupiedBarracks.GetSize() == 1) {
                    bonusScore = 1000;
                }
                mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, bonusScore, BuffConstants.TURN));
                // Occupied barracks are added to the list here but not to
                // noOfThreatenedUnoccupiedBarracks.
                if (!threatenedOwnBarracks.ContainsContent(currOpponent.GetXY())) {
                    threatenedOwnBarracks.Add(currOpponent.GetXY());
                }
            }

            // rise if opponent standing on ally barracks
            if (mReg.objList.IsAllyBarracks(currOpponent.GetX(), currOpponent.GetY())) {
                mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, 50, BuffConstants.TURN));
            }

            // rise if opponent standing on palisade
            if (mReg.objList.IsAllyPalisade(currOpponent.GetX(), currOpponent.GetY())
                || mReg.objList.IsEnemyPalisade(currOpponent.GetX(), currOpponent.GetY()))
                mReg.buffList.AddBuff(new Buff(currOpponent, currOpponent.GetFaction(), Attributes.AGGRO, 10, BuffConstants.TURN));
        }
    }

    /// <summary>
    /// Test a character for next action (move, attack, special move).<br>
    /// First call will prepare the actor with the first possible action.<br> 
    /// Consecutive calls performs the actor's next possible action until no actions could be found.
    /// </summary>
    /// <param name="faction">The faction to turn</param>
    public void CalculateAICharAction(int faction) {
        // All four lists are fetched again on every call, because QueueActorActions clears and
        // nulls them after each actor.
        currAIFaction = faction;
        Char currActor = null;
        bool bAction = false;

        mReg.cursor.SetCursorHourglass();

        ai_actors = charList.GetFactionVector(faction, CharList.SELECTOR_SKIP_FINISHED_TURN);
        ai_buddies = charList.GetBuddyVector(faction);
        ai_opponents = charList.GetOpponentVector(faction);
        ai_opponents_including_hidden = charList.GetOpponentVectorIncludingHidden(faction);

        // Rolled once per faction turn. Each free member slot passes independently when a roll
        // from 1 to 100 is at or below the spawn probability. For example, max 6, 4 members and 50
        // % give two rolls, so 0 to 2 spawns.
        if (GetNoOfRemainingSpawns() == -1) {
            // determine if further characters will spawn by spawnProbability
            int possibleNoOfSpawns = Mathf.Max(0, mReg.enemyPool.GetMaxActiveFactionMembers() - charList.GetNoOfFactionMembers(faction));
            noOfRemainingSpawns = 0;
            for (int i = 0; i < possibleNoOfSpawns; i++) {
                if (Randomizer.getInt(1, 100) <= mReg.enemyPool.GetSpawnProbability()) {
                    noOfRemainingSpawns++;
                }
            }
            // This cap stops SpawnFactionMember once the rolled number of spawns has been added.
            maxFactionMemmbersAccordingToSpawnProbability = charList.GetNoOfFactionMembers(currAIFaction) + noOfRemainingSpawns;
        }
        AdaptOpponentAggro();

        // Only actors that have not finished their turn are listed, so the first one is the next
        // to plan.
        if (ai_actors != null && ai_actors.Count != 0) {
            currActor = (Char)ai_actors.FirstElement();
            currActor.ResetAI();
        } else {
            // A queued spawn re-enters this method through commandQueue. With no spawn left, the
            // turn flags are cleared and the roll is reset so the next turn rolls again.
            if (SpawnFactionMember(faction)) {
                commandQueue.CalculateAICharAction(faction);
                return;
            } else {
                mReg.charList.SetFinishedTurnFlag(currAIFaction, false);
                mReg.cursor.SetCursorNormal();
                noOfRemainingSpawns = -1;
                return;
            }
        }

        // Barracks walking is planned only for the ENEMY faction, and only when no path has been
        // set yet.
        if (faction == Faction.ENEMY && currActor.GetAIWalkingPath() == null && currActor.GetAIRole() != CharConstants.AI_ROLE_PEACEFUL) {
            DetermineUnoccupiedBarracksOptions(currActor);
        }

        if (currActor.GetAIRole() == CharConstants.AI_ROLE_COURIER) {

            // (0, 0) means "no courier target" throughout this class.
            if (currActor.GetAICourierTarget().Equals(0, 0)) {
                DetermineCourierTarget(currActor);
            }

            // Despite its name, a true value means no threatened barracks is within move plus
            // attack range and no weak opponent is in reach. Only then does the courier keep to
            // its route.
            bool bOwnBarracksThreatened = true;
            if (threatenedOwnBarracks.GetSize() > 0) {
                foreach (Coord ownThreatenedBarracks in threatenedOwnBarracks) {
                    if (currActor.GetXY().GetDistance(ownThreatenedBarracks) <= currActor.GetMovRange() + ActRng.GetMaxRange(currActor.GetRangeType()))
                        bOwnBarracksThreatened = false;
                }
            }

            if (ExistsLowOpponentInWalkAttackRange(currActor))
                bOwnBarracksThreatened = false;

            if (bOwnBarracksThreatened && !currActor.GetAICourierTarget().Equals(0, 0)) {
                // Reaching the target, or finding that it became an enemy barracks or palisade,
                // turns the courier into a hunter and clears the target.
                if (currActor.GetXY().Equals(currActor.GetAICourierTarget()) || mReg.objList.IsEnemyBarracks(currActor.GetAICourierTarget().GetX(), currActor.GetAICourierTarget().GetY()) || mReg.objList.IsEnemyPalisade(currActor.GetAICourierTarget().GetX(), currActor.GetAICourierTarget().GetY())) {
                    currActor.SetAICourierTarget(new Coord(0, 0));
                    currActor.SetAIRole(CharConstants.AI_ROLE_HUNTER);
                } else if (IsWalkable(currActor.GetAICourierTarget().GetX(), currActor.GetAICourierTarget().GetY())) {
                    DetermineWalkOptions(currActor);
                }
            }
        }

        if (!bAction && currActor.GetAIRole() != CharConstants.AI_ROLE_PEACEFUL) {
            // The SPM list is sorted by SP, largest first, because DetermineSPMOnOpponent tries
            // the moves in list order.
            currActor.GetSPMMiniList().SortSPDesc();

            // When no threatened barracks is within reach, support moves are tried before
            // aggressive ones. Otherwise aggressive moves come first.
            if (threatenedOwnBarracks.GetSize() == 0 || threatenedOwnBarracks.GetMinDistance(currActor.GetXY()) > currActor.GetMovRange() + ActRng.GetMaxRange(currActor.GetRangeType())) {
                bAction = DetermineSpecialMoveSupport(currActor);
                if (!bAction)
                    bAction = DetermineSpecialMoveAgressive(currActor);
            } else {
                bAction = DetermineSpecialMoveAgressive(currActor);

                // An aggressive choice away from the own pool is dropped for healers. The SPM,
                // action type and target are cleared first so nothing from it survives the retry.
                if (bAction && !IsFactionPool(currActor.GetAIPosTarget().GetX(), currActor.GetAIPosTarget().GetY()) && (currActor.CanUseSPM(SPMType.ID_HEAL) || currActor.CanUseSPM(SPMType.ID_MASS_HEAL))) {
                    currActor.SetSPMUsed(null);
                    currActor.SetAIActionType(0);
                    currActor.SetAIPosTarget(null);
                    bAction = DetermineSpecialMoveSupport(currActor);
                    if (!bAction)
                        bAction = DetermineSpecialMoveAgressive(currActor);
                } else if (!bAction) {
                    bAction = DetermineSpecialMoveSupport(currActor);
                }
            }

            // special treatment for charge action
            if (bAction && currActor.GetSPMUsed() != null && currActor.GetSPMUsed().GetId() == 41) {
                // && binds tighter than ||, so the charge is kept when the actor stays on a
                // barracks or its path ends on one. The empty branch is that case.
                if (currActor.GetAIWalkingPath() == null && mReg.objList.IsBarracks(currActor.GetX(), currActor.GetY())
                    || currActor.GetAIWalkingPath() != null && mReg.objList.IsBarracks(currActor.GetAIWalkingPath().GetLast().GetX(), currActor.GetAIWalkingPath().GetLast().GetY())) {
                } else {
                    CoordList oldWalkingPath = currActor.GetAIWalkingPath();
                    currActor.SetAIWalkingPath(null);
                    currActor.SetSPMUsed(null);
                    // The target may be null here, and DetermineOptionsForAttackOnVictim then
                    // returns false, which restores the charge.
                    Char target = mReg.charList.Get(currActor.GetAIPosTarget());
                    bool addiotionalOptionsAvailable = DetermineOptionsForAttackOnVictim(currActor, target);
                    if (!addiotionalOptionsAvailable) {
                        // reset charge if no other options exists
                        currActor.SetAIWalkingPath(oldWalkingPath);
                        // The old path and a fresh charge SPM are restored, because
                        // DetermineOptionsForAttackOnVictim has already cleared SPMUsed.
                        currActor.SetSPMUsed(SPMFactory.Create(mReg, 41));
                    }
                }
            }
        }

        if (!bAction && currActor.GetAIRole() != CharConstants.AI_ROLE_PEACEFUL) {
            bAction = DetermineWpnAttackOptions(currActor);
        }

        if (!bAction) {
            bAction = DetermineWalkOptions(currActor);
        }

        // override option as the char determinedd some walking path while not reachable
        if (currActor.GetAIWalkingPath() != null) {
            // Any planned path forces queueing, so the actor at least walks even when no action
            // target was chosen.
            bAction = true;
        }

        // Both branches re-enter through commandQueue. Marking an idle actor as finished removes
        // it from the next ai_actors, so the loop ends.
        if (bAction) {
            QueueActorActions(currActor);
            commandQueue.CalculateAICharAction(currActor.GetFaction());
        } else {
            currActor.SetFinishedTurn(true);
            commandQueue.CalculateAICharAction(currActor.GetFaction());
        }
    }

    /// <summary>
    /// Determines if any special move (buff for friends or mass healing for self) is usable.
    /// </summary>
    private bool DetermineSpecialMoveSupport(Char currActor) {
        Char currBuddy = null;
        bool bAction = false;

        // when more than two wounded buddies are available: check for mass healing
        if (!bAction && currActor.CanUseSPM(SPMType.ID_MASS_HEAL)) {
            // The buddies are sorted by HP percentage, lowest first, so DetermineSPMMassHeal can
            // stop at the first buddy that is not wounded.
            ai_buddies.SortHPPerCentAsc();
            bAction = DetermineSPMMassHeal(currActor);
        }

        // unoccupied resource barrack or spawn special
        if (!bAction && currActor.CanUseSPMForTargetType(SPM.TARGET_TYPE_UNOCCUPIED_FIELD)) {
            // Summons are tried before any buddy-targeted move.
            bAction = DetermineUnoccupiedFieldTypeSPM(currActor);
        }

        // check buddy special moves if there is no better ATTACK option
        if (!bAction && currActor.CanUseSPMForTargetType(SPM.TARGET_TYPE_FRIEND)) {
            foreach (Char buddy in ai_buddies) {
                currBuddy = (Char)buddy;

                // cancel loop if the buddy is too far away
                if (currActor.GetDistance(currBuddy) <= currActor.GetMovRange() + 4) {
                    // Buddies beyond move range + 4 are skipped and the loop goes on. The first
                    // buddy that gets a move ends the search.
                    bAction = DetermineFriendTypeSPMOnBuddy(currActor, currBuddy);
                }
                if (bAction)
                    break;
            }
        }

        return bAction;
    }

    /// <summary>
    /// Determines if a special move (debuff for opponents or attack buff for buddies) is usable.
    /// </summary>
    private bool DetermineSpecialMoveAgressive(Char currActor) {
        Char currOpponent = null;
        bool bAction = false;

        // check special moves that affect the actor
        if (!bAction && currActor.CanUseSPM(SPMType.ID_WHIRLWIND)) {
            // The range-0 moves are tried in this fixed order, and the first one accepted wins.
            bAction = DetermineRange0Attack(currActor, SPMFactory.Create(mReg, SPMType.ID_WHIRLWIND));
        }

        if (!bAction && currActor.CanUseSPM(SPMType.ID_SPIN_ATTACK)) {
            bAction = DetermineRange0Attack(currActor, SPMFactory.Create(mReg, SPMType.ID_SPIN_ATTACK));
        }

        if (!bAction && currActor.CanUseSPM(SPMType.ID_LIVING_BOMB)) {
            bAction = DetermineRange0Attack(currActor, SPMFactory.Create(mReg, SPMType.ID_LIVING_BOMB));
        }

        if (!bAction && currActor.CanUseSPM(SPMType.ID_SAY_GOODBYE)) {
            bAction = DetermineRange0Attack(currActor, SPMFactory.Create(mReg, SPMType.ID_SAY_GOODBYE));
        }

        if (!bAction && currActor.CanUseSPM(SPMType.ID_WAR_CRY)) {
            bAction = DetermineRange0Attack(currActor, SPMFactory.Create(mReg, SPMType.ID_WAR_CRY));
        }

        if (bAction)
            return true;

        // attack debuffs
        if (!bAction && currActor.CanUseSPMForTargetType(SPM.TARGET_TYPE_FOE)) {
            // Opponents are sorted by aggro, highest first, so the AGGRO buffs from
            // AdaptOpponentAggro decide the order of victims.
            ai_opponents.SortAggDesc();
            for (int i = 0; i < ai_opponents.Count; i++) {
                currOpponent = (Char)ai_opponents[i];
                // The estimate uses the actor's plain weapon attack, not the damage of the special
                // move.
                Damage effDamage = CalculateEffectiveDamage(currActor, currOpponent, currActor.GetAtk(), currActor.GetAtkType(), false);
                // A negative value means the weapon hit is estimated to kill. For example, 12 HP
                // minus 17 damage gives -5.
                int victimHPAfterAttack = currOpponent.GetHP() - effDamage.amount;

                // cancel loop if the opponent is too far away
                if (currActor.GetDistance(currOpponent) <= currActor.GetMovRange() + 4) {
                    bAction = DetermineSPMOnOpponent(currActor, currOpponent, SPM.TARGET_TYPE_FOE, victimHPAfterAttack);
                }
                if (bAction)
                    break;

                // attack directly if victim stands on a faction pool or is close to be killed
                if (IsFactionPool(currOpponent.GetX(), currOpponent.GetY()) || victimHPAfterAttack <= -5) {
                    // The direct attack here is tried only after no foe SPM was placed on this
                    // opponent. A success ends the whole method.
                    bAction = DetermineOptionsForAttackOnVictim(currActor, currOpponent);
                    if (bAction)
                        return true;
                }
            }
        }

        return bAction;
    }

    /// <summary>
    /// Determine all special moves of the given target type on an opponent
    /// </summary>
    private bool DetermineSPMOnOpponent(Char currActor, Char opponent, byte targetType, int victimHPAfterAttack) {
        bool bAction = false;
        bool isFactionPool = IsFactionPool(opponent.GetX(), opponent.GetY());

        // check what attack special moves are available
        foreach (SPMMini spmMini in currActor.GetSPMMiniList()) {

            // The filters below skip a move; the first move that is not skipped and can be placed
            // wins.
            SPM spm = spmMini.GetSPM();
            if (!spm.IsUsedByAI())
                continue;

            // skip if special move cannot be used
            if (!currActor.CanUseSPM(spm.GetId()))
                continue;

            if (spm.GetTargetType() != targetType)
                continue;

            // At or below -3 the weapon alone should kill with margin. AoE type 1 moves whose
            // range does not exceed the weapon range are then skipped, except the five listed ids.
            if (victimHPAfterAttack <= FOCUS_COUNT_OPPONENTS) {
                // dont waste area effect SPM on opponent that is far away from the other ones
                if (spm.GetAoEType() == 1)
                    if (ActRng.GetMaxRange(spm.GetRangeType()) <= ActRng.GetMaxRange(currActor.GetRangeType()))
                        if (spm.GetId() != SPMType.ID_PURSE_STRIKE && spm.GetId() != SPMType.ID_PURSE_SHOT && spm.GetId() != SPMType.ID_ASSASSINATE && spm.GetId() != SPMType.ID_STEALTH_SHOT && spm.GetId() != SPMType.ID_STEALTH_STRIKE)
                            continue;
            }

            // Range type 11 is the row attack. It is not used when a path has already been
            // planned.
            if (spm.GetRangeType() == 11 && currActor.GetAIWalkingPath() != null)
                continue;

            // some special moves wont be used on opponents that cannot move anymore
            if ((opponent.GetMovRange() <= 0 || opponent.HasFinishedTurn()) && (spm.GetId() == SPMType.ID_LEG_SHOT || spm.GetId() == SPMType.ID_LEG_STRIKE || spm.GetId() == SPMType.ID_TWO_LEGS_SHOT))
                continue;

            // On the own pool these two are never used. Elsewhere they pass only on a 1-in-2 roll.
            if (spm.GetId() == SPMType.ID_MASS_SLOW || spm.GetId() == SPMType.ID_MASS_WEAKEN) {
                if (isFactionPool)
                    continue;

                if (Randomizer.getInt(1, 2) != 1)
                    continue;
            }

            if (spm.GetId() == SPMType.ID_BEAST_SHOT && opponent.GetRace() != CharConstants.RACE_MONSTER && opponent.GetRace() != CharConstants.RACE_ANIMAL)
                continue;

            // barracks only
            if (spm.GetId() == SPMType.ID_CRITICAL_STRIKE && !mReg.objList.IsBarracks(opponent.GetX(), opponent.GetY()))
                continue;

            if ((spm.GetId() == SPMType.ID_PURSE_SHOT || spm.GetId() == SPMType.ID_PURSE_STRIKE) && opponent.GetFaction() != Faction.ALLY)
                continue;

            // check if victims with high aggro are low on HP
            if (spm.GetId() == SPMType.ID_BEWITCH || spm.GetId() == SPMType.ID_CONFUSION_SHOT) {
                // These two are used only on opponents that are not low on HP, have not finished
                // their turn and would survive the weapon hit. Off the pool they also need a
                // 1-in-2 roll.
                if (opponent.GetHPPercent() < Char.HP_LOW_ALERT_PER_CENT)
                    continue;
                if (!isFactionPool && Randomizer.getInt(1, 2) == 2)
                    continue;
                if (opponent.HasFinishedTurn())
                    continue;
                if (victimHPAfterAttack <= 0)
                    continue;
            }

            // Smites are used only on opponents standing on the own pool or on an opponent
            // barracks.
            if ((spm.GetId() == SPMType.ID_HOLY_SMITE || spm.GetId() == SPMType.ID_UNHOLY_SMITE) && (!isFactionPool && !IsOpponentBarracks(opponent.GetX(), opponent.GetY())))
                continue;

            if (spm.GetId() == SPMType.ID_PLATE_BREAK && opponent.GetArmorCatalogId() != Item.CATALOG_ID_PLATES)
                continue;

            if (spm.GetId() == SPMType.ID_LEATHER_BREAK && opponent.GetArmorCatalogId() != Item.CATALOG_ID_LEATHERS)
                continue;

            // Blood bolt is used only while the actor's HP exceeds its maximum and its elite level
            // is at most 100.
            if (spm.GetId() == SPMType.ID_BLOOD_BOLT && (currActor.GetHP() <= currActor.GetHPMax() || currActor.GetEliteLvl() > 100))
                continue;

            // Physical shot is used only when physical defence is below bow defence.
            if (spm.GetId() == SPMType.ID_PHYSICAL_SHOT && opponent.GetDefPhy() >= opponent.GetDefBow())
                continue;

            // For example, magic defence 10 against bow defence 25 gives 20 < 25, so the move is
            // used. With bow defence 20 it is skipped.
            if (spm.GetId() == SPMType.ID_MAGIC_ARROW && opponent.GetDefMag() * 2 >= opponent.GetDefBow())
                continue;

            // Any target type other than foe counts with the buddy rules.
            AIAprVector vAffectedChars = GetSPMAffectedCharRecords(currActor, opponent.GetXY(), spm, (targetType == SPM.TARGET_TYPE_FOE ? FOCUS_COUNT_OPPONENTS : FOCUS_COUNT_BUDDIES));
            // Placements hitting the most opponents are tried first.
            vAffectedChars.SortOpponentNoDesc();

            bAction = SetSPMActorPosition(currActor, vAffectedChars, spm.GetId());
            if (bAction)
                return bAction;
        }

        return bAction;
    }

    /// <summary>
    /// Determine all friend type (on buddy) special moves besides mass healing here
    /// </summary>
    private bool DetermineFriendTypeSPMOnBuddy(Char currActor, Char buddy) {
        bool bAction = false;

        // healing
        if (!bAction && currActor.CanUseSPM(SPMType.ID_HEAL) && buddy.GetHP() < buddy.GetHPMax()) {
            bAction = DetermineSPMHeal(currActor, buddy);
        }

        // actor shield
        if (!bAction && currActor.CanUseSPM(SPMType.ID_BULWARK)) {
            bAction = DetermineSPMBulwark(currActor, buddy);
        }

        return bAction;
    }

    /// <summary>
    /// Determine all field type (only actor on field) special moves here
    /// </summary>
    private bool DetermineUnoccupiedFieldTypeSPM(Char currActor) {
        bool bAction = false;

        // The NEUTRAL faction never summons.
        if (currAIFaction == Faction.NEUTRAL)
            return false;

        // summon
        if (charList.GetNoOfFactionMembers(currAIFaction) < mReg.enemyPool.GetMaxActiveFactionMembers()) {
            // Ally call is chosen over summon only while at least one enemy barracks exists.
            if (currActor.CanUseSPM(SPMType.ID_ALLY_CALL) && mReg.objList.GetCoords(Obj.OBJ_TYPE_ENEMY_BARRACKS).GetSize() > 0) {
                return DetermineSummonAction(currActor, SPMType.ID_ALLY_CALL);
            } else if (currActor.CanUseSPM(SPMType.ID_SUMMON)) {
                return DetermineSummonAction(currActor, SPMType.ID_SUMMON);
            }
        }

        return bAction;
    }

    /// <summary>
    /// Determine the best actor position to summon on a foe, determined by distance to a threatened position, return true if action is allowed.
    /// </summary>
    private bool DetermineSummonAction(Char currActor, int spmId) {
        bool bAction = false;

        // don't cast summon special if all pools are already occupied
        if (GetNoOfRemainingSpawns() - 1 < GetNoOfThreatenedBarracksSpecial(currActor)) {
            // One spawn is kept for each threatened barracks. For example, 2 remaining against 2
            // threatened gives 1 < 2, so no summon.
            return false;
        }

        Char closestOpponent = GetClosestOpponent(currActor.GetXY());
        if (closestOpponent != null) {
            // The search radius is the summon's max range plus the actor's move range, around the
            // actor.
            AIApproachVector aprApproach = new AIApproachVector(mReg, currActor.GetXY(), (SPMFactory.Create(mReg, spmId).GetMaxRange() + currActor.GetMovRange()), closestOpponent.GetXY());
            aprApproach.SortDistAsc();

            AIAprVector targetPositions = new AIAprVector();
            foreach (AIApproachVector.Position appPostion in aprApproach) {

                // Barracks and palisade tiles are never used as summon spots.
                if (mReg.objList.IsBarracks(appPostion.pos.GetX(), appPostion.pos.GetY())
                    || mReg.objList.IsPalisade(appPostion.pos.GetX(), appPostion.pos.GetY()))
                    continue;

                // posActor is the current tile. The actual casting position is chosen later by
                // SetSPMActorPosition.
                AIActionPosRecord apr = new AIActionPosRecord();
                apr.posActor = currActor.GetXY();
                apr.posTarget = appPostion.pos;
                targetPositions.Add(apr);
            }
            bAction = SetSPMActorPosition(currActor, targetPositions, spmId);
        }

        return bAction;
    }

    /// <summary>
    /// Determines if any hurt buddy character needs healing.
    /// </summary>
    /// <returns> True: if an applicable situation was found
    /// 		  False: if self defensive action is not applicable
    /// </returns>
    private bool DetermineSPMMassHeal(Char currActor) {

        AIAprVector targetPositions = new AIAprVector();

        foreach (Char buddy in ai_buddies) {

            // select a wounded buddy or return false
            if (buddy.GetHPPercent() <= HEAL_REQUIRED_FOR_PER_CENT_HP) {

                // This loop depends on the ascending HP sort in DetermineSpecialMoveSupport. It
                // stops at the first buddy above 70 %.
                AIAprVector aprVector = GetSPMAffectedCharRecords(currActor, buddy.GetXY(), SPMFactory.Create(mReg, SPMType.ID_MASS_HEAL), FOCUS_COUNT_WOUNDED_BUDDIES);

                foreach (AIActionPosRecord apr in aprVector) {
                    // Only placements that hit at least two wounded buddies are kept.
                    if (apr.noOfAffectedBuddies > 1)
                        targetPositions.Add(apr);
                }

            } else
                break;
        }

        if (targetPositions.Count != 0) {
            // The records from GetSPMAffectedCharRecords have no posActor, and the distance
            // tie-break in SortBuddyNoDesc needs one.
            targetPositions.SetActorPosition(currActor);
            targetPositions.SortBuddyNoDesc();

            if (SetSPMActorPosition(currActor, targetPositions, SPMType.ID_MASS_HEAL)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Determines if an heal special move is possible.
    /// </summary>
    /// <returns> True: if an applicable situation was found
    /// 		  False: if self defensive action is not applicable
    /// </returns>		
    private bool DetermineSPMHeal(Char currActor, Char buddy) {

        AIAprVector targetPositions = GetSPMAffectedCharRecords(currActor, buddy.GetXY(), SPMFactory.Create(mReg, SPMType.ID_HEAL), FOCUS_COUNT_WOUNDED_BUDDIES);

        if (targetPositions.Count != 0) {
            targetPositions.SetActorPosition(currActor);
            targetPositions.SortBuddyNoDesc();
            bool bAction = SetSPMActorPosition(currActor, targetPositions, SPMType.ID_HEAL);
            if (bAction) {

                // For a self-heal after walking, the target is moved to the path's end so the heal
                // lands where the actor will stand.
                if (currActor == buddy) {
                    if (currActor.GetAIWalkingPath() != null)
                        currActor.SetAIPosTarget(currActor.GetAIWalkingPath().GetLast());
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Determines if the actor can use the shield special move and sets it if available.
    /// </summary>
    /// <returns> True: if an applicable situation was found
    /// 		  False: if self defensive action is not applicable
    /// </returns>		
    private bool DetermineSPMBulwark(Char currActor, Char buddy) {
        // no shield for friends
        if (currActor != buddy)
            return false;

        // Only the actor itself qualifies. The shield needs a threatened tile and HP at or below
        // 25 %.
        AIActionPosRecord apr = new AIActionPosRecord();
        apr.posActor = buddy.GetXY();
        // The counters start at zero on this new record. CalculateNoOfPossibleAttackers only adds
        // to them.
        CalculateNoOfPossibleAttackers(apr);
        int buddyHPPerCent = buddy.GetHPPercent();

        bool bParade = false;
        // grant shield only for actor
        if (buddy == currActor && apr.IsThreatened() && buddyHPPerCent <= SHIELD_REQUIRED_FOR_PER_CENT_HP) {
            bParade = true;
        }

        if (bParade) {
            FlexList vActionPositions = GetActionPositions(currActor, buddy.GetXY(), SPMFactory.Create(mReg, SPMType.ID_BULWARK).GetRangeType(), SPMType.ID_BULWARK);
            if (vActionPositions.Count != 0) {
                SetBestActionPos(currActor, vActionPositions);
                currActor.SetAIActionType(Char.AI_ACTION_SPM);
                currActor.SetSPMUsed(SPMFactory.Create(mReg, SPMType.ID_BULWARK));

                if (currActor == buddy) {
                    if (currActor.GetAIWalkingPath() != null)
                        currActor.SetAIPosTarget(currActor.GetAIWalkingPath().GetLast());
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Determines if the actor can cast a special move with range 0 where the affected characters are surrounding the actor.
    /// </summary>
    private bool DetermineRange0Attack(Char currActor, SPM spm) {
        // type: direct surround
        int spmId = spm.GetId();
        // The candidate tiles are every passable tile in move range, or only the end of an already
        // planned path.
        int aoeType = spm.GetAoEType();

        int bestPositionSurrVal = 0;
        Coord bestPosition = null;
        CoordList opponentCoords = null;
        CoordList canMoveList = null;
        if (currActor.GetAIWalkingPath() == null)
            canMoveList = GetPassablePositions(currActor, currActor.GetMovRange(), false);
        else {
            canMoveList = new CoordList();
            canMoveList.Add(currActor.GetAIWalkingPath().GetLast());
        }

        // check if barracks could be surrounded for bonus
        if (threatenedOwnBarracks.GetSize() > 0) {
            foreach (Coord ownThreatenedBarracks in threatenedOwnBarracks) {
                // The candidates shrink to tiles next to the first threatened barracks that has
                // any. Later barracks are ignored.
                opponentCoords = GetAdjacentPositions(ownThreatenedBarracks, canMoveList);
                if (opponentCoords.GetSize() != 0) {
                    canMoveList = opponentCoords;
                    break;
                }
            }
        }

        foreach (Coord currCoord in canMoveList) {
            int surrVal = GetNoOfAdjacentOpponents0IfBuddies(currActor, currCoord, aoeType);
            // The comparison is strict, so the first best tile wins ties, and a tile with 0 can
            // never win.
            if (surrVal > bestPositionSurrVal) {
                bestPosition = currCoord;
                bestPositionSurrVal = surrVal;
            }
        }

        // check if existing position is good enough
        if (currActor.GetAIWalkingPath() == null) {
            int surrVal = GetNoOfAdjacentOpponents0IfBuddies(currActor, currActor.GetXY(), aoeType);
            // The current tile wins ties because of >=, which avoids a needless move.
            if (surrVal >= bestPositionSurrVal) {
                bestPosition = currActor.GetXY();
                bestPositionSurrVal = surrVal;
            }
        }

        // do not waste this special move on too few affected characters
        if (spmId == SPMType.ID_SAY_GOODBYE && bestPositionSurrVal <= 3) {
            // This move needs at least 4 affected characters.
            return false;
        }

        // At least 2 affected characters are required. Acting from an enemy barracks is refused
        // while spawns still cover the threatened barracks and the actor can leave.
        if (bestPositionSurrVal > 1) {
            // spare spawnings if barracks should be protected
            if (mReg.objList.IsEnemyBarracks(bestPosition.GetX(), bestPosition.GetY())
                && GetNoOfRemainingSpawns() >= GetNoOfThreatenedBarracksSpecial(currActor)
                && CanCharMove(currActor) && currActor.GetMovRange() > 0)
                return false;

            currActor.SetAIActionType(Char.AI_ACTION_SPM);
            currActor.SetSPMUsed(SPMFactory.Create(mReg, spmId));
            currActor.SetAIPosTarget(bestPosition);
            // When the actor already had a path, bestPosition is its end, so a new path is
            // computed to that same tile.
            if (bestPosition.Equals(currActor.GetXY()))
                currActor.SetAIWalkingPath(null);
            else
                currActor.SetAIWalkingPath(DetermineWalkingPath(currActor, bestPosition, false));
            return true;
        }
        return false;
    }

    private CoordList GetAdjacentPositions(Coord coord, CoordList listCanMoveTo) {
        CoordList retVal = new CoordList();

        foreach (Coord aCoord in listCanMoveTo) {
            // Only tiles at distance exactly 1 count as adjacent.
            if (coord.GetDistance(aCoord) == 1)
                retVal.Add(aCoord);
        }

        return retVal;
    }

    /// <summary>
    /// Searches for an actor position that allows the given special move and click onto this spot.
    /// </summary>
    private bool SetSPMActorPosition(Char currActor, FlexList vTargetPositions, int spmId) {
        if (currActor.CanUseSPM(spmId)) {
            SPM spm = SPMFactory.Create(mReg, spmId);
            // The order of vTargetPositions sets the priority. The first target with any action
            // position is used.
            foreach (AIActionPosRecord apr in vTargetPositions) {

                FlexList vActionPositions = GetActionPositions(currActor, apr.posTarget, spm.GetRangeType(), spm.GetId());
                if (vActionPositions.Count != 0) {
                    currActor.SetAIActionType(Char.AI_ACTION_SPM);
                    currActor.SetSPMUsed(spm);
                    SetSuitableSPMActionPos(currActor, vActionPositions, spm);
                    return true;
                }
            }
        }
        return false;
    }

    private AIAprVector GetSPMAffectedCharRecords(Char actor, Coord targetPos, SPM spm, int focusFlag) {
        AIAprVector charRecordSet = new AIAprVector();

        // abort if too far away
        if (targetPos.GetDistance(actor.GetXY()) > actor.GetMovRange() + spm.GetMaxRange() + spm.GetAffectedTileRadius() - 1)
            return charRecordSet;

        int[,] pattern = AoE.GetPattern(spm.GetAoEType());
        // The number of pattern cells, used below to set the minimum opponent count.
        int numOfStrikes = pattern.GetLength(0);

        // Each pattern cell is tried as the centre of the effect.
        for (int i = 0; (i < pattern.GetLength(0)); i++) {

            int offsetX = pattern[i, 0];
            int offsetY = pattern[i, 1];
            Coord currCoord = new Coord(targetPos.GetX() + offsetX, targetPos.GetY() + offsetY);

            // abort loop if coord is outside spell range
            if (currCoord.GetDistance(actor.GetXY()) > actor.GetMovRange() + spm.GetMaxRange())
                continue;

            // A centre beyond move range + max range was already skipped, so each record here is a
            // reachable centre.
            AIActionPosRecord apr = new AIActionPosRecord();
            apr.posTarget = currCoord;

            CoordList vCoords = AoE.GetAreaEffectCoords(currCoord, spm.GetAoEType());
            foreach (Coord multiCoord in vCoords) {

                // get character at current position (might be null!)
                Char targetChar = mReg.charList.Get(multiCoord.GetX(), multiCoord.GetY());

                // grant buff
                if (targetChar != null && !targetChar.IsHidden()) {

                    // number of affected opponents
                    if (Faction.IsWarBetween(currAIFaction, targetChar.GetFaction())) {
                        // With the wounded focus, opponents at full HP are not counted.
                        if (focusFlag == FOCUS_COUNT_WOUNDED_BUDDIES && targetChar.GetHPPercent() == 100)
                            continue;

                        apr.noOfAffectedOpponents++;
                    } else {
                        switch (focusFlag) {
                            case FOCUS_COUNT_WOUNDED_BUDDIES:
                                // With the wounded focus, only buddies below 70 % count.
                                if (targetChar.GetHPPercent() < HEAL_REQUIRED_FOR_PER_CENT_HP)
                                    apr.noOfAffectedBuddies++;
                                break;
                            default:
                                // number of affected friends
                                apr.noOfAffectedBuddies++;
                                break;
                        }
                    }
                }
            }

            // rules for offensive area target spell use
            if (focusFlag == FOCUS_COUNT_OPPONENTS) {
                // Offensive placements must hit no buddy. Patterns of 8 or more cells need at
                // least a third of the cells to hit opponents, smaller ones half, rounded down.
                // For example, 9 cells need 3, 5 cells need 2 and 1 cell needs 0.
                if (apr.noOfAffectedBuddies > 0)
                    continue;
                if (numOfStrikes >= 8) {
                    if (apr.noOfAffectedOpponents < (numOfStrikes) / 3)
                        continue;
                } else {
                    if (apr.noOfAffectedOpponents < (numOfStrikes) / 2)
                        continue;
                }
            }

            // rules for buffing spells
            if ((focusFlag == FOCUS_COUNT_WOUNDED_BUDDIES || focusFlag == FOCUS_COUNT_BUDDIES) && (apr.noOfAffectedOpponents > 0 || apr.noOfAffectedBuddies == 0))
                continue;

            // Buffing placements reach this line only with at least one buddy and no opponent.
            charRecordSet.Add(apr);
        }
        return charRecordSet;
    }

    /// <summary>
    /// Determine direct attack options.
    /// </summary>
    private bool DetermineWpnAttackOptions(Char currActor) {
        Char victim = null;
        bool bDetermineAttack = false;

        // This resorts the shared list, so victims are tried by aggro, highest first.
        ai_opponents.SortAggDesc();
        for (int i = 0; i < ai_opponents.Count; i++) {
            victim = (Char)ai_opponents[i];

            // cancel loop if the victim is too far away
            if (currActor.GetDistance(victim) <= currActor.GetMovRange() + 4)
                bDetermineAttack = DetermineOptionsForAttackOnVictim(currActor, victim);

            // Victims beyond move range + 4 are skipped. The first one with an attack position
            // wins.
            if (bDetermineAttack)
                break;
        }
        return bDetermineAttack;
    }

    /// <summary>
    /// Get the number of barracks that a pathfinder could try to approach, duplicates are not counted.
    /// </summary>
    private int GetNoOfThreatenedBarracksSpecial(Char currActor) {
        // The counted threatened barracks, plus one when the actor stands on an enemy barracks.
        int candidates = noOfThreatenedUnoccupiedBarracks;
        if (mReg.objList.IsEnemyBarracks(currActor.GetX(), currActor.GetY()))
            candidates++;

        return candidates;
    }

    /// <summary>
    /// Walk to closest unoccupied barracks.
    /// </summary>
    private void DetermineUnoccupiedBarracksOptions(Char currActor) {
        // When the remaining spawns cannot cover the threatened barracks, the actor either holds
        // its barracks or walks to a free one that an opponent can reach.
        if (GetNoOfRemainingSpawns() < GetNoOfThreatenedBarracksSpecial(currActor)) {
            if (mReg.objList.IsEnemyBarracks(currActor.GetX(), currActor.GetY()) && ExistsCharThatCanMoveTo(currActor.GetXY(), AGRESSIVE_PLAYSTYLE, true)) {
                // A one-turn buff of minus the actor's move range keeps it on the barracks.
                mReg.buffList.AddBuff(new Buff(currActor, 0, 9, -(currActor.GetMovRange()), 1));
                return;
            }

            foreach (Coord pos in mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_ENEMY_BARRACKS)) {
                if (ExistsCharThatCanMoveTo(pos, AGRESSIVE_PLAYSTYLE, false)) {
                    CoordList walkingPath = DetermineWalkingPath(currActor, pos, false);
                    if (walkingPath != null) {
                        currActor.SetAIWalkingPath(walkingPath);
                        return;
                    }
                }
            }
        }

        // Next come free ally barracks. Neutral barracks are tried only when the actor is not
        // within reach of a threatened own barracks.
        foreach (Coord pos in mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_ALLY_BARRACKS)) {
            CoordList walkingPath = DetermineWalkingPath(currActor, pos, false);
            if (walkingPath != null) {
                currActor.SetAIWalkingPath(walkingPath);
                return;
            }
        }

        // The same inverted flag as in CalculateAICharAction: true means no threatened barracks is
        // within reach.
        bool ownBarracksThreatened = true;
        if (threatenedOwnBarracks.GetSize() > 0) {
            foreach (Coord ownThreatenedBarracks in threatenedOwnBarracks) {
                if (currActor.GetXY().GetDistance(ownThreatenedBarracks) <= currActor.GetMovRange() + ActRng.GetMaxRange(currActor.GetRangeType()))
                    ownBarracksThreatened = false;
            }
        }

        if (!ownBarracksThreatened)
            return;

        foreach (Coord pos in mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_NEUTRAL_BARRACKS)) {
            CoordList walkingPath = DetermineWalkingPath(currActor, pos, false);
            if (walkingPath != null) {
                currActor.SetAIWalkingPath(walkingPath);
                return;
            }
        }
    }

    /// <summary>
    /// Determines if walking is possible, regulates if attacking after walking is allowed also. 
    /// </summary>	
    private bool DetermineWalkOptions(Char currActor) {
        // With a planned path the choices are hide, then meditation, then shield. Hide does not
        // return, so a later meditation or shield choice replaces it.
        if (currActor.GetAIWalkingPath() != null) {

            // emergency aid at the end of the walking path if it is threatened and no barracks or palisade
            try {

                if (currActor.CanUseSPM(SPMType.ID_HIDE)) {

                    AIActionPosRecord aprTakenPosition = new AIActionPosRecord();
                    aprTakenPosition.posActor = currActor.GetAIWalkingPath().GetLast();
                    CalculateNoOfPossibleAttackers(aprTakenPosition);

                    if (!(mReg.objList.IsBarracks(aprTakenPosition.posActor.GetX(), aprTakenPosition.posActor.GetY()) || mReg.objList.IsPalisade(aprTakenPosition.posActor.GetX(), aprTakenPosition.posActor.GetY()))) {
                        if (aprTakenPosition.IsThreatened()) {
                            currActor.SetAIActionType(Char.AI_ACTION_SPM);
                            currActor.SetAIPosTarget(aprTakenPosition.posActor);
                            currActor.SetSPMUsed(SPMFactory.Create(mReg, SPMType.ID_HIDE));
                        }
                    }
                }
            } catch { }

            if (currActor.CanUseSPM(SPMType.ID_MEDITATION)) {
                currActor.SetAIActionType(Char.AI_ACTION_SPM);
                currActor.SetAIPosTarget(currActor.GetAIWalkingPath().GetLast());
                currActor.SetSPMUsed(SPMFactory.Create(mReg, SPMType.ID_MEDITATION));
                return true;
            }

            // default
            if (currActor.CanUseSPM(SPMType.ID_SHIELD)) {
                AIActionPosRecord aprTakenPosition = new AIActionPosRecord();
                aprTakenPosition.posActor = currActor.GetAIWalkingPath().GetLast();
                CalculateNoOfPossibleAttackers(aprTakenPosition);

                // defensive cover
                if (aprTakenPosition.IsThreatened()) {
                    currActor.SetAIActionType(Char.AI_ACTION_SPM);
                    currActor.SetAIPosTarget(currActor.GetAIWalkingPath().GetLast());
                    currActor.SetSPMUsed(SPMFactory.Create(mReg, SPMType.ID_SHIELD));
                    return true;
                }
            }

            // False is returned even though a path exists. The caller's path check still queues
            // the walk.
            return false;
        }

        // walk to a position where at least one action could be performed
        Coord gotoPosition = null;

        // when Courier has a go to position go there
        if (!currActor.GetAICourierTarget().Equals(0, 0))
            gotoPosition = currActor.GetAICourierTarget();

        // walk to the closest opponent position or if there is no opponent position go to opponent unoccupied pool
        if (currActor.GetAIRole() == CharConstants.AI_ROLE_HUNTER) {
            // A courier target set above takes priority over chasing the closest opponent.
            if (gotoPosition == null) {
                Char closestOpponent = GetClosestOpponent(currActor.GetXY());
                if (closestOpponent != null) {
                    gotoPosition = closestOpponent.GetXY();
                } else if (currActor.GetFaction() == Faction.ENEMY) {
                    gotoPosition = GetClosestUnoccupiedOpponentPool(currActor.GetXY());
                }
            }
        }

        if (gotoPosition != null) {
            // The walk is capped at the actor's move range inside DetermineWalkingPathBeyondReach.
            currActor.SetAIWalkingPath(DetermineWalkingPathBeyondReach(currActor, gotoPosition));
            if (currActor.GetAIWalkingPath() != null) {

                // emergency aid
                if (currActor.CanUseSPM(SPMType.ID_HIDE)) {
                    AIActionPosRecord aprTakenPosition = new AIActionPosRecord();
                    aprTakenPosition.posActor = currActor.GetAIWalkingPath().GetLast();
                    CalculateNoOfPossibleAttackers(aprTakenPosition);

                    if (!(mReg.objList.IsBarracks(aprTakenPosition.posActor.GetX(), aprTakenPosition.posActor.GetY()) || mReg.objList.IsPalisade(aprTakenPosition.posActor.GetX(), aprTakenPosition.posActor.GetY()))) {
                        if (aprTakenPosition.IsThreatened()) {
                            currActor.SetAIActionType(Char.AI_ACTION_SPM);
                            currActor.SetAIPosTarget(aprTakenPosition.posActor);
                            currActor.SetSPMUsed(SPMFactory.Create(mReg, SPMType.ID_HIDE));
                        }
                    }
                }

                // Here meditation does not return, so a shield chosen below overrides it.
                if (currActor.CanUseSPM(SPMType.ID_MEDITATION)) {
                    currActor.SetAIActionType(Char.AI_ACTION_SPM);
                    currActor.SetAIPosTarget(currActor.GetAIWalkingPath().GetLast());
                    currActor.SetSPMUsed(SPMFactory.Create(mReg, SPMType.ID_MEDITATION));
                }

                // default
                if (currActor.CanUseSPM(SPMType.ID_SHIELD)) {
                    AIActionPosRecord aprTakenPosition = new AIActionPosRecord();
                    aprTakenPosition.posActor = currActor.GetAIWalkingPath().GetLast();
                    CalculateNoOfPossibleAttackers(aprTakenPosition);

                    // defensive cover
                    if (aprTakenPosition.IsThreatened()) {
                        currActor.SetAIActionType(Char.AI_ACTION_SPM);
                        currActor.SetAIPosTarget(currActor.GetAIWalkingPath().GetLast());
                        currActor.SetSPMUsed(SPMFactory.Create(mReg, SPMType.ID_SHIELD));
                    }
                }
            }
        }

        //spare spawnings if barracks should be protected
        bool walkingToBarracks = (mReg.objList.IsEnemyBarracks(currActor.GetX(), currActor.GetY()) && currActor.GetAIWalkingPath() == null
                                     || (currActor.GetAIWalkingPath() != null && mReg.objList.IsEnemyBarracks(currActor.GetAIWalkingPath().GetLast().GetX(), currActor.GetAIWalkingPath().GetLast().GetY())));

        // An actor standing on or walking to an enemy barracks while spawns still cover the
        // threats leaves it. The plan is reset and the actor walks to the farthest passable tile.
        if (walkingToBarracks && GetNoOfRemainingSpawns() >= GetNoOfThreatenedBarracksSpecial(currActor) && CanCharMove(currActor) && currActor.GetMovRange() > 0) {
            currActor.ResetAI();
            currActor.SetSPMUsed(null);
            CoordList canMoveList = GetPassablePositions(currActor, currActor.GetMovRange(), false);
            int maxDistance = 0;
            Coord bestPosition = null;
            foreach (Coord currCoord in canMoveList) {
                // The comparison is strict, so the first tile at the largest distance is kept.
                if (currCoord.GetDistance(currActor.GetXY()) > maxDistance) {
                    maxDistance = currCoord.GetDistance(currActor.GetXY());
                    bestPosition = currCoord;
                }
            }
            if (bestPosition != null) {
                currActor.SetAIWalkingPath(DetermineWalkingPath(currActor, bestPosition, false));
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Determine actions that take place when a Char is already close to a victim.
    /// </summary>
    private bool DetermineOptionsForAttackOnVictim(Char currActor, Char currVictim) {
        if (currVictim == null)
            return false;

        // SPMUsed is cleared so the queued attack is not executed with a move left from an earlier
        // attempt.
        currActor.SetSPMUsed(null);

        // spmId 0 matches none of the special-move checks in GetActionPositions.
        FlexList vPosTargets = GetActionPositions(currActor, currVictim.GetXY(), currActor.GetRangeType(), 0);
        if (vPosTargets.Count != 0) {
            SetBestActionPos(currActor, vPosTargets);
            currActor.SetAIActionType(Char.AI_ACTION_ATTACK);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Determines a set of all possible attack positions that are either reachable by walking or if target is reachable by current actor's walking path.
    /// </summary>
    /// <returns>FlexList : list of target position and walking paths from each other + action positions interconnection</returns>
    private FlexList GetActionPositions(Char actor, Coord targetPos, int rangeType, int spmId) {
        FlexList retActionPositions = new FlexList();
        CoordList walkablePositions = null;

        // get list of possible attack positions, if next to the enemy attack else walk first
        if (actor.GetAIWalkingPath() == null) {
            // The current tile qualifies when the target is already in range. Walkable positions
            // are still added after it.
            if (ActRng.IsInRange(actor.GetXY(), targetPos, rangeType)) {
                bool determineActionPosition = true;

                // spare spawnings if barracks should be protected
                if (mReg.objList.IsEnemyBarracks(actor.GetX(), actor.GetY()) && GetNoOfRemainingSpawns() >= GetNoOfThreatenedBarracksSpecial(actor)
                    && CanCharMove(actor) && actor.GetMovRange() > 0)
                    determineActionPosition = false;

                // not from barracks or palisade
                if (spmId == SPMType.ID_STEALTH_STRIKE || spmId == SPMType.ID_STEALTH_SHOT)
                    if (mReg.objList.IsBarracks(actor.GetX(), actor.GetY()) || mReg.objList.IsPalisade(actor.GetX(), actor.GetY()))
                        determineActionPosition = false;

                // no row attack if line of sight is not free
                if (rangeType == 11 && !IsFreeLineOfSight(actor.GetXY(), targetPos))
                    determineActionPosition = false;

                if (determineActionPosition) {
                    AIActionPosRecord apr = new AIActionPosRecord();
                    apr.posTarget = targetPos;
                    apr.posActor = actor.GetXY();
                    apr.requiredActionRange = targetPos.GetDistance(actor.GetXY());
                    apr.requiredWalkingPath = null;
                    retActionPositions.Add(apr);
                }
            }
            // abort action if a barracks would be sacrificed
            else if (mReg.objList.IsEnemyBarracks(actor.GetX(), actor.GetY()) && GetNoOfRemainingSpawns() == 0 && ExistsCharThatCanMoveTo(actor.GetXY(), AGRESSIVE_PLAYSTYLE, true)) {
                // The actor is out of range, stands on an enemy barracks, no spawn remains and an
                // opponent can reach the tile. It then gets no action position and stays put.
                return retActionPositions;
            }
            walkablePositions = GetWalkableActionPositions(targetPos, rangeType);
        } else {
            // With a planned path, only the path's end is tested, and the path itself is reused
            // for the record.
            walkablePositions = new CoordList();

            // if a walking path is established, then check to attack from that position only
            if (ActRng.IsInRange(actor.GetAIWalkingPath().GetLast(), targetPos, rangeType))
                walkablePositions.Add(actor.GetAIWalkingPath().GetLast());
        }

        foreach (Coord aCoord in walkablePositions) {

            // no charge action on adjacent position
            if (spmId == 41 && aCoord.GetDistance(targetPos) <= 1)
                continue;

            // spare spawnings if barracks should be protected
            if (mReg.objList.IsEnemyBarracks(aCoord.GetX(), aCoord.GetY()) && GetNoOfRemainingSpawns() >= GetNoOfThreatenedBarracksSpecial(actor) && CanCharMove(actor) && actor.GetMovRange() > 0)
                continue;

            // not from barracks or palisade
            if ((spmId == SPMType.ID_STEALTH_STRIKE || spmId == SPMType.ID_STEALTH_SHOT) && (mReg.objList.IsBarracks(aCoord.GetX(), aCoord.GetY()) || mReg.objList.IsPalisade(aCoord.GetX(), aCoord.GetY())))
                continue;

            // no row attack if line of sight is not free
            if (rangeType == 11 && !IsFreeLineOfSight(aCoord, targetPos))
                continue;

            // no summon from the target position
            if ((spmId == SPMType.ID_SUMMON || spmId == SPMType.ID_ALLY_CALL) && aCoord.Equals(targetPos))
                continue;

            CoordList walkingPath = actor.GetAIWalkingPath();
            // A tile is kept only if a walking path to it exists.
            if(walkingPath == null)
                walkingPath = DetermineWalkingPath(actor, aCoord, false);
            if (walkingPath != null) {
                AIActionPosRecord apr = new AIActionPosRecord();
                apr.posTarget = targetPos;
                apr.posActor = aCoord;
                apr.requiredActionRange = targetPos.GetDistance(aCoord);
                apr.requiredWalkingPath = walkingPath;
                retActionPositions.Add(apr);
            }
        }
        return retActionPositions;
    }

    /// <summary>
    /// Tests if a char can move in any direction from the current position.
    /// </summary>
    /// <returns>True: Char can move to an adjacent tile</returns>
    /// <returns>False: Char can not move at all</returns>
    protected bool CanCharMove(Char chr) {

        // west
        if (IsWalkable(chr.GetX(), chr.GetY() - 1))
            return true;

        // east
        if (IsWalkable(chr.GetX(), chr.GetY() + 1))
            return true;

        // north
        if (IsWalkable(chr.GetX() - 1, chr.GetY()))
            return true;

        // south
        if (IsWalkable(chr.GetX() + 1, chr.GetY()))
            return true;

        // Only the four orthogonal neighbours are tested.
        return false;
    }

    /// <summary>
    /// Selects a suitable SPM actor position as least one affected buddies gets an effect.
    /// </summary>
    private void SetSuitableSPMActionPos(Char actor, FlexList actorPositions, SPM spm) {

        // default
        bool setActorPos;
        switch (spm.GetTargetType()) {
            case SPM.TARGET_TYPE_FOE:
                SetBestActionPos(actor, actorPositions);
                break;
            case SPM.TARGET_TYPE_FRIEND:
                // A wounded actor casting mass heal first tries to walk into the heal's area. If
                // that fails and the actor is outside the area, the best action position is used
                // instead.
                if (spm.GetId() == SPMType.ID_MASS_HEAL && actor.GetHPPercent() < HEAL_REQUIRED_FOR_PER_CENT_HP) {
                    setActorPos = SetSPMAffectedZonePosition(actor, actorPositions, SPMFactory.Create(mReg, SPMType.ID_MASS_HEAL));

                    if (!setActorPos && !IsActorAffectedByHisSPM(actor))
                        SetBestActionPos(actor, actorPositions);

                } else if (!IsActorAffectedByHisSPM(actor))
                    SetBestActionPos(actor, actorPositions);

                break;

            case SPM.TARGET_TYPE_UNOCCUPIED_FIELD:
                SetBestActionPos(actor, actorPositions);
                break;
            default:
                SetBestActionPos(actor, actorPositions);
                break;
        }
    }

    private bool IsActorAffectedByHisSPM(Char actor) {
        // This reads the target and SPM currently stored on the actor. With either one missing,
        // the result is false.
        if (actor.GetAIPosTarget() == null)
            return false;

        if (actor.GetSPMUsed() == null)
            return false;

        CoordList vCoords = AoE.GetAreaEffectCoords(actor.GetAIPosTarget(), actor.GetSPMUsed().GetAoEType());
        foreach (Coord aCoord in vCoords) {
            if (aCoord.Equals(actor.GetXY()))
                return true;
        }

        return false;
    }

    private bool SetSPMAffectedZonePosition(Char actor, FlexList actorPositions, SPM spm) {
        foreach (AIActionPosRecord pos in actorPositions) {
            Coord targetPos = pos.posTarget;
            CoordList vCoords = AoE.GetAreaEffectCoords(targetPos, spm.GetAoEType());
            foreach (Coord aCoord in vCoords) {
                // The first area tile with a walking path wins. The path ends inside the area, and
                // the target stays the area's centre.
                CoordList walkingPath = mReg.ce.DetermineWalkingPath(actor, aCoord, false);
                if (walkingPath != null) {
                    actor.SetAIWalkingPath(walkingPath);
                    actor.SetAIPosTarget(targetPos);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Calculates the best walkable target position, preferring opponent barracks and palisades, then the least threatened position.
    /// </summary>
    private void SetBestActionPos(Char actor, FlexList actorPositions) {
        // Priority order: opponent barracks, then own barracks when no spawn is left, then
        // palisade, then the fewest threats.
        AIActionPosRecord bestPos = null;
        AIActionPosRecord currPos = null;

        foreach (AIActionPosRecord apr in actorPositions) {

            // The next check skips the ENEMY's own pools while spawns remain, unless this is the
            // only position.
            currPos = (AIActionPosRecord)apr;

            // avoid action position on pool if left enemy spawns are possible
            if (currAIFaction == Faction.ENEMY && IsFactionPool(currPos.posActor.GetX(), currPos.posActor.GetY()) && GetNoOfRemainingSpawns() > 0 && actorPositions.Count > 1)
                continue;

            // The counts are added to the record without a reset. Each record comes fresh from
            // GetActionPositions.
            CalculateNoOfPossibleAttackers(currPos);

            // The first usable record is the fallback.
            if (bestPos == null)
                bestPos = currPos;

            // attack unoccupied barrack
            if (IsOpponentBarracks(currPos.posActor.GetX(), currPos.posActor.GetY())) {
                bestPos = currPos;
                break;
            }

            // attack enemy pool if no enemy spawn is left
            if (actor.GetFaction() == Faction.ENEMY && GetNoOfRemainingSpawns() == 0 && mReg.objList.IsEnemyBarracks(currPos.posActor.GetX(), currPos.posActor.GetY())) {
                // With no spawn left, standing on the own barracks is taken at once.
                bestPos = currPos;
                break;
            }

            // Once a palisade tile is chosen, non-palisade tiles are ignored. A later palisade
            // tile still replaces it.
            if (mReg.objList.IsPalisade(currPos.posActor.GetX(), currPos.posActor.GetY())) {
                bestPos = currPos;
                bestPos.palisadePos = true;
            } else {
                if (bestPos.palisadePos)
                    continue;

                // least number of attackers is the primary criterion
                if (currPos.GetThreatenedBy() < bestPos.GetThreatenedBy()) {
                    // Ties fall through to the next criterion: tiles with fewer opponents able to
                    // attack without moving, then longer action range, then shorter distance from
                    // the actor.
                    bestPos = currPos;
                }
                else if (currPos.GetThreatenedBy() > bestPos.GetThreatenedBy()) {
                    continue;
                }
                // fewer opponents that can attack without moving
                else if (currPos.canBeAttackedByNoOfOpponents < bestPos.canBeAttackedByNoOfOpponents) {
                    bestPos = currPos;
                }
                else if (currPos.canBeAttackedByNoOfOpponents > bestPos.canBeAttackedByNoOfOpponents) {
                    continue;
                }
                // attack from positions with the longest attack distance at first
                else if (currPos.requiredActionRange > bestPos.requiredActionRange) {
                    bestPos = currPos;
                }
                else if (currPos.requiredActionRange < bestPos.requiredActionRange) {
                    continue;
                }
                // the shortest walking distance is the least criterion
                else if (currPos.posActor.GetDistance(actor.GetXY()) < bestPos.posActor.GetDistance(actor.GetXY())) {
                    bestPos = currPos;
                }
            }
        }

        // Both the target and the path are taken from the chosen record. The path is null when the
        // actor attacks from where it stands.
        if (bestPos != null) {
            actor.SetAIPosTarget(bestPos.posTarget);
            actor.SetAIWalkingPath(bestPos.requiredWalkingPath);
        }
    }
    public void CalculateNoOfPossibleAttackers(AIActionPosRecord apr) {
        foreach (Char opponent in ai_opponents) {
            // Each opponent is counted in one bucket only: in range now, or in range after moving.
            if (ActRng.GetMaxRange(opponent.GetRangeType()) >= apr.posActor.GetDistance(opponent.GetXY())) {
                apr.canBeAttackedByNoOfOpponents++;
            } else if (ActRng.GetMaxRange(opponent.GetRangeType()) + opponent.GetMovRange() >= apr.posActor.GetDistance(opponent.GetXY())) {
                apr.canBeMoveAttackedByNoOfOpponents++;
            }
        }
    }

    private CoordList DetermineWalkingPathBeyondReach(Char currActor, Coord pos) {
        // Free tiles within the distance + 2 are searched. The target is added so that the path
        // can end on it.
        CoordList borderPositions = GetUnoccupiedPositionsInWalkingDistance(currActor.GetXY(), currActor.GetXY().GetDistance(pos) + 2, -1);
        borderPositions.Add(pos);

        // determine the straight line between current actor position and target
        CoordList retVal = borderPositions.GetWalkingPath(currActor.GetXY(), pos, -1);

        // return the straight line positions as walking path if available
        if (retVal != null) {
            CoordList walkingPath = new CoordList();

            // move walk in current walking range only
            int i = 0;
            foreach (Coord currCoord in retVal) {
                // The path is cut at the move range. Occupied tiles still count towards i but are
                // left out of the path. For example, with move range 3 and the second tile
                // occupied, the path keeps tiles 1 and 3.
                if (i >= currActor.GetMovRange()) {
                    break;
                }
                i++;
                if (charList.Get(currCoord) == null) {
                    walkingPath.Add(currCoord);
                }
            }

            if (walkingPath.GetSize() != 0) {
                return walkingPath;
            }
        }

        // The fallback tries approach tiles within move range, nearest first, and takes the first
        // one with a path.
        AIApproachVector aprSurround = new AIApproachVector(mReg, currActor.GetXY(), currActor.GetMovRange(), pos);
        aprSurround.SortDistAsc();

        foreach (AIApproachVector.Position aPos in aprSurround) {
            Coord coord = aPos.pos;
            retVal = DetermineWalkingPath(currActor, coord, false);
            if (retVal != null) {

                aprSurround = null;
                return retVal;
            }
        }

        aprSurround = null;
        return null;
    }

    protected Char GetClosestOpponent(Coord pos) {

        // Ties keep the opponent listed first. With no opponents the result is null.
        Char retOpp = null;
        foreach (Char currOpponent in ai_opponents) {
            if (retOpp == null)
                retOpp = currOpponent;
            else if (currOpponent.GetDistance(pos) < retOpp.GetDistance(pos))
                retOpp = currOpponent;
        }

        return retOpp;
    }

    protected bool ExistsLowOpponentInWalkAttackRange(Char actor) {

        foreach (Char currOpponent in ai_opponents) {
            // Weak opponents are those below the low-HP alert. In reach means within move range
            // plus weapon range.
            if (currOpponent.GetHPPercent() < Char.HP_LOW_ALERT_PER_CENT && actor.GetDistance(currOpponent.GetXY()) <= actor.GetMovRange() + ActRng.GetMaxRange(actor.GetRangeType()))
                return true;
        }

        return false;
    }

    protected Coord GetClosestUnoccupiedOpponentPool(Coord pos) {

        Coord closestPool = null;
        // Only free ally barracks count. Ties keep the one listed first, and with none free the
        // result is null.
        foreach (Coord currPool in mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS)) {
            if (closestPool == null) {
                if (charList.Get(currPool) == null)
                    closestPool = currPool;
                else
                    continue;
            } else if (currPool.GetDistance(pos) < closestPool.GetDistance(pos) && charList.Get(currPool) == null)
                closestPool = currPool;
        }

        return closestPool;
    }

    protected bool IsOpponentBarracks(int x, int y) {
        // Any barracks kind counts, as long as the current faction is at war with ALLY.
        if (mReg.objList.IsBarracks(x, y))
            if (Faction.IsWarBetween(currAIFaction, Faction.ALLY))
                return true;

        return false;
    }

    protected bool IsFactionPool(int x, int y) {
        // Only the ENEMY faction has pools.
        if (currAIFaction != Faction.ENEMY)
            return false;

        if (mReg.objList.IsEnemyBarracks(x, y))
            return true;

        return false;
    }

    /// <summary>
    /// Spawn one faction member on a random basis.
    /// </summary>
    /// <returns>true if a faction member was spawned</returns>
    private bool SpawnFactionMember(int faction) {
        if (faction == Faction.NEUTRAL)
            return false;

        if (charList.GetNoOfFactionMembers(faction) >= mReg.enemyPool.GetMaxActiveFactionMembers())
            return false;

        CoordList pools = mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_ENEMY_BARRACKS);
        if (pools.GetSize() == 0)
            return false;

        // Spawning stops once the member count equals the rolled cap from CalculateAICharAction.
        if (maxFactionMemmbersAccordingToSpawnProbability == charList.GetNoOfFactionMembers(faction))
            return false;

        // decrease spawnings before spawn flag will be evaluated
        noOfRemainingSpawns--;

        // spawn closest to opponent (1) or where a pool can be reached by an opponent (2)
        int shortestDistance = 0;
        // This sums the running shortest distance after each pool, not each pool's own distance.
        // For example, distances 5 then 3 give 5 + 3 = 8, so a roll from 1 to 8 at or below 3
        // picks a random pool.
        int sumDistanceFromSpawns = 0;
        Coord targetPos = null;
        foreach (Coord pos in pools) {
            // get the closest opponent first
            Char opponent = GetClosestOpponent(pos);
            // With no opponent at all, only a threatened pool is used. With no threatened
            // barracks, nothing spawns, but the remaining spawns have already been lowered.
            if (opponent == null) {
                // do not spawn if there is no opponent or threatened barracks
                if (threatenedOwnBarracks.GetSize() == 0) {
                    return false;
                } else {
                    if (threatenedOwnBarracks.ContainsContent(pos)) {
                        targetPos = pos;
                        break;
                    } else {
                        continue;
                    }
                }
            }

            // be sure that a position is taken
            if (targetPos == null) {
                shortestDistance = opponent.GetDistance(pos);
                targetPos = pos;
            } else {
                if (opponent.GetDistance(pos) < shortestDistance) {
                    shortestDistance = opponent.GetDistance(pos);
                    targetPos = pos;
                }
            }

            // (2) cancel loop when closest target is found
            if (IsMoveToThreatened(pos)) {
                // A pool that an opponent can reach is taken at once, and the random relocation is
                // skipped.
                targetPos = pos;
                break;
            }

            // collect all distances
            sumDistanceFromSpawns += shortestDistance;
        }

        // roll a dice for spawn place
        if (!IsMoveToThreatened(targetPos) && Randomizer.getInt(1, sumDistanceFromSpawns) <= shortestDistance)
            targetPos = pools.Get(Randomizer.getInt(0, pools.GetSize() - 1));

        // spawn the char on a random basis
        byte charClassId = GetRandomClassId();
        // The spawn level is raised to at least 1.
        int charLvl = Mathf.Max(1, mReg.sm.GetSpawnLvl());
        commandQueue.ScrollCursorTo(targetPos);
        commandQueue.AddCharToBattlefield(charClassId, charLvl, faction, targetPos.GetX(), targetPos.GetY(), false, false);

        return true;
    }

    /// <summary>
    /// Get class id from spawn files.
    /// </summary>
    public byte GetRandomClassId() {
        byte[] spawnClassIds = mReg.sm.GetSpawnClassIds();
        // An empty list is only logged here, and execution continues.
        if (spawnClassIds.Length == 0)
            Debug.Log("Spawn Classes not defined for this scenario.");
        int randomQueuePos = Randomizer.getInt(0, spawnClassIds.Length - 1);
        return spawnClassIds[randomQueuePos];
    }

    public void AddCharToBattlefield(byte classId, int level, int faction, int x, int y, bool flagKeyChar, bool flagSummoned) {
        byte starProba = 0;
        // The star roll passes when a roll from 0 to 100 is at or below 1 + difficulty. A second
        // roll at or below 5 + 5 * difficulty upgrades it to 2. For example, difficulty 2 gives
        // thresholds 3 and 15.
        if (Randomizer.getInt(0, 100) <= 1 + GameOptions.difficulty) {
            starProba = 1;
            if (Randomizer.getInt(0, 100) <= 5 + 5 * GameOptions.difficulty)
                starProba = 2;
        }

        // add a char
        Char newChar = CharFactory.Create(mReg, false, classId, level, string.Empty, x, y, faction, flagKeyChar, starProba, flagSummoned, true);

        // refresh only when a new opponent is spawned
        if (faction == Faction.ALLY) {
            // fetch ally list only if a new char is added
            mReg.game.SetNextAllyListResetRequired();

            // add new char to global list
            mReg.charList.Add(newChar);

            // park spawns
            if (flagSummoned)
                newChar.SetFinishedTurn(true);

            // Allies get no AI role, courier target or spawn buff.
            return;
        }

        // avoid opponents walking into barracks with range disadvantage
        bool bCanBlockPosition = ExistsCharThatCanMoveTo(new Coord(x, y), AGRESSIVE_PLAYSTYLE, false);
        // Both values are evaluated before the new char is added to charList.
        int noOfThreatenedEnemyPools = GetNoOfThreatenedEnemyPools();

        mReg.charList.Add(newChar);
        if (flagSummoned) {
            newChar.SetFinishedTurn(true);
        }

        // assign initial spawn buff for slower walking
        if (newChar.IsEnemy() && noOfThreatenedEnemyPools > GetNoOfRemainingSpawns() && bCanBlockPosition) {
            // When more enemy pools are threatened than spawns remain, and this tile can be
            // reached, the new char gets a one-turn buff of minus its move range.
            mReg.buffList.AddBuff(new Buff(newChar, 0, 9, -(newChar.GetMovRange()), 1));
        } else {

            CoordList vOpponentBarracks = mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS);
            CoordList vUnoccupiedBarracks = mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_NEUTRAL_BARRACKS);

            // make characters a courier if possible, one in six chance on every spawn
            if (vUnoccupiedBarracks.GetSize() != 0 && Randomizer.getInt(1, 6) == 6) {
                // do not add courier if threat arises close to respawn
                if (!ExistsCharThatCanMoveTo(new Coord(x, y), AGRESSIVE_PLAYSTYLE, false)) {
                    // This gives a 1-in-6 chance of a courier to a free neutral barracks. The
                    // block below may replace the target with an ally barracks.
                    newChar.SetAIRole(CharConstants.AI_ROLE_COURIER);
                    Coord randomTarget = vUnoccupiedBarracks.Get(Randomizer.getInt(0, vUnoccupiedBarracks.GetSize() - 1));
                    newChar.SetAICourierTarget(randomTarget);
                }
            }
            if (vOpponentBarracks.GetSize() != 0) {

                // Fast chars (move range above 5) and heavily armoured chars (physical defence
                // above 32) each get an extra 1-in-2 chance. Everyone also has a 1-in-6 chance.
                if ((newChar.GetMovRange() > 5 && Randomizer.getInt(1, 2) == 2)
                    || (newChar.GetDefPhy() > 32 && Randomizer.getInt(1, 2) == 1)
                    || Randomizer.getInt(1, 6) == 6) {
                    // do not add courier if threat arises close to respawn
                    if (!ExistsCharThatCanMoveTo(new Coord(x, y), AGRESSIVE_PLAYSTYLE, false)) {
                        newChar.SetAIRole(CharConstants.AI_ROLE_COURIER);
                        Coord randomTarget = vOpponentBarracks.Get(Randomizer.getInt(0, vOpponentBarracks.GetSize() - 1));
                        newChar.SetAICourierTarget(randomTarget);
                    }
                }
            }
        }
    }

    private void DetermineCourierTarget(Char newChar) {
        if (newChar.GetFaction() != Faction.ENEMY)
            return;

        // An existing courier target is kept.
        if (!newChar.GetAICourierTarget().Equals(0, 0))
            return;

        // roll for enemy pool target if exist
        CoordList vOccOpponentBarracs = mReg.objList.GetCoords(Obj.OBJ_TYPE_ALLY_BARRACKS);
        vOccOpponentBarracs.SortDistAsc(newChar.GetXY());

        CoordList vUnoccupiedBarracs = mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_NEUTRAL_BARRACKS);
        vUnoccupiedBarracs.SortDistAsc(newChar.GetXY());

        bool determineUnocc = false;
        bool determineOcc = false;
        if (vUnoccupiedBarracs.GetSize() != 0 && vOccOpponentBarracs.GetSize() != 0) {
            // Equal distances go to the occupied ally barracks. When only one list has entries,
            // that list is used.
            if (newChar.GetDistance(vUnoccupiedBarracs.Get(0)) < newChar.GetDistance(vOccOpponentBarracs.Get(0))) {
                determineUnocc = true;
            } else {
                determineOcc = true;
            }
        } else {
            if (vUnoccupiedBarracs.GetSize() != 0)
                determineUnocc = true;
            if (vOccOpponentBarracs.GetSize() != 0)
                determineOcc = true;
        }

        if (determineUnocc) {
            newChar.SetAIRole(CharConstants.AI_ROLE_COURIER);
            Coord nearestUnoccupiedOpponentBarracks = vUnoccupiedBarracs.Get(0);
            newChar.SetAICourierTarget(nearestUnoccupiedOpponentBarracks);
        }

        if (determineOcc) {
            newChar.SetAIRole(CharConstants.AI_ROLE_COURIER);
            Coord nearestOccupiedOpponentBarracks = vOccOpponentBarracs.Get(0);
            newChar.SetAICourierTarget(nearestOccupiedOpponentBarracks);
        }
    }

    /// <summary>
    /// Get the number of unoccupied pools that an opponent can move to.
    /// </summary>
    private int GetNoOfThreatenedEnemyPools() {
        int candidates = 0;
        // Counts the free enemy barracks that at least one opponent can reach.
        CoordList vSpawns = mReg.objList.GetCoordsUnoccupied(Obj.OBJ_TYPE_ENEMY_BARRACKS);
        foreach (Coord coord in vSpawns) {
            if (ExistsCharThatCanMoveTo(coord, AGRESSIVE_PLAYSTYLE, false))
                candidates++;
        }

        return candidates;
    }

    /// <summary>
    /// Determines if an opponent can move to this coordinates (for aggro purpose) or is already on a specific place.
    /// </summary>
    private bool IsMoveToThreatened(Coord coord) {
        if (coord == null)
            return false;

        bool threatened = ExistsCharThatCanMoveTo(coord, AGRESSIVE_PLAYSTYLE, false);
        return threatened;
    }

    //
    // GET/SET BLOCK
    //

    public int GetNoOfRemainingSpawns() {
        return noOfRemainingSpawns;
    }
    public void DecreaseNoOfRemainingSpawns() {
        // The count never drops below 0 here. IncreaseNoOfRemainingSpawns has no upper limit.
        if (noOfRemainingSpawns > 0)
            noOfRemainingSpawns--;
    }

    public void IncreaseNoOfRemainingSpawns() {
        noOfRemainingSpawns++;
    }

    /// <summary>
    /// Determine if any opponent is reachable to this position.
    /// </summary>
    public bool ExistsCharThatCanMoveTo(Coord pos, bool ignoreAlmostDead, bool flagSimulateWalkableDestination) {

        foreach (Char opp in ai_opponents_including_hidden) {
            // The distance check filters out opponents before any pathfinding. An opponent counts
            // only if a walking path to the tile exists.
            if (opp.GetDistance(pos) <= opp.GetMovRange()) {
                // With ignoreAlmostDead, opponents with physical defence below 30 and HP at or
                // below 25 % are ignored.
                if (ignoreAlmostDead && opp.GetDefPhy() < 30 && opp.GetHPPercent() <= SHIELD_REQUIRED_FOR_PER_CENT_HP)
                    continue;

                if (mReg.ce.DetermineWalkingPath(opp, pos, flagSimulateWalkableDestination) != null)
                    return true;
            }
        }

        return false;
    }

    /////////////////////////////////////////////////
    // Carry out the AI action from the action queue
    /////////////////////////////////////////////////

    /// <summary>
    /// Queue all commands for AI actor, command execution will be later handeled by calls to OnSystemTick().
    /// </summary>
    private void QueueActorActions(Char actor) {
        // An actor with neither a path nor a target queues nothing and does not get its turn
        // finished here.
        if (actor.GetAIWalkingPath() == null && actor.GetAIPosTarget() == null)
            return;

        // put a small time lag between AI actions as a normal player 
        commandQueue.ScrollCursorTo(actor.GetXY());
        commandQueue.VisualizeSelectedMode(actor);
        // The 350 delay paces AI actions so the player can follow them.
        commandQueue.DelayNextCommand(350L);

        // move first
        if (actor.GetAIWalkingPath() != null) {
            // The move is queued before the action, so the attack or SPM starts from the path's
            // end.
            commandQueue.SetFSMState(ManagerAction.ST_MOVE_CHOSEN);
            commandQueue.VisualizeMovedMode(actor);
            commandQueue.MoveCursorTo(actor.GetAIWalkingPath());
            commandQueue.MoveTo(actor, actor.GetAIWalkingPath());
            commandQueue.VisualizeMovedMode(actor);
        }

        // attack
        if (actor.GetAIPosTarget() != null) {
            if (actor.GetAIActionType() == Char.AI_ACTION_ATTACK) {
                commandQueue.SetFSMState(ManagerAction.ST_ATK_CHOSEN_AFTER_MOVE);
                commandQueue.VisualizeAttackMode(actor);
                commandQueue.MoveCursorTo(actor.GetAIPosTarget());
                // The victim is looked up when the plan is queued.
                Char victim = charList.Get(actor.GetAIPosTarget());

                commandQueue.Attack(actor, victim, actor.GetAtk(), actor.GetAtkType(), EffectFactory.GetWpnRelatedEffectId(actor), true, true, true, false);
            }
            // execute special move
            if (actor.GetAIActionType() == Char.AI_ACTION_SPM) {
                commandQueue.SetFSMState(ManagerAction.ST_SPM_CHOSEN_AFTER_MOVE);
                commandQueue.VisualizeSpecialMoveMode(actor);
                commandQueue.MoveCursorTo(actor.GetAIPosTarget());
                commandQueue.ExecuteSPM(actor.GetSPMUsed(), actor, actor.GetAIPosTarget());
            }
        }

        // selected mode end (play actor)
        commandQueue.SetFinishedTurnChar(actor, true);
        // The FSM and the visuals are returned to the start state before the next actor is
        // planned.
        commandQueue.SetFSMState(ManagerAction.ST_START);
        commandQueue.VisualizeNormalMode();

        // explicitly remove each object
        ai_actors.Clear();
        // The lists are emptied and nulled. CalculateAICharAction fetches them again before any of
        // them is read.
        ai_actors = null;
        ai_buddies.Clear();
        ai_buddies = null;
        ai_opponents.Clear();
        ai_opponents = null;
    }
}
