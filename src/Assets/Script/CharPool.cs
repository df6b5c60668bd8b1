using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the inactive characters of one faction. Characters move between this pool and the
/// registry's charList through Activate, ForceActivate, Deactivate and
/// TransferCharListToPoolAndRest.
/// </summary>
public class CharPool {
	public const int ACT_OK = 0;
	public const int ACT_MAX_ACTIVE_FACTION_LIMIT_REACHED = 1;
	public const int ACT_WOUNDED = 2;
	public const int ACT_CHAR_NULL = 3;
	public const int ACT_FINISHED_TURN = 4;
	public const int NUMBER_OF_SORT_ALGORITHMS = 5;
	private const int HEAL_RATE_PER_TURN = 19;
	private SystemRegistry mReg;
	protected CharVector vector;
	private int faction = 0;
	public int maxActiveFactionMembers;
	private int spawnProbability;
	
	public CharPool (SystemRegistry reg, int faction) {
		mReg = reg;
		vector = new CharVector ();
		this.faction = faction;
		// On a fresh vector Clear only sets the spawn probability to its maximum of 100.
		this.Clear ();
	}
	
	public CharVector GetChars () {
		return this.vector;
	}

	public int GetMaxActiveFactionMembers() {
		return maxActiveFactionMembers;
	}

	public void SetMaxActiveFactionMembers(int amount) {
		maxActiveFactionMembers = Mathf.Max(amount, 0);
	}

	public int GetSize() {
		return vector.Count;
	}

	public int GetMaxSize() {
		return 45;
	}

	public Char GetCharByName(string firstName) {
		Char ret = null;
		int cnt = vector.Count;
		for (int i = 0; i < cnt; ++i) {
			Char ch = (Char)vector [i];
			// First names act as the pool key. The first match wins, and null means no match. Add
			// relies on this to skip duplicates.
			if (ch.GetFirstName().Equals(firstName)) {
				ret = ch;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Get the char at the specified index
	/// </summary>
	/// <returns>
	/// The char at the specified index.
	/// </returns>
	/// <param name='index'>
	/// The requested index
	/// </param>
	public Char GetChar (int index) {
		// An index at or past the end yields null instead of throwing.
		if (index >= vector.Count) {
			return null;
		}
		
		return (Char)this.vector [index];
	}

	public IEnumerator GetEnumerator() {
		return vector.GetEnumerator();
	}
	
	/// <summary>
	/// Clear the pool (remove all its members)
	/// </summary>
	public void Clear () {
		int cnt = vector.Count;
		for (int i = 0; i < cnt; ++i) {
			Char ch = (Char)vector [i];
			// A Discard that throws is only logged, so the remaining characters are still
			// discarded and the vector is always emptied.
			try {
				if (ch != null) {
					ch.Discard();
				}
			} catch (Exception) {
				if (GameConfiguration.IS_LOG_ON) {
					Debug.Log("Exception CharPool.Clear");
				}
			}
		}
		vector.Clear ();
		// Clearing also resets the spawn probability to 100.
		this.InitSpawnProbability ();
	}
	
	/// <summary>
	/// Add the character chr to the pool
	/// </summary>
	/// <param name='chr'>
	/// The character to be added into the pool
	/// </param>
	public void Add (Char chr) {
		if (chr == null) {
			return;
		}
		// The pool flag and the inactive state are set even when a character with the same first
		// name is already pooled and this one is not added.
		chr.SetPoolCharacter (true);
		if (this.GetCharByName (chr.GetFirstName ()) == null) {
			vector.Add (chr);
		}
		chr.SetActive (false);
		
	}
	
	/// <summary>
	/// Removes the pool character from the charpool PLUS flagging him as a non pool char
	/// </summary>
	/// <param name='chr'>
	/// The character to be removed from the pool and flag as non pool
	/// </param>
	public void RemovePermanent (Char chr) {
		// Clearing the flag keeps TransferCharListToPoolAndRest from pulling this character back
		// in.
		chr.SetPoolCharacter (false);
		vector.Remove (chr);

	}
	
	/// <summary>
	/// Transfers the active character list to the pool ... and rests every member of the pool
	/// </summary>
	public void TransferCharListToPoolAndRest () {
		CharVector activeFactionVector = mReg.charList.GetFactionVector (this.faction, CharList.SELECTOR_ALL_MEMBERS);
		IEnumerator it = activeFactionVector.GetEnumerator ();
		while (it.MoveNext()) {
			Char ch = (Char)it.Current;
			// Only characters flagged as pool characters return to the pool. Others stay in
			// charList.
			if (ch.IsPoolCharacter ()) {
				try {
					this.Add (ch);
					mReg.charList.Remove (ch);
					ch.SetActive(false);
				} catch (Exception) {
					if (GameConfiguration.IS_LOG_ON) {
						Debug.Log("Exception CharPool.TransferCharListToPoolAndRest");
					}
				}
			}
		}
		
		// Rest is applied to every pool member, including those that were already pooled.
		it = vector.GetEnumerator ();
		while (it.MoveNext()) {
			Char ch = (Char)it.Current;
			ch.Rest ();
		}
	}
	
	/// <summary>
	/// Determines whether this instance is any char activailable.
	/// </summary>
	/// <returns><c>true</c> if this instance is any char activailable; otherwise, <c>false</c>.</returns>
	public bool IsAnyCharActivailable () {
		int barracksType = 0;
		switch (faction) {
		case Faction.ALLY:
			barracksType = Obj.OBJ_TYPE_ALLY_BARRACKS;
			break;
		case Faction.ENEMY:
			barracksType = Obj.OBJ_TYPE_ENEMY_BARRACKS;
			break;
		case Faction.NEUTRAL:
			return false;
		}
		
		// False when the faction has no barracks, or when its active member count in charList has
		// reached the limit.
		if (mReg.objList.GetCoords (barracksType).IsEmpty () || mReg.charList.GetNoOfFactionMembers (faction) >= maxActiveFactionMembers) {
			return false;
		}
		
		// allActive stays true only when every barracks coordinate is occupied by a character,
		// leaving no free spawn tile.
		bool allActive = true;
		IEnumerator it = mReg.objList.GetCoords (barracksType).GetEnumerator ();
		while (it.MoveNext()) {
			Coord p = (Coord)it.Current;
			if (mReg.charList.Get (p) == null) {
				allActive = false;
				break;
			}
		}
		if (allActive) {
			return false;
		}
		
		// the player is ALLOWED to have less active characters than possible ... plus a hero need not to spawn
		if (faction == Faction.ENEMY) {
			return true;
		}
		
		// Allies also need at least one pooled character with no knocked-out turns left.
		it = vector.GetEnumerator ();
		while (it.MoveNext()) {
			Char ch = (Char)it.Current;
			if (ch.GetTurnsStillKnockedOut () == 0) {
				return true;
			}
		}
		return false;
	}
	
	public int GetNoOfReadyForBattleChars () {
		int cnt = 0;
		for (int i=0, size=vector.Count; i < size; ++i) {
			Char ch = (Char)vector [i];
			if (ch.GetTurnsStillKnockedOut () == 0) {
				++cnt;
			}
		}
		return cnt;
	}
	
	/// <summary>
	/// Activate the specified char and add him to the general character list
	/// </summary>
	/// <param name='chr'>
	/// the character to be activated.
	/// </param>
	/// <param name='spawnPoint'>
	/// Spawn point where the character should be activated.
	/// </param>
	public int Activate (Char chr, TileGrid tileGrid, Coord spawnPoint) {
		
		// Order matters: checks first, then placement on the grid, registration in charList, and
		// removal from the pool. Any non-OK code leaves everything unchanged.
		int code = CanBeActivated (chr); 
		if (code != ACT_OK) {
			return code;
		}
		
		chr.Activate (tileGrid, spawnPoint);
		mReg.charList.Add (chr);
		
		chr.SetActive(true);
		vector.Remove (chr);
		return CharPool.ACT_OK;
	}
	
	public int CanBeActivated (Char chr) {
		if (chr == null) {
			return CharPool.ACT_CHAR_NULL;
		}
		// The limit counts active members in charList, not pool members.
		if (mReg.charList.GetNoOfFactionMembers (faction) >= maxActiveFactionMembers) {
			return CharPool.ACT_MAX_ACTIVE_FACTION_LIMIT_REACHED;
		}
		if (chr.GetTurnsStillKnockedOut () > 0) {
			return CharPool.ACT_WOUNDED;
		}
		if (chr.HasFinishedTurn()) {
			return CharPool.ACT_FINISHED_TURN;
		}
		return CharPool.ACT_OK;
	}
	
	/// <summary>
	/// Skips CanBeActivated entirely: the faction limit, wounds and finished turns are ignored. HP
	/// is raised to at least 1 and the finished-turn flag cleared, so the character can act at
	/// once.
	/// </summary>
	public void ForceActivate (Char chr, Coord spawnPoint) {
		if (chr != null) {
			chr.Activate(mReg.tileGrid, spawnPoint);
			mReg.charList.Add(chr);
			chr.SetActive(true);
			if (chr.GetHP() <= 0) {
				chr.SetHP(1);
			}
			chr.SetFinishedTurn(false);
			vector.Remove (chr);
		}
	}

	/// <summary>
	/// ACT_OK and any unknown code both give "OK".
	/// </summary>
	public string GetErrorText(int code) {
		switch (code) {
		case ACT_CHAR_NULL:
			return "Char is NULL";
		case ACT_WOUNDED:
			return "Character is wounded yet";
		case ACT_MAX_ACTIVE_FACTION_LIMIT_REACHED:
			return "Max active limit reached";
		case ACT_FINISHED_TURN:
			return "Char has just finished his turn.";
		default:
			return "OK";
		}
	}
	
	/// <summary>
	/// Activate the specified char and add him to the general character list
	/// </summary>
	/// <param name='chr'>
	/// the character to be activated
	/// </param>
	/// <param name='spawnPoint'>
	/// Spawn point where the character should be activated.
	/// </param>
	public int Activate (Char chr, Coord spawnPoint) {
		return Activate(chr, mReg.tileGrid, spawnPoint);
	}
	
	/// <summary>
	/// Deactivates the char put him back into the pool and removes him from the general character list
	/// </summary>
	/// <param name='chr'>
	/// the character to be Deactivated
	/// </param>
	public void Deactivate (Char chr) {
		if (chr == null) {
			return;
		}
		mReg.charList.Remove (chr);
		chr.SetActive(false);
		// Going through Add drops the character if one with the same first name is already pooled.
		// Buffs are removed either way.
		this.Add (chr);
		mReg.buffList.RemoveBuffs(chr);
	}
	
	/// <summary>
	/// Activate the character with the specified first name and add him to the general character list
	/// </summary>
	/// <param name='firstName'>
	/// The first name of the character to be activated.
	/// </param>
	/// <param name='spawnPoint'>
	/// Spawn point where the character should be activated.
	/// </param>
	public int Activate (string firstName, TileGrid tileGrid, Coord spawnPoint) {
		return Activate (GetCharByName(firstName), tileGrid, spawnPoint);
	}
	
	/// <summary>
	/// Regenerate all pool characters.
	/// </summary>
	public void Regenerate () {
		// Each call counts knock-out down by one and restores 19% of max SP and 21% of max HP,
		// capped at the maximum. Integer division applies: HPMax 50 at HP 10 gives 10 + 10 = 20. A
		// max HP of 4 or less gains 0.
		IEnumerator charIt = vector.GetEnumerator ();
		while (charIt.MoveNext()) {
			Char chr = (Char)charIt.Current;
			
			// reduce turns still knocked out
			if (chr.GetTurnsStillKnockedOut () > 0) {
				chr.SetTurnsStillKnockedOut (chr.GetTurnsStillKnockedOut () - 1);
			}
			
			// regenerate SP
			if (chr.GetSP () < chr.GetSPMax ()) {
				chr.SetSP (Mathf.Min (chr.GetSPMax (), chr.GetSP () + chr.GetSPMax () * HEAL_RATE_PER_TURN / 100));
			}
			
			// regenerate HP
			if (chr.GetHP () < chr.GetHPMax ()) {
				chr.SetHP (Mathf.Min (chr.GetHPMax (), 
				                      chr.GetHP () + chr.GetHPMax () * 21 / 100));
			}
			
			// Pooled characters become able to act again on the next turn.
			chr.SetFinishedTurn(false);
		}
	}
	
	/// <summary>
	/// Gets the max lvl char.
	/// </summary>
	/// <returns>the current character with the maximum lvl
	/// </returns>
	/// <param name='weaponCatalogId'>
	/// Weapon catalog identifier.
	/// </param>
	/// <param name='armorCatalogId'>
	/// Armor catalog identifier.
	/// </param>
	public Char GetMaxLvlChr (int weaponCatalogId, int armorCatalogId) {
		// A catalog id of 0 matches any weapon or armor. The strict comparison keeps the first of
		// equal-level characters. Level 0 characters are never returned, and the result is null if
		// nothing matches.
		int max = 0;
		Char maxChar = null;
		int cnt = vector.Count;
		for (int i = 0; i < cnt; ++i) {
			Char chr = (Char)vector [i];
			if (chr.GetLvl () > max) {
				
				if ((chr.GetWpnCatalogId () == weaponCatalogId) || (weaponCatalogId == 0)) {
					// check also armor usage
					if ((chr.GetArmorCatalogId () == armorCatalogId) || (armorCatalogId == 0)) {
						max = chr.GetLvl ();
						maxChar = chr;
					}
				}
			}
		}
		return maxChar;
	}
	
	/// <summary>
	/// Gets the max lvl of all pool characters
	/// </summary>
	/// <returns>
	/// The max lvl.
	/// </returns>
	public int GetMaxLvl () {
		int maxLvl = 0;
		IEnumerator it = vector.GetEnumerator ();
		while (it.MoveNext()) {
			Char chr = (Char)it.Current;
			if (chr.GetLvl () > maxLvl) {
				maxLvl = chr.GetLvl ();
			}
		}
		return maxLvl;
	}
	
	/// <summary>
	/// Gets the average lvl.
	/// </summary>
	/// <returns>
	/// The average lvl.
	/// </returns>
	public int GetAverageLvl () {
		int accLvl = 0;
		int size = vector.Count;
		for (int i=0; i < size; ++i) {
			Char chr = (Char)vector [i];
			accLvl += chr.GetLvl ();
		}
		// An empty pool falls back to the first active character's level, or 10 if none are
		// active.
		if (size == 0) {
			if (mReg.charList.GetSize () != 0) {
				return mReg.charList.getFirst().GetLvl();
			} else {
				return 10;
			}
		}
		// Mathf.Round rounds halves to even: levels 2 and 3 give 2, levels 3 and 4 give 4.
		return (int)Mathf.Round ((float)accLvl / size);
	}
	
	/// <summary>
	/// Applies the curren sort algorithm.
	/// </summary>
	public void ApplyCurrenSortAlgorithm () {
		// Values 1 to 5 match NUMBER_OF_SORT_ALGORITHMS. Any other value leaves the order
		// unchanged.
		switch (GameOptions.currentSortAlgorithm) {
		case 1:
			vector.SortClassName ();
			break;
		case 2:
			vector.SortLvlDesc ();
			break;
		case 3:
			vector.SortHPMaxDesc ();
			break;
		case 4:
			vector.SortDamageDesc ();
			break;
		case 5:
			vector.SortMovDesc ();
			break;
		}
		
	}

	public void InitSpawnProbability() {
		this.spawnProbability = GetMaxSpawnProbability ();
	}
	
	private int GetMaxSpawnProbability() {
		return 100;
	}
	
	public int GetSpawnProbability () {
		return spawnProbability;
	}
	
	public void SetSpawnProbability (int newProbability) {
		spawnProbability = newProbability;
	}
	
	public void AdjustSpawnRateAfterEndOfTurn () {
		// The increase is a base plus the gap to 100 divided by a per-difficulty divisor,
		// truncated, then capped at 100. For example, difficulty 0 at 60 gives 4 + 40/25 = 5.6,
		// truncated to 5, so 65. An unknown difficulty adds 0.
		float newRate = 0;;
		switch (GameOptions.difficulty) {
		case -2:
			newRate = 3 + (100f - spawnProbability) / 33.333332f;
			break;
		case -1:
			newRate = 4 + (100f - spawnProbability) / 25.0f;
			break;
		case 0:
			newRate = 4 + (100f - spawnProbability) / 25.0f;
			break;
		case 1:
			newRate = 5 + (100f - spawnProbability) / 20.0f;
			break;
		case 2:
			newRate = 6 + (100f - spawnProbability) / 16.666666f;
			break;
		}
		spawnProbability += (int)newRate;
		spawnProbability = Mathf.Min (spawnProbability, GetMaxSpawnProbability ());
	}
		
	public void AdjustSpawnRateAfterEnemyDeath() {
		int degeneration = mReg.sm.GetSpawnProbabilityDegeneration ();
		
		switch (GameOptions.difficulty) {
		case -2:
			degeneration += 3;
			break;
		case -1:
			degeneration += 2;
			break;
		case 0:
			degeneration++;
			break;
		case 1:
			degeneration = degeneration;
			break;
		case 2:
			degeneration--;
			break;
		}
		
		// Degeneration is clamped so an enemy death never raises the probability.
		if (degeneration < 0) {
			degeneration = 0;
		}
		
		spawnProbability = Mathf.Max (0, spawnProbability - degeneration);
		// This floor comes last, so spawnProbabilityMin overrides the zero floor above.
		spawnProbability = Mathf.Max(GameOptions.spawnProbabilityMin, spawnProbability);
	}
}
