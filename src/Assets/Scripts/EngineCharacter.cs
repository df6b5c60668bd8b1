using UnityEngine;
using System.Collections.Generic;

public class EngineCharacter : IEngineCharacter {

    /// <summary>
    /// 150 means a crit deals one and a half times the damage. 30 is the share of the defender's
    /// attack used for a counter.
    /// </summary>
    protected const int CRIT_DAMAGE_PER_CENT = 150;
    protected const int RETALIATION_DAMAGE_PER_CENT = 30;

    protected SystemRegistry mReg = null;
    protected TileGrid tileGrid = null;
    protected CommandQueue commandQueue = null;
    protected CharList charList = null;
    protected Char actionChar = null;
    protected Coord actionCharPosOrig = null;
    protected bool noMoreSearchTries = false;
    protected CharVector ai_actors = null;
    protected CharVector ai_buddies = null;
    protected CharVector ai_opponents = null;
    protected CharVector ai_opponents_including_hidden = null;
    protected Damage damage = null;

    public EngineCharacter(SystemRegistry reg) {
        this.mReg = reg;
        this.tileGrid = mReg.tileGrid;
        this.commandQueue = mReg.cmdQueue;
        this.charList = mReg.charList;
        this.actionCharPosOrig = new Coord(0, 0);
        damage = new Damage();
        return;
    }

    public void SetActionChar(Char chr) {
        actionChar = chr;
        if (chr != null) {
            // The coordinates are copied into the existing Coord, so later moves of chr leave them
            // untouched. A null character keeps the previous coordinates. Callers of
            // GetActionCharOrigCoord receive this same instance.
            actionCharPosOrig.Set(chr.GetX(), chr.GetY());
        }
    }

    public Char GetActionChar() {
        return actionChar;
    }

    public Coord GetActionCharOrigCoord() {
        return actionCharPosOrig;
    }

    public Char GetCharacterCursored() {
        return GetCharacter(mReg.cursor.GetX(), mReg.cursor.GetY());
    }

    public Char GetCharacter(int x, int y) {
        return charList.Get(x, y);
    }

    public void SetPosition(Char chr, int x, int y) {
        chr.SetXY(x, y);
    }

    public bool IsWalkable(int x, int y) {
        return IsWalkable(x, y, -1);
    }

    // ignoring anything but terrain and war between factions
    public bool IsWalkable(int x, int y, int ignoreFaction) {

        // hitting a tree or something else isn't walkable
        if (!tileGrid.IsWalkable(x, y)) return false;

        // Not walkable because it's occupied by someone?
        if (ignoreFaction == -1) {
            if (GetCharacter(x, y) != null) return false;
        } else {
            Char chrBlocker = GetCharacter(x, y);
            if (chrBlocker != null && Faction.IsWarBetween(chrBlocker.GetFaction(), ignoreFaction)) return false;
        }
        return true;

    }

    private void CheckAndAddWalkableCoord(CoordList coords, Coord startPos, int x, int y, int walkingRange, int ignoreFaction = -1) {

        // Same for position?
        if (startPos.Equals(x, y)) return;

        // No diagonal movement! Max one coordinate in diagonal direction
        if (startPos.GetDistance(x, y) > walkingRange) return;

        if (ignoreFaction == -1) {
            if (IsWalkable(x, y)) {
                coords.Add(new Coord(x, y));
            }
        } else {
            if (!tileGrid.IsWalkable(x, y)) return;
            Char chrBlocker = GetCharacter(x, y);
            if (chrBlocker == null || !Faction.IsWarBetween(ignoreFaction, chrBlocker.GetFaction())) {
                coords.Add(new Coord(x, y));
            }
        }

    }

    private void CheckAndAddWalkableCoordIgnoreCharacters(CoordList coords, Coord startPos, int x, int y, int walkingRange) {

        // Same for position?
        if (startPos.Equals(x, y)) return;

        // No diagonal movement! Max one coordinate in diagonal direction
        if (startPos.GetDistance(x, y) > walkingRange) return;

        if (tileGrid.IsWalkable(x, y)) {
            coords.Add(new Coord(x, y));
        }
    }

    public CoordList GetUnoccupiedPositionsInWalkingDistanceIgnoringCharacters(Coord startPos, int walkingRange) {

        CoordList coords = new CoordList();

        int origX = startPos.GetX();
        int origY = startPos.GetY();

        // crazy loops to determine all coordinates walkable by the character from his orig position     
        for (int x = origX - walkingRange; x < origX; x++) {
            for (int y = origY - walkingRange; y <= origY; y++) {
                CheckAndAddWalkableCoordIgnoreCharacters(coords, startPos, x, y, walkingRange);
            }
        }
        for (int x = origX + walkingRange; x >= origX; x--) {
            for (int y = origY - walkingRange; y <= origY; y++) {
                CheckAndAddWalkableCoordIgnoreCharacters(coords, startPos, x, y, walkingRange);
            }
        }

        for (int x = origX - walkingRange; x < origX; x++) {
            for (int y = origY + walkingRange; y > origY; y--) {
                CheckAndAddWalkableCoordIgnoreCharacters(coords, startPos, x, y, walkingRange);
            }
        }
        for (int x = origX + walkingRange; x >= origX; x--) {
            for (int y = origY + walkingRange; y > origY; y--) {
                CheckAndAddWalkableCoordIgnoreCharacters(coords, startPos, x, y, walkingRange);
            }
        }
        return coords;
    }

    public CoordList GetUnoccupiedPositionsInWalkingDistance(Coord startPos, int walkingRange, int ignoreFaction = -1) {

        CoordList coords = new CoordList();

        int origX = startPos.GetX();
        int origY = startPos.GetY();

        // crazy loops to determine all coordinates walkable by the character from his orig position     
        for (int x = origX - walkingRange; x < origX; x++) {
            for (int y = origY - walkingRange; y <= origY; y++) {
                CheckAndAddWalkableCoord(coords, startPos, x, y, walkingRange, ignoreFaction);
            }
        }
        for (int x = origX + walkingRange; x >= origX; x--) {
            for (int y = origY - walkingRange; y <= origY; y++) {
                CheckAndAddWalkableCoord(coords, startPos, x, y, walkingRange, ignoreFaction);
            }
        }

        for (int x = origX - walkingRange; x < origX; x++) {
            for (int y = origY + walkingRange; y > origY; y--) {
                CheckAndAddWalkableCoord(coords, startPos, x, y, walkingRange, ignoreFaction);
            }
        }
        for (int x = origX + walkingRange; x >= origX; x--) {
            for (int y = origY + walkingRange; y > origY; y--) {
                CheckAndAddWalkableCoord(coords, startPos, x, y, walkingRange, ignoreFaction);
            }
        }
        return coords;
    }


    public CoordList GetWalkableActionPositions(Coord startPos, int rangeType) {

        CoordList coords = new CoordList();

        int origX = startPos.GetX();
        int origY = startPos.GetY();

        int[,] ranges = ActRng.GetRangePattern(rangeType); // that also includes the middle

        for (int i = 0; i < ranges.GetLength(0); i++) {

            int x = origX + ranges[i, 0];
            int y = origY + ranges[i, 1];

            // The pattern includes the centre, so the start tile is skipped.
            if (startPos.Equals(x, y)) continue;

            if (IsWalkable(x, y)) {
                coords.Add(new Coord(x, y));
            }
        }
        return coords;
    }


    // The terrain has to be walkable, and there may not be another character  in the way!
    public bool CanMoveToCursor(Char chr) {
        return CanMoveTo(chr, mReg.cursor.GetXY());
    }

    public bool CanMoveTo(Char chr, Coord toXY) {
        if (DetermineWalkingPath(chr, toXY, false) == null) return false;
        return true;
    }

    // find all free positions where the given character can walk to in its walking range
    public CoordList GetPassablePositions(Char actor, int walkingRange, bool flagIncludeOccupiedByBuddyPositions) {

        CoordList realWalkables = new CoordList();
        CoordList walkables = new CoordList();
        Dictionary<Coord, int> distanceList = new Dictionary<Coord, int>();

        Coord orig = actor.GetXY();
        int factionToIgnore = -1;

        bool flagPassingBuddiesAllowed = GameOptions.flagPassingBuddiesAllowed;
        // With passing allowed, tiles held by characters not at war with the actor are expanded
        // through. RemoveOccupied later drops them from the result unless the caller asks to keep
        // them.
        if (flagPassingBuddiesAllowed) factionToIgnore = actor.GetFaction();

        // Required, otherwise going like lacusanian -> village1 makes a detour of round about 180° in ERROR 
        walkables.Add(orig);
        distanceList[orig] = 0;

        while (!walkables.IsEmpty()) {

            Coord c = walkables.PopFirst();
            // distance is the step count of the neighbour being tested, one more than c.
            // Neighbours beyond walkingRange are neither listed nor expanded.
            int distance = distanceList[c] + 1;
            int x = c.GetX();
            int y = c.GetY() - 1;

            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange &&
                IsWalkable(x, y, factionToIgnore) &&
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }

            x = c.GetX();
            y = c.GetY() + 1;

            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange &&
                IsWalkable(x, y, factionToIgnore) &&
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }

            x = c.GetX() - 1;
            y = c.GetY();

            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange &&
                IsWalkable(x, y, factionToIgnore) &&
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }

            x = c.GetX() + 1;
            y = c.GetY();
            
            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange && 
                IsWalkable(x, y, factionToIgnore) && 
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }
        }

        // clear memory
        walkables.Clear();
        distanceList.Clear();

        // Never move directly on a buddy position? Don't include ;)
        if (!flagIncludeOccupiedByBuddyPositions) {
            realWalkables.RemoveOccupied(mReg);
        }

        return realWalkables;
    }

    /// <summary>
    /// This works like GetPassablePositions, except chrIgnored's current tile counts as free. That
    /// lets a path be computed as if that character had already left its tile. Occupied tiles are
    /// not removed at the end.
    /// </summary>
    public CoordList GetCanMoveToPositionsIgnoreNewCharPos(Char chrIgnored, Coord startPos, int walkingRange) {

        CoordList realWalkables = new CoordList();
        CoordList walkables = new CoordList();
        Dictionary<Coord, int> distanceList = new Dictionary<Coord, int>();

        // Required, otherwise going like lacusanian -> village1 makes a detour of round about 180° in ERROR 
        walkables.Add(startPos);
        distanceList[startPos] = 0;

        while (!walkables.IsEmpty()) {

            Coord c = walkables.PopFirst();
            int distance = distanceList[c] + 1;
            int x = c.GetX();
            int y = c.GetY() - 1;

            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange &&
                (IsWalkable(x, y) || chrIgnored.GetXY().Equals(x, y)) &&
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }

            x = c.GetX();
            y = c.GetY() + 1;

            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange &&
                (IsWalkable(x, y) || chrIgnored.GetXY().Equals(x, y)) &&
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }

            x = c.GetX() - 1;
            y = c.GetY();

            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange &&
                (IsWalkable(x, y) || chrIgnored.GetXY().Equals(x, y)) &&
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }

            x = c.GetX() + 1;
            y = c.GetY();

            // only free positions without character, not yet listed and within walking range
            if (distance <= walkingRange &&
                (IsWalkable(x, y) || chrIgnored.GetXY().Equals(x, y)) &&
                !realWalkables.ContainsContent(x, y)
                ) {

                Coord temp = new Coord(x, y);
                realWalkables.Add(temp);
                distanceList[temp] = distance;
                walkables.Add(temp);
            }
        }

        // clear memory
        walkables.Clear();
        distanceList.Clear();

        return realWalkables;
    }

    public bool CanAttackCursor(Char chr) {
        return CanAttack(chr, mReg.cursor.GetXY());
    }

    public bool CanAttack(Char chrAttacker, Char chrDefender) {
        if (chrAttacker == null || chrDefender == null) {
            return false;
        } else {
            return CanAttack(chrAttacker, chrAttacker.GetXY(), chrDefender.GetXY());
        }        
    }

    public bool CanAttack(Char chr, Coord toXY) {
        if (chr == null) {
            return false;
        } else {
            return CanAttack(chr, chr.GetXY(), toXY);
        }
    }

    /// <summary>
    /// Faction is not checked here. Range is measured from chr's current position through
    /// IsInAttackRange.
    /// </summary>
    public bool CanAttack(Char chr, Coord fromXY, Coord toXY) {

        // No one in striking position? return!
        if (GetCharacter(toXY.GetX(), toXY.GetY()) == null) return false;

        // Can't attack hidden characters
        if (GetCharacter(toXY.GetX(), toXY.GetY()).IsHidden()) return false;
        
        // check range
        if (!chr.IsInAttackRange(toXY)) {
            return false;
        }

        // Detect faction war later
        return true;
    }

    public void Attack(Char chrAttacker, Char chrDefender, int baseDamage, int attackType, int effectId, bool flagPlaySound, bool flagCounterPossible, bool flagCriticalPossible, bool flagSPMAttack) {

        if (!mReg.mgrSound.IsBattleMusicActive()) {
            mReg.mgrSound.FadeToBattleMusic();
        }

        // Attack power: Add n% from the user's dice roll and remove n% from the dice roll of the defender
        // D20 rolling
        // Reduce damage depending on level difference
        // Add n% bonus damage from critical hit
        // Remove n% damage based on terrain type and buildings
        Damage damage = CalculateEffectiveDamage(chrAttacker, chrDefender, baseDamage, attackType, flagCriticalPossible);

        AttackWithPrecalculatedDmg(chrAttacker, chrDefender, damage.amount, damage.flagCritical, effectId, flagPlaySound, flagCounterPossible, flagSPMAttack);

    }

    public void AttackWithPrecalculatedDmg(Char chrAttacker, Char chrDefender, int effectiveDmg, bool flagCriticalHit, int effectId, bool flagPlaySound, bool flagCounterPossible, bool flagSPMAttack) {

        // negative damage for HP substraction
        int hpLoss = -effectiveDmg;

        // attack enemy?
        if (!flagSPMAttack && Faction.IsWarBetween(chrAttacker.GetFaction(), chrDefender.GetFaction())) {
            chrAttacker.SetExp(chrAttacker.GetExp() + GetExpForAction(chrAttacker));
        }

        ExecuteAttack(chrAttacker, chrDefender, hpLoss, effectId, flagPlaySound, flagCriticalHit, flagCounterPossible, flagSPMAttack);

        // extra aggression points for doing damage
        chrAttacker.IncAgg(-(hpLoss / 2));

        // Make defender attack back right away if he's still conscious afterwards
        if (flagCounterPossible) {

            if (chrDefender.GetWpnTypeEquipped() != Item.TYPE_WPN_BOW &&
                chrDefender.GetWpnTypeEquipped() != Item.TYPE_WPN_BOW_2 &&
                chrDefender.GetWpnTypeEquipped() != Item.TYPE_WPN_BOW_UNIQUE &&
                chrDefender.GetHP()+chrDefender.pendingHPLoss > 0 &&
                chrDefender.GetDistance(chrAttacker) <= 1) {

                // Retaliation uses 30% of the defender's attack, then the ±10% roll, then the
                // level adjustment. No critical roll is made. For an attack of 40, 40 * 30 / 100 =
                // 12, so the roll falls around 11 to 13.
                int baseDmgRetaliation = GetDamageDiceRoll((chrDefender.GetAtk() * RETALIATION_DAMAGE_PER_CENT)/100);
                int effectiveRetaliatoryDmg = GetLvlDiffAdaptedDamage(chrDefender, chrAttacker, baseDmgRetaliation);

                // effectiveDmg and hpLoss are reused for the counter hit. The original attack's
                // values are no longer needed at this point.
                effectiveDmg = effectiveRetaliatoryDmg;
                // The attacker's defense is chosen by the defender's own attack type. The result
                // is negated to follow the negative-loss convention used by ExecuteAttack.
                hpLoss = -CalculateHPLoss(chrAttacker, effectiveDmg, chrDefender.GetAtkType());

                // Win experience points for attacking enemy
                if (Faction.IsWarBetween(chrAttacker.GetFaction(), chrDefender.GetFaction())) {
                    chrDefender.SetExp(chrDefender.GetExp() + GetExpForCounter(chrDefender));
                }

                ExecuteAttack(chrDefender, chrAttacker, hpLoss, EffectFactory.GetWpnRelatedEffectId(chrDefender), flagPlaySound, false, false, false);
            }
        }

    }

    public Damage CalculateEffectiveDamage(Char chrAttacker, Char chrDefender, int baseDamage, int attackType, bool flagCriticalPossible) {

        int maxRandomRoll;
        int effectiveDmg;

        Damage damage = new Damage();

        // Randomized dice roll: Add n% from the user's dice roll and remove n% from the dice roll of the defender
        maxRandomRoll = GetDamageDiceRoll(baseDamage);

        // Reduce damage depending on level difference
        effectiveDmg = GetLvlDiffAdaptedDamage(chrAttacker, chrDefender, maxRandomRoll);

        damage.flagCritical = false;
        damage.amount = effectiveDmg;

        // Critical hit possible? Add n% bonus damage from critical hit
        if (flagCriticalPossible) {
            int percent = Randomizer.getInt(1, 100); 
            if (percent <= chrAttacker.GetCritChance()) {
                damage.amount = (damage.amount * CRIT_DAMAGE_PER_CENT) / 100;
                damage.flagCritical = true;
                // SPMs with additional bonus of one-shot kill on critical hit
                if (chrAttacker.GetSPMUsed() == SPMFactory.Create(mReg, SPMType.ID_DEATH_STRIKE) && chrAttacker.GetLvl() >= chrDefender.GetLvl()) {
                    damage.amount = chrDefender.GetHP();
                }
            }
        }
        // SPM with extra damage
        if (chrAttacker.GetSPMUsed() == SPMFactory.Create(mReg, SPMType.ID_SACRIFICE)) {
            damage.amount = chrDefender.GetHP();
        }

        // Remove n% damage based on terrain type and buildings
        damage.amount = CalculateHPLoss(chrDefender, damage.amount, attackType);
        return damage;
    }

    public int GetExpForAction(Char actor) {
        // Gains are scaled against the current spawn level rather than the defender's level. The
        // easy-mode cut below only applies to gains of 7 or more, and the result is never below 1.
        int deltaLvl = actor.GetLvl() - mReg.sm.GetSpawnLvl();
        int gain;
        // for attack actions
        if (deltaLvl >= 3) {
            gain = 1;
        } else if (deltaLvl == 2) {
            gain = 2;
        } else if (deltaLvl == 1) {
            gain = 3;
        } else if (deltaLvl == 0) {
            gain = 7;
        } else if (deltaLvl >= -2) {
            gain = 10;
        } else if (deltaLvl >= -4) {
            gain = 15;
        } else if (deltaLvl >= -6) {
            gain = 20;
        } else {
            gain = 25;
        }
        // convert into easy mode
        if (gain>=7) {
            if (actor.GetLvl() >= 15) {
                gain -= 3;
            } else if (actor.GetLvl() >= 12) {
                gain -= 2;
            } else if (actor.GetLvl() >= 8) {
                gain -= 1;
            }
        }

        // This extra point is removed for level 15 and above whatever the gain is, including gains
        // below 7.
        if (actor.GetLvl() >= 15) {
            gain -= 1;
        }
        return Mathf.Max(1, gain);
    }

    public int GetExpForCounter(Char actor) {
        int deltaLvl = actor.GetLvl() - mReg.sm.GetSpawnLvl();
        // A counter gives 0 points when the actor is two or more levels above spawn level, 1 point
        // down to one level below, and 2 points otherwise.
        if (deltaLvl >= 2) return 0;
        if (deltaLvl >= -1) return 1;
        return 2;
    }

    public int GetExpForKillingBlow(Char actor) {
        int deltaLvl = actor.GetLvl() - mReg.sm.GetSpawnLvl();
        if (deltaLvl >= 0) return 1;
        return 2;
    }

    private void ExecuteAttack(Char chrAttacker, Char chrDefender, int hpLoss, int effectID, bool flagPlaySound, bool flagCritical, bool flagCounterPossible, bool flagSPMAttack) {

        // Alter (pending) hit point status
        chrDefender.pendingHPLoss += hpLoss;

        // The attack kills the attacked character already. -> Start death sequence!
        if (chrDefender.GetHP() + chrDefender.pendingHPLoss <= 0) {
            commandQueue.SetFrameSequenceDeath(chrDefender);
        }

        AddAttackAnimation(chrAttacker, chrDefender, hpLoss, effectID, flagPlaySound, flagCritical, flagCounterPossible, flagSPMAttack);

        // The attack is going to kill the attacked character. Perform post-death actions like rewards
        if (chrDefender.GetHP() + chrDefender.pendingHPLoss <= 0) {
            AddKillReward(chrAttacker, chrDefender);
            if (Faction.IsWarBetween(chrAttacker.GetFaction(), chrDefender.GetFaction())) {
                chrAttacker.SetExp(chrAttacker.GetExp() + GetExpForKillingBlow(chrAttacker));
            }
        }

        if (chrAttacker.CheckLvlUp()) {
            // 'LV UP' effect only if he's still alive
            if (chrAttacker.GetHP() + chrAttacker.pendingHPLoss > 0) {
                mReg.cmdQueue.AddEffectLvlUp(chrAttacker);
            }
            mReg.cmdQueue.LvlUp(chrAttacker);
        }
    }

    public void DoHPChangeAndRemovalOnDeath(Char chr, int hpDelta) {

        if (hpDelta < 0) {
            // A negative delta is subtracted from pendingHPLoss, which ExecuteAttack adds negative
            // losses to. A booked -12 followed by a delta of -12 brings it back to 0. This runs
            // before the dead check, so a character already at 0 HP still has its pending loss
            // settled.
            chr.pendingHPLoss -= hpDelta;
        }

        // Only the pending value is touched for a character already at 0 HP, so a second killing
        // hit cannot repeat the removal, pooling, spawn count or death event below.
        if (chr.GetHP() <= 0) return; // can't go below 0 or die twice!

        chr.AddHP(hpDelta);

        // dead character removal
        if (chr.GetHP() <= 0) {

            chr.SetHP(0);

            // Pool and key characters are deactivated and handed back to their pool. Everyone else
            // is discarded.
            if (chr.IsPoolCharacter() || chr.IsKeyChar()) {

                // remove buffs and return enemy to spawn pool
                if (chr.IsAlly()) {
                    mReg.buffList.RemoveBuffs(chr);
                    mReg.allyPool.Add(chr); // the pool decides about the item drops
                }
                else {
                    mReg.buffList.RemoveBuffs(chr);
                    mReg.enemyPool.Add(chr); // the pool decides about the item drops
                }

                chr.SetActive(false);

            }
            else {

                // remove evil enemy guests and generic enemies without return to pool
                chr.Discard();
            }

            // the enemy pool thanks for another death
            if (chr.IsEnemy()) {
                mReg.enemyPool.AdjustSpawnRateAfterEnemyDeath();
            }

            mReg.cmdQueue.RemoveFromBattlefield(chr);

            // Killing a non-ally outside the user's turn gives one more spawn.
            if (!mReg.game.IsUserTurn() && !chr.IsAlly()) {
                mReg.ee.IncreaseNoOfRemainingSpawns();
            }

            // The permanent knockout option uses 1000 turns instead of the normal 6.
            if (GameOptions.flagPermaKnockout) {
                chr.SetTurnsStillKnockedOut(1000);
            }
            else {
                chr.SetTurnsStillKnockedOut(6);
            }

            commandQueue.CheckEvent(new GameEvent(GameEvent.EVT_KILLED, 0, chr.GetFirstName(), chr.GetFaction(), GameEvent.IGNORE_COORD, null));

            if (chr.IsAlly()) {
                commandQueue.SetEnumeratorAlly(null);
            }
        }
    }

    // Randomized roll of +/- 10% around the base damage
    private int GetDamageDiceRoll(int baseDamage) {
        // Bases below 10 get no spread, because 9 / 10 is 0. A base of 25 gives a spread of 2, so
        // the roll is drawn between 23 and 27. A negative result is clamped to 0.
        int more_or_less = baseDamage / 10;
        return Mathf.Max(0, Randomizer.getInt(baseDamage - more_or_less, baseDamage + more_or_less));
    }

    // +/- n% damage depending on difference in level
    public int GetLvlDiffAdaptedDamage(Char chrAttacker, Char chrDefender, int baseDamage) {
        // Each level of difference moves damage by 7 points of percent. An attacker at level 5
        // hitting level 3 gets 114%, so 20 damage becomes 22.
        int percentBonus = 100 + (chrAttacker.GetLvl() - chrDefender.GetLvl()) * 7;
        // Only damage taken by allies, or by neutrals while neutrals and allies are not at war, is
        // lowered. Difficulty -2 removes 40 points and -1 removes 20. Levels 0 to 2 and any other
        // value leave it unchanged.
        if (chrDefender.IsAlly() || (chrDefender.IsNeutral() && !Faction.IsWarNeutralAlly())) {
            switch(GameOptions.difficulty) {
                case -2:
                    percentBonus -= 40;
                    break;
                case -1:
                    percentBonus -= 20;
                    break;
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;

            }
        }

        // A large level gap can push percentBonus below zero. For example, 15 levels lower gives
        // 100 - 105 = -5, so the result is clamped to 0 rather than healing.
        return Mathf.Max(0, (baseDamage * percentBonus) / 100);
    }

    // remove damage depending on defenders defense against the attack type
    private int CalculateHPLoss(Char chrDefender, int effectiveDmg, int atkType) {
        int defense;
        switch(atkType) {
            case CharConstants.ATK_TYPE_PHYSICAL:
                defense = Mathf.Min(100, chrDefender.GetDefPhy());
                break;
            case CharConstants.ATK_TYPE_MAGICAL:
                defense = Mathf.Min(100, chrDefender.GetDefMag());
                break;
            case CharConstants.ATK_TYPE_BOW:
                defense = Mathf.Min(100, chrDefender.GetDefBow());
                break;
            default:
                defense = 0;
                break;
        }
        return Mathf.Max(0, effectiveDmg - (effectiveDmg * defense / 100));
    }

    private void AddAttackAnimation(Char chrAttacker, Char chrDefender, int hpLoss, int effectId, bool flagPlaySound, bool flagCritical, bool flagCounterPossible, bool flagSPMAttack) {

        // Effect flames in front of defender(!)
        if (effectId == EffectFactory.ATK_SLASH || effectId == EffectFactory.ATK_FIRE || effectId == EffectFactory.ATK_BLOOD_BOLT || effectId == EffectFactory.ATK_ARROW || effectId == EffectFactory.ATK_THUNDER) {

            mReg.cmdQueue.StartFrameSequenceAttack(chrAttacker, chrDefender.GetXY());

            if (effectId == EffectFactory.ATK_ARROW) {                
                byte speed = 2;
                mReg.cmdQueue.AddEffect(effectId, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), chrAttacker.GetXY(), "ef_arrow.png", speed, false);

            }
            else {
                commandQueue.HalfStep(chrAttacker, chrDefender.GetX(), chrDefender.GetY());
                mReg.cmdQueue.AddEffect(effectId, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), null, null, null, false);
            }
        }
        // Effect flames in front of attacker
        else {
            if (!flagSPMAttack) {
                mReg.cmdQueue.StartFrameSequenceAttack(chrAttacker, chrDefender.GetXY());
                mReg.cmdQueue.AddEffect(effectId, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), chrAttacker.GetXY(), null, null, false);
            }
            else {
                // And directly no flying
                mReg.cmdQueue.AddEffect(effectId, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), null, null, null, true);
            }

        }

        // Half Step back in hit stance
        if (effectId == EffectFactory.ATK_SLASH || effectId == EffectFactory.ATK_FIRE || effectId == EffectFactory.ATK_BLOOD_BOLT || effectId == EffectFactory.ATK_THUNDER) {
            commandQueue.HalfStep(chrAttacker, chrAttacker.GetX(), chrAttacker.GetY());
        }

        // Damage animation - different priority for counter attack damage
        if (flagCounterPossible) {

            // Then call damage effect, process damage
            // NECESSARILY AFTER OTHER EFFECT because commandQueue iterates commands in BACKWARDS order!
            mReg.cmdQueue.AddEffect(EffectFactory.BAS_HP_LOSS, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), hpLoss, flagCritical, null, false);
            mReg.cmdQueue.DoHPChange(chrDefender, hpLoss);

        }
        // Low priority for counter attack calls, AFTER the original call was added
        else {
            // Counter damage animation will happen block-by-block
            mReg.cmdQueue.AddEffectLowPrio(EffectFactory.BAS_HP_LOSS, flagPlaySound, chrDefender.GetX(), chrDefender.GetY(), hpLoss, flagCritical, null, true);
            mReg.cmdQueue.DoHPChangeLowPrio(chrDefender, hpLoss);
        }

    }

    private void AddKillReward(Char chrAttacker, Char chrDefender) {

        // sometimes revenge kills happen
        if (chrAttacker.GetFaction() == Faction.ALLY &&Faction.IsWarBetween(chrAttacker.GetFaction(), chrDefender.GetFaction())) {
            
            // rewards are only granted to the first revenge kill on battlefield
            if (chrDefender.flagKillRewardGranted) return;
            chrDefender.flagKillRewardGranted = true;
            
            string label = string.Empty;

            // chance for captured booty
            int treasureChancePerCent = 7;
            // Elite levels replace the 7% base chance with 40% per level, so elite level 3 gives
            // 120% and always yields an item.
            if (chrDefender.GetEliteLvl() > 0)  {
                treasureChancePerCent = chrDefender.GetEliteLvl() * 40;
            }

            if (Randomizer.getInt(1, 100) <= treasureChancePerCent) {
                // The item level is drawn from the defender's level minus 2 to plus 1.
                Item booty = mReg.items.GetRandomItem(chrDefender, chrDefender.GetLvl()-2, chrDefender.GetLvl()+1);
                mReg.items.AddItemToInventory(booty.type, booty.lvl);
                label = mReg.items.GetItemTypeLabel(booty.type);
                // The legendary threshold is checked first, so a type at or above both thresholds
                // gets the two-star label.
                if (booty.type >= Item.LEGENDARY_ITEMS_MIN_ID) {
                    label = label + "**";
                } else if (booty.type >= Item.UNIQUE_ITEMS_MIN_ID) {
                    label = label + "*";
                }
            }
            // or rather gold
            else {
                // For a level 10 defender, gold is drawn between 5 and 17.
                int goldValue = Randomizer.getInt(chrDefender.GetLvl() / 2, chrDefender.GetLvl() + 7);
                Char.SetGold(Char.GetGold() + goldValue);
                label = goldValue + " Gold";
            }

            mReg.cmdQueue.AddEffectLowestPrio(EffectFactory.BAS_GET_KILL_REWARD, true, chrDefender.GetX(), chrDefender.GetY(), label, null, null, true);
        }
    }

    // determine the walking path taking terrain and faction blockage into account - depending on settings
    public CoordList DetermineWalkingPath(Char chr, Coord toXY, bool flagSimulateWalkableDestination) {

        // can't be on destination field
        if (!flagSimulateWalkableDestination && charList.Get(toXY) != null) return null;

        // can't be on current position
        if (chr.GetXY().Equals(toXY)) return null;

        int walkingRange = chr.GetMovRange();

        // out of walking range?
        if (chr.GetDistance(toXY) > walkingRange) {
            return null;
        }

        CoordList walkables;

        // blockable by buddies or passable?
        if (GameOptions.flagBlockingBuddies) {
            walkables = GetUnoccupiedPositionsInWalkingDistance(chr.GetXY(), walkingRange);
        } else {
            walkables = GetUnoccupiedPositionsInWalkingDistance(chr.GetXY(), walkingRange, chr.GetFaction());
        }

        // Normally the tile grid would not be walkable here, but sometimes we want to determine a walking path there anyways
        if (flagSimulateWalkableDestination && !walkables.Contains(toXY)) { 
            walkables.Add(toXY);
        }

        return walkables.GetWalkingPath(chr.GetXY(), toXY, walkingRange);

    }

    // 1 buddy allows 0 opponents
    public int GetNoOfAdjacentOpponents0IfBuddies(Char chr, Coord pos, int aoeType) {

        int opponents = 0;
        Char chrEnemy = null;

        chrEnemy = charList.Get(pos.GetX() + 1, pos.GetY());
        if (chrEnemy != null && chrEnemy != chr) {

            // Found a buddy? Super duper, cheating code
            if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                if (!chrEnemy.IsHidden()) {
                    opponents += 1;
                }
            }
            else {
                return 0;
            }
        }

        chrEnemy = charList.Get(pos.GetX() - 1, pos.GetY());
        if (chrEnemy != null && chrEnemy != chr) {

            // Found a buddy? Super duper, cheating code
            if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                if (!chrEnemy.IsHidden()) {
                    opponents += 1;
                }
            }
            else {
                return 0;
            }
        }

        chrEnemy = charList.Get(pos.GetX(), pos.GetY() - 1);
        if (chrEnemy != null && chrEnemy != chr) {

            // Found a buddy? Super duper, cheating code
            if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                if (!chrEnemy.IsHidden()) {
                    opponents += 1;
                }
            }
            else {
                return 0;
            }
        }

        chrEnemy = charList.Get(pos.GetX(), pos.GetY() + 1);
        if (chrEnemy != null && chrEnemy != chr) {

            // Found a buddy? Super duper, cheating code
            if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                if (!chrEnemy.IsHidden()) {
                    opponents += 1;
                }
            }
            else {
                return 0;
            }
        }

        if (aoeType == AoeType.ChessAoe) {
            
            chrEnemy = charList.Get(pos.GetX() - 1, pos.GetY() - 1);
            if (chrEnemy != null && chrEnemy != chr) {

                // Found a buddy? Super duper, cheating code
                if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                    if (!chrEnemy.IsHidden()) {
                        opponents += 1;
                    }
                }
                else {
                    return 0;
                }
            }

            chrEnemy = charList.Get(pos.GetX() + 1, pos.GetY() - 1);
            if (chrEnemy != null && chrEnemy != chr) {

                // Found a buddy? Super duper, cheating code
                if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                    if (!chrEnemy.IsHidden()) {
                        opponents += 1;
                    }
                }
                else {
                    return 0;
                }
            }

            chrEnemy = charList.Get(pos.GetX() - 1, pos.GetY() + 1);
            if (chrEnemy != null && chrEnemy != chr) {

                // Found a buddy? Super duper, cheating code
                if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                    if (!chrEnemy.IsHidden()) {
                        opponents += 1;
                    }
                }
                else {
                    return 0;
                }
            }

            chrEnemy = charList.Get(pos.GetX() + 1, pos.GetY() + 1);
            if (chrEnemy != null && chrEnemy != chr) {

                // Found a buddy? Super duper, cheating code
                if (Faction.IsWarBetween(chr.GetFaction(), chrEnemy.GetFaction())) {

                    if (!chrEnemy.IsHidden()) {
                        opponents += 1;
                    }
                }
                else {
                    return 0;
                }
            }
        }
        return opponents;
    }

    /// <summary>
    /// This returns the first occupant found in the fixed order right, left, below, above, then the
    /// diagonals for ChessAoe. Faction and hidden state are ignored.
    /// </summary>
    public Char GetAdjacentCharacter(Coord pos, int aoeType) {

        Char chrEnemy = null;

        chrEnemy = charList.Get(pos.GetX() + 1, pos.GetY());
        if (chrEnemy != null) return chrEnemy;

        chrEnemy = charList.Get(pos.GetX() - 1, pos.GetY());
        if (chrEnemy != null) return chrEnemy;

        chrEnemy = charList.Get(pos.GetX(), pos.GetY() + 1);
        if (chrEnemy != null) return chrEnemy;

        chrEnemy = charList.Get(pos.GetX(), pos.GetY() - 1);
        if (chrEnemy != null) return chrEnemy;

        if (aoeType == AoeType.ChessAoe) {

            chrEnemy = charList.Get(pos.GetX() - 1, pos.GetY() - 1);
            if (chrEnemy != null) return chrEnemy;

            chrEnemy = charList.Get(pos.GetX() + 1, pos.GetY() - 1);
            if (chrEnemy != null) return chrEnemy;

            chrEnemy = charList.Get(pos.GetX() - 1, pos.GetY() + 1);
            if (chrEnemy != null) return chrEnemy;

            chrEnemy = charList.Get(pos.GetX() + 1, pos.GetY() + 1);
            if (chrEnemy != null) return chrEnemy;
        }
        return null;
    }

    // Straight line (no diagonal) and not useless ;)
    public bool IsFreeLineOfSight(Coord pos1, Coord pos2) {        
        
        Coord visitor = new Coord();

        visitor.Set(pos1.GetX(), pos1.GetY());
        
        while (!visitor.Equals(pos2)) {
            if (visitor.GetX() < pos2.GetX()) {
                visitor.AddX(1);
            } else if (visitor.GetX() > pos2.GetX()) {
                visitor.AddX(-1);
            } else if (visitor.GetY() < pos2.GetY()) {
                visitor.AddY(1);
            } else if (visitor.GetY() > pos2.GetY()) {
                visitor.AddY(-1);
            }
            // Breaking here keeps the target's own occupant from blocking the sight line.
            if (visitor.Equals(pos2)) break;
            
            if (mReg.charList.Get(visitor.GetX(), visitor.GetY()) != null || !mReg.tileGrid.IsWalkable(visitor.GetX(), visitor.GetY())) {
                return false;
            }
        }
        return true;
    }

}
