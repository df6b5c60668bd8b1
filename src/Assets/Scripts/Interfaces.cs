/*
 * Shared contracts for the game. Effect lets visuals be polled for completion and discarded, and
 * the delegates carry GUI selection results. IEngineCharacter covers combat, movement and
 * experience; Attack, CanAttack and GetExpForAction are the calls the special moves above make
 * through mReg.ce. IIAP covers purchase state, and IMyCloud covers cloud file storage, sync and
 * backup.
 */
using System;

public interface Effect
{
	 bool IsBusy();
     void Discard();
}

/// <summary>
/// Receives the index of the item the user picked; the second delegate adds a mode value alongside
/// the result.
/// </summary>
public delegate void GUICallbackDelegate(int selectedItem);
public delegate void GUICallbackDelegate2(int result, int mode);


public interface IEngineCharacter
{
    void DoHPChangeAndRemovalOnDeath(Char chr, int hpDelta);
    int GetExpForAction(Char actor);
    int GetExpForCounter(Char actor);
    int GetExpForKillingBlow(Char actor);
    /// <summary>
    /// baseDamage is the raw value callers compute from stats, such as Pow times 2.4 or Atk times
    /// 1.25. Among the moves above, only Unholy Smite passes flagCounterPossible as true, and all
    /// of them pass true for critical and SPM.
    /// </summary>
    void Attack(Char chrAttacker, Char chrDefender, int baseDamage, int attackType, int effectId, bool flagPlaySound, bool flagCounterPossible, bool flagCriticalPossible, bool flagSPMAttack);
    void AttackWithPrecalculatedDmg(Char chrAttacker, Char chrDefender, int effectiveDmg, bool flagCriticalHit, int effectId, bool flagPlaySound, bool flagCounterPossible, bool flagSPMAttack);
	/// <summary>
	/// Takes the same inputs as Attack minus the effect and sound flags, and returns a Damage for
	/// use with AttackWithPrecalculatedDmg.
	/// </summary>
	Damage CalculateEffectiveDamage(Char chrAttacker, Char chrDefender, int baseDamage, int attackType, bool flagCriticalPossible);
    bool CanAttack(Char chrAttacker, Char chrDefender);
    /// <summary>
    /// Whirlwind calls this overload with each neighbour coordinate before attacking it.
    /// </summary>
    bool CanAttack(Char chr, Coord toXY);
    bool CanAttack(Char chr, Coord fromXY, Coord toXY);
	bool CanAttackCursor(Char chr);
    bool IsWalkable(int x, int y, int ignoreFaction);
	bool IsWalkable(int x, int y);
    CoordList GetWalkableActionPositions(Coord startPos, int rangeType);
    bool CanMoveTo(Char chr, Coord toXY);
    bool CanMoveToCursor(Char chr);
    CoordList GetPassablePositions(Char actor, int walkingRange, bool flagIncludeOccupiedByBuddyPositions);
    CoordList GetCanMoveToPositionsIgnoreNewCharPos(Char chrIgnored, Coord startPos, int walkingRange);
    CoordList DetermineWalkingPath(Char chr, Coord toXY, bool flagSimulateWalkableDestination);
	Char GetActionChar();
	Coord GetActionCharOrigCoord();	
    Char GetCharacter(int x, int y);
    Char GetCharacterCursored();
	void SetActionChar(Char chr);
	void SetPosition(Char chr,int x, int y);

	int GetNoOfAdjacentOpponents0IfBuddies(Char chr, Coord pos, int aoeType);
	Char GetAdjacentCharacter(Coord pos, int aoeType);
	bool IsFreeLineOfSight(Coord pos1, Coord pos2);
	
	int GetLvlDiffAdaptedDamage(Char chrAttacker, Char chrDefender, int baseDamage);
}

public interface IIAP
{

    bool IsFullVersion();
    void RestoreTransactions();
    void BuyFullVersion();

}

public interface IMyCloud
{

   byte[] LoadFromCloudFile(string filename);
   void SaveToCloudFile(string filename, byte[] byteArray);
   void Link();
   bool IsLinked();
   void DownloadFile(string filename);
   long UploadFile(string filename);
   void SynchronizePull(bool silentMode);
   string GetCloudName();
   void DelteFile(string filename);
   bool ExistsFile(string filename);
   void Backup();
   void Restore();
   bool IsBackupError();
}
