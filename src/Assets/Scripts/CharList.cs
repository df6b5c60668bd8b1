/*
 * Keeps every character on the battlefield in one list and answers lookups over it by position,
 * name, faction and war relation. Ally and enemy counts are cached and marked stale by Add, Remove
 * and Clear. ApplyStartOfTurnActivities runs the start-of-turn rules for one faction: buffs, ally
 * pool regeneration, and captures and resting on barracks and palisades. It then handles hiding,
 * aggro, SP and HP regeneration for that faction's characters. Other game state such as the
 * cursor, panels, object list, faction pools and command queue is reached through the shared
 * SystemRegistry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharList {
	/// <summary>
	/// Selectors for GetFactionVector: every faction member, or only those that have not finished
	/// their turn.
	/// </summary>
	public const int	SELECTOR_ALL_MEMBERS				= 0;
	public const int	SELECTOR_SKIP_FINISHED_TURN 		= 1;
	
	private SystemRegistry mReg;
	private FlexList charList;
	/// <summary>
	/// Enumerator over a separate sorted vector of allies, built by SetIteratorAlly; later changes
	/// to the list do not reach it.
	/// </summary>
	private IEnumerator enumerAlly = null;

	private int noOfAllies;
	private int noOfEnemies;
	/// <summary>
	/// Set whenever the list changes, so GetNoOfAllies and GetNoOfEnemies recount on their next
	/// call.
	/// </summary>
	private bool flagAllyRecalcRequired = true;
	private bool flagEnemyRecalcRequired = true;
	
	public CharList(SystemRegistry reg) {
		this.mReg = reg;
		this.charList = new FlexList();
	}
	
	/// <summary>
	/// Null is ignored; otherwise both count caches are marked stale.
	/// </summary>
	public void Add(Char chr) {
		if (chr == null) {
			return;
		}
		charList.Add(chr);
		flagAllyRecalcRequired = true;
		flagEnemyRecalcRequired = true;

		// update char panel if left-clicked over this char, can happen in scroll/summon/soul harvest	
		Char cursorChar = mReg.charList.Get(mReg.cursor.GetXY());
		if (cursorChar == chr) {
			mReg.game.panelQuickInfo.UpdateChar(chr);
			mReg.game.panelQuickInfo.tabChar.SetActive(true);
			mReg.game.panelQuickInfo.tabNonChar.SetActive(false);
		}		
	}

	/// <summary>
	/// Linear search; returns the first character at the coordinates in list order, or null if none
	/// stands there.
	/// </summary>
	public Char Get(int x, int y) {
		for (int i=0, size2=charList.Count; i < size2; i++ ) {
			Char chr = (Char) charList[i];
			if (chr.GetXY().Equals(x, y)) {
				return chr;
			}
		}
		return null;
	}

	public Char Get(Coord coord) {
		return Get(coord.GetX(), coord.GetY());
	}
	
	/// <summary>
	/// Exact string match on the first name; returns the first match or null.
	/// </summary>
	public Char GetCharByName(string firstName) {
		for (int i=0, size2=charList.Count; i < size2; i++ ) {
			Char chr = (Char) charList[i];
			if (chr.GetFirstName().Equals(firstName)) {
				return chr;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Each character is discarded separately, so one failing Discard does not stop the rest; its
	/// exception is swallowed and logged only when IS_LOG_ON is set.
	/// </summary>
	public void Clear() {
		for (int i=0, size2=charList.Count; i < size2; i++ ) {
			Char chr = (Char) charList[i];
			try {
				if (chr != null) {
					chr.Discard();
				}
			} catch {
				if (GameConfiguration.IS_LOG_ON) {
					Debug.Log("Exception CharList.Clear");
				} 
			}
		}
		charList.Clear();
		// Rebuilds the ally iterator over the now empty list.
		SetIteratorAlly(null);
		flagAllyRecalcRequired = true;
		flagEnemyRecalcRequired = true;
	}
	
	public void Remove(Char chr) {
		charList.Remove(chr);
		flagAllyRecalcRequired = true;
		flagEnemyRecalcRequired = true;
	}
	
	public int GetSize() {
		return charList.Count;
	}

	public IEnumerator GetEnumerator() {
		return charList.GetEnumerator();
	}
	
	/// <summary>
	/// Rebuilds the ally enumerator from a fresh ally vector sorted by SortDistTo0Asc. When a
	/// character is given, the enumerator advances until it stands on that character, so the next
	/// MoveNext yields the following ally. If the character is not found among the allies, the
	/// enumerator is rebuilt to start from the beginning.
	/// </summary>
	public void SetIteratorAlly(Char chr) {
		CharVector allyVect = GetFactionVector(Faction.ALLY, CharList.SELECTOR_ALL_MEMBERS);
		allyVect.SortDistTo0Asc();
		enumerAlly = allyVect.GetEnumerator();
		
		if (chr == null) {
			return;
		}
		while (enumerAlly.MoveNext()) {
			Char chrAux = (Char) enumerAlly.Current;
			if (chr.Equals(chrAux)) {
				return;
			}
		}
		allyVect = GetFactionVector(Faction.ALLY, CharList.SELECTOR_ALL_MEMBERS);
		allyVect.SortDistTo0Asc();
		enumerAlly = allyVect.GetEnumerator();
	}
	
	/// <summary>
	/// True while at least one ally has not finished its turn.
	/// </summary>
	public bool ExistsActiveAlly() {
		IEnumerator enumer = charList.GetEnumerator();							
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			if (chr.IsAlly() && !chr.HasFinishedTurn()) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Order matters: barracks and palisades grant resting HP before the per-character loop, and
	/// RegenerateHP then skips class regeneration for characters on their own structure so they do
	/// not heal twice.
	/// </summary>
	public void ApplyStartOfTurnActivities(int faction) {
		mReg.buffList.ApplyStartOfTurnChanges(faction);
		if (faction == Faction.ALLY)  {
			mReg.allyPool.Regenerate();
		}
		
		CheckOccupiedBarracks(faction);
		CheckOccupiedPalisades(faction);
		
		IEnumerator enumer = charList.GetEnumerator();							
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;	
			// Pending HP loss is reset for every character, not only for the active faction.
			chr.pendingHPLoss = 0;

			if (chr.GetFaction() == faction) {
				// faction members lose hiding status and regain start turn - part of their SP
				chr.SetHidden(false);
				// Aggro decays to 80 percent with integer division, e.g. 7 becomes 5 and 1 becomes
				// 0.
				chr.SetAgg(chr.GetAgg() * 80 / 100);
				// SP gain is 9 percent of max SP plus 9 percent of power, at least 1, then capped
				// by the missing SP. Example: spMax 50 and pow 30 give 4 + 2 = 6; with SP at 48
				// only 2 are added, and at full SP nothing.
				int spGain = Mathf.Max(1, chr.GetSPMax() * 9 / 100 + chr.GetPow() * 9 / 100);
				spGain = Mathf.Min(spGain, chr.GetSPMax() - chr.GetSP());
				chr.SetSP(chr.GetSP() + spGain);
				// and regenerate
				if (chr.GetHPRegen() != 0) {
					// Class-related regeneration, which RegenerateHP skips for a character
					// standing on its own faction's barracks or palisade.
					RegenerateHP(chr, chr.GetHPRegen(), true);
				}
			}
		}
	}
	
	/// <summary>
	/// For each barracks object with a character on it: an active-faction character on the opposing
	/// faction's barracks captures it. A capture moves one active member slot from the loser's pool
	/// to the winner's, switches the object's faction and raises EVT_POOL_CONQUERED. A character on
	/// its own faction's barracks during its faction's turn rests for 20 percent of max HP.
	/// Characters of other factions, such as neutrals, trigger nothing.
	/// </summary>
	private void CheckOccupiedBarracks(int faction) {
		IEnumerator enumer = mReg.objList.GetEnumerator();							
		while (enumer.MoveNext()) {
			Obj obj = (Obj) enumer.Current;
			if (obj.GetType() != Obj.OBJ_TYPE_ALLY_BARRACKS && obj.GetType() != Obj.OBJ_TYPE_ENEMY_BARRACKS) {
				continue;
			}
			Char chr = Get(obj.GetXY());			
			if (chr != null) {
				switch (chr.GetFaction()) {
					case Faction.ALLY:
						if (obj.GetType() == Obj.OBJ_TYPE_ENEMY_BARRACKS && faction == Faction.ALLY) {
							// enemy barracks capture bonus
							mReg.allyPool.SetMaxActiveFactionMembers(mReg.allyPool.GetMaxActiveFactionMembers() + 1);
							mReg.enemyPool.SetMaxActiveFactionMembers(mReg.enemyPool.GetMaxActiveFactionMembers() - 1);
							mReg.objList.SwitchFaction(obj.GetX(), obj.GetY());
							mReg.cmdQueue.CheckEvent(new GameEvent(GameEvent.EVT_POOL_CONQUERED, Faction.ALLY, string.Empty, -1, GameEvent.IGNORE_COORD, null));
						}
						if (obj.GetType() == Obj.OBJ_TYPE_ALLY_BARRACKS && faction == Faction.ALLY) {
							// resting bonus due to barracks occupation - only allies can use their barracks
							RegenerateHP(chr, chr.GetHPMax() * 20 / 100, false);
						}
						break;
					case Faction.ENEMY:
						if (obj.GetType() == Obj.OBJ_TYPE_ALLY_BARRACKS && faction == Faction.ENEMY) {
							// ally barracks capture bonus
							mReg.allyPool.SetMaxActiveFactionMembers(mReg.allyPool.GetMaxActiveFactionMembers() - 1);
							mReg.enemyPool.SetMaxActiveFactionMembers(mReg.enemyPool.GetMaxActiveFactionMembers() + 1);
							mReg.objList.SwitchFaction(obj.GetX(), obj.GetY());
							mReg.cmdQueue.CheckEvent(new GameEvent(GameEvent.EVT_POOL_CONQUERED, Faction.ENEMY, string.Empty, -1, GameEvent.IGNORE_COORD, null));
						}
						
						if (obj.GetType() == Obj.OBJ_TYPE_ENEMY_BARRACKS && faction == Faction.ENEMY) {							
							// resting bonus due to barracks occupation - only enemies can use their barracks
							RegenerateHP(chr, chr.GetHPMax() * 20 / 100, false);
						}
						break;
				}
			}
		}
		
	}

	/// <summary>
	/// Same rules as CheckOccupiedBarracks applied to palisades, except that a capture raises no
	/// game event.
	/// </summary>
	private void CheckOccupiedPalisades(int faction) {
		IEnumerator enumer = mReg.objList.GetEnumerator();							
		while (enumer.MoveNext()) {
			Obj obj = (Obj) enumer.Current;
			if (obj.GetType() != Obj.OBJ_TYPE_ALLY_PALISADE && obj.GetType() != Obj.OBJ_TYPE_ENEMY_PALISADE) {
				continue;
			}
			Char chr = Get(obj.GetXY());			
			if (chr != null) {
				switch (chr.GetFaction()) {
					case Faction.ALLY:
						if (obj.GetType() == Obj.OBJ_TYPE_ENEMY_PALISADE && faction == Faction.ALLY) {
							// enemy palisade capture bonus
							mReg.allyPool.SetMaxActiveFactionMembers(mReg.allyPool.GetMaxActiveFactionMembers() + 1);
							mReg.enemyPool.SetMaxActiveFactionMembers(mReg.enemyPool.GetMaxActiveFactionMembers() - 1);
							mReg.objList.SwitchFaction(obj.GetX(), obj.GetY());
						}
						if (obj.GetType() == Obj.OBJ_TYPE_ALLY_PALISADE && faction == Faction.ALLY) {
							// resting bonus due to palisade occupation - only allies can use their palisades
							RegenerateHP(chr, chr.GetHPMax() * 20 / 100, false);
						}
						break;
					case Faction.ENEMY:
						if (obj.GetType() == Obj.OBJ_TYPE_ALLY_PALISADE && faction == Faction.ENEMY) {
							// ally palisade capture bonus
							mReg.allyPool.SetMaxActiveFactionMembers(mReg.allyPool.GetMaxActiveFactionMembers() - 1);
							mReg.enemyPool.SetMaxActiveFactionMembers(mReg.enemyPool.GetMaxActiveFactionMembers() + 1);
							mReg.objList.SwitchFaction(obj.GetX(), obj.GetY());
						}
						
						if (obj.GetType() == Obj.OBJ_TYPE_ENEMY_PALISADE && faction == Faction.ENEMY) { 							
							// resting bonus due to palisade occupation - only enemies can use their palisades
							RegenerateHP(chr, chr.GetHPMax() * 20 / 100, false);
						}
						break;
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// Heals by hpGain capped at the missing HP and queues an HP effect when something was gained.
	/// Structure resting (flag false) adds the character's HP regen on top. Class regeneration
	/// (flag true) is skipped on the own faction's barracks or palisade, since that resting already
	/// included the regen. Example: max 100, HP 70, resting 20 plus regen 5 heals 25 to reach 95;
	/// at HP 90 only 10 are added.
	/// </summary>
	private void RegenerateHP(Char chr, int hpGain, bool flagClassRelatedRegeneration) {
		// Only HP above max returns early; at exactly max the gain is capped to 0 and no effect is
		// queued.
		if (chr.GetHP() > chr.GetHPMax()) {
			return;
		}

		if (flagClassRelatedRegeneration) {
			Obj obj = mReg.objList.Get(chr.GetX(), chr.GetY());			
			if (obj != null) {
				if (obj.GetType() == Obj.OBJ_TYPE_ALLY_BARRACKS || obj.GetType() == Obj.OBJ_TYPE_ALLY_PALISADE) {
					if (chr.IsAlly()) {
						// resting bonus due to barracks occupation - only allies can use their barracks
						return; // prevent double recovery
					}
				}
				if (obj.GetType() == Obj.OBJ_TYPE_ENEMY_BARRACKS || obj.GetType() == Obj.OBJ_TYPE_ENEMY_PALISADE) {
					if (chr.IsEnemy()) {
						// resting bonus due to barracks occupation - only enemies can use their barracks
						return; // prevent double recovery
					}
				}
			}
		}
		
		if ( !flagClassRelatedRegeneration && chr.GetHPRegen() != 0) {
			hpGain += chr.GetHPRegen();
		}
		// A negative hpGain from a negative regen value passes through this cap unchanged, so HP
		// goes down and no effect is queued.
		hpGain = Mathf.Min(hpGain, chr.GetHPMax() - chr.GetHP());
		chr.SetHP(chr.GetHP() + hpGain);
			
		if (hpGain > 0) {
			mReg.cmdQueue.AddEffect(EffectFactory.BAS_ATTRIBUTE_CHANGE, true, chr.GetX(), chr.GetY(), "HP", hpGain, true, true);
		}
	}
	
	/// <summary>
	/// Sets or clears the finished-turn flag on every character of the given faction.
	/// </summary>
	public void SetFinishedTurnFlag(int faction, bool flag) {
		IEnumerator enumer = charList.GetEnumerator();							
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			if (chr.GetFaction() == faction) {
				chr.SetFinishedTurn(flag);
			}
		}
	}

	/// <summary>
	/// Returns the cached count, recounting only after Add, Remove or Clear marked it stale.
	/// </summary>
	public int GetNoOfAllies() {
		if (flagAllyRecalcRequired) {
			noOfAllies = GetNoOfFactionMembers(Faction.ALLY);
			flagAllyRecalcRequired = false;
		}
		return noOfAllies;
	}

	public int GetNoOfEnemies() {
		if (flagEnemyRecalcRequired) {
			noOfEnemies = GetNoOfFactionMembers(Faction.ENEMY);
			flagEnemyRecalcRequired = false;
		}
		return noOfEnemies;
	}
	
	/// <summary>
	/// Not cached: counts enemies, plus neutrals when allies and neutrals are at war.
	/// </summary>
	public int GetNoOfAllyOpponents() {
		if (Faction.IsWarBetween(Faction.ALLY, Faction.NEUTRAL)) {
			return GetNoOfFactionMembers(Faction.ENEMY) + GetNoOfFactionMembers(Faction.NEUTRAL);			
		}
		return GetNoOfFactionMembers(Faction.ENEMY);
	}

	public int GetNoOfNeutrals() {
		return GetNoOfFactionMembers(Faction.NEUTRAL);
	}
	
	public int GetNoOfFactionMembers(int faction) {
		int count = 0;
		for (int i=0, size2=charList.Count; i < size2; i++ ) {
			Char chr = (Char) charList[i];
			if (chr.GetFaction() == faction) {
				count++;
			}
		}				
		return count;
	}
	
	// in neutral battles: status may have changed, so recalc ally/enemy
	public void RefreshNeutralFlags() {
		for (int i=0, size2=charList.Count; i < size2; i++ ) {
			Char chr = (Char) charList[i];
			if (chr.GetFaction() == Faction.NEUTRAL) {
				// it works when adding/removing e.g. custody status								
				chr.SetFaction(Faction.NEUTRAL);
			}
		}		
	}
	
	/// <summary>
	/// Counts chest positions in the object list; no characters are involved.
	/// </summary>
	public int GetNoOfChests() {
		return mReg.objList.GetCoords(Obj.OBJ_TYPE_CHEST).GetSize();
	}
	
	//----- returns 1st char in list -----
	public Char getFirst() {
	
		//--- return 1st char in list ----------
		IEnumerator enumer = charList.GetEnumerator();					
		if (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			return chr;
		}
		
		return null;
	}	

	/// <summary>
	/// Re-applies each character's own coordinates, so whatever SetXY does with a position runs
	/// again.
	/// </summary>
	public void UpdatePosition() {
		IEnumerator enumer = charList.GetEnumerator();					
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			chr.SetXY(chr.GetX(), chr.GetY());
		}
	}

	public CharVector GetCharVector() {
		CharVector result = new CharVector();
		IEnumerator enumer = charList.GetEnumerator();					
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			result.Add(chr);
		}
		return result;
	}
	
	/// <summary>
	/// Builds a new vector in list order; with SELECTOR_SKIP_FINISHED_TURN, characters that have
	/// finished their turn are left out, and any other selector value includes them all.
	/// </summary>
	public CharVector GetFactionVector(int faction, byte selector) {
		CharVector result = new CharVector();
		IEnumerator enumer = charList.GetEnumerator();					
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			if (chr.GetFaction() == faction) {
				if (selector == SELECTOR_SKIP_FINISHED_TURN) {
					if (!chr.HasFinishedTurn()) {
						result.Add(chr);
					}
				} else {
					result.Add(chr);
				}
				
			}
		}
		return result;
	}
	
	/**
	* Returns a vector of members that are not at war with the given faction.
	*/
	public CharVector GetBuddyVector(int faction) {
		CharVector result = new CharVector();
		IEnumerator enumer = charList.GetEnumerator();					
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			// Hidden characters are included here, unlike in GetOpponentVector.
			if (!Faction.IsWarBetween(faction, chr.GetFaction())) {
				result.Add(chr);
			}
		}
		return result;
	}

	
	/// <summary>
	/// Hidden opponents are left out; GetOpponentVectorIncludingHidden keeps them.
	/// </summary>
	public CharVector GetOpponentVector(int faction) {
		CharVector result = new CharVector();
		IEnumerator enumer = charList.GetEnumerator();					
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			if (Faction.IsWarBetween(faction, chr.GetFaction()) && !chr.IsHidden()) {
				result.Add(chr);
			}	
		}
		return result;
	}
	
	public CharVector GetOpponentVectorIncludingHidden(int faction) {
		CharVector result = new CharVector();
		IEnumerator enumer = charList.GetEnumerator();					
		while (enumer.MoveNext()) {
			Char chr = (Char) enumer.Current;
			if (Faction.IsWarBetween(faction, chr.GetFaction())) {
				result.Add(chr);
			}	
		}
		return result;
	}

	/// <summary>
	/// True as soon as one character reports IsBusy; false for an empty list.
	/// </summary>
	public bool IsBusy() {
		for (int i=0, size2=charList.Count; i < size2; i++ ) {
			Char chr = (Char) charList[i];
			if (chr.IsBusy()) {
				return true;
			}
		}
		return false;
	}
} // end of class
