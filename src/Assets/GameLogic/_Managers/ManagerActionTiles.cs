/*
 * Keeps three shared tile lists in the registry (movement range, attack or skill range, and
 * affected area) in step with the grid sprites that draw them. Each Set method first calls the
 * matching Remove method, which clears the list and deactivates the old sprite, then refills the
 * list and creates a new sprite through the factory. The Is and Get methods only read those lists,
 * so their answers reflect the last Set or Remove call. In hurry-up mode the lists are still
 * filled but walk-range sprites are skipped and range sprites are hidden, so range checks keep
 * working without visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character action tile manager
/// </summary>
public class ManagerActionTiles {
	/// <summary>
	/// Sprite handles stay null until the first Set call; the Remove methods null-check them and
	/// deactivate the last created sprite.
	/// </summary>
	private SystemRegistry mReg;
	private IEngineCharacter ce;
	private GridSprite gsWalkRange;
	private GridSprite gsSelectedCursor;
	private GridSprite gsAtkSpmRange;
	private GridSprite gsAffectedAtkSpmRange;

	public ManagerActionTiles(SystemRegistry reg) {
		mReg = reg;
		ce = mReg.ce;
		gsWalkRange = null;
		gsAtkSpmRange = null;
		gsAffectedAtkSpmRange = null;
	}

	/// <summary>
	/// Frame order for the affected-area sprite: frames 0, 1, 2, then back to 1 before the sequence
	/// repeats.
	/// </summary>
	private static int[] AFFECTED_RANGE_FRAME_SEQUENCE = new int[] { 0, 1, 2, 1 };
	private static int[] FRAME_SEQUENCE_0 = new int[] { 0 };
	private static int[] FRAME_SEQUENCE_1 = new int[] { 1 }; // !not a typo - actually used for greyed out mode

	/// <summary>
	/// Shows movement and selected tile sprites
	/// </summary>
	public void SetMovementRangeTiles(Char character, bool flagGreyedOut) {
		// Clearing first hides the previous walk and selection sprites before their references are
		// overwritten below.
		RemoveRangeTilesMov();
		mReg.rangeTilesMov = ce.GetPassablePositions(character, character.GetMovRange(), true);
		// In hurry-up mode no walk sprite is created, so gsWalkRange keeps pointing at the already
		// deactivated earlier sprite.
		if(!mReg.game.IsHurryUp()) {
			gsWalkRange = mReg.factory.CreateWalkRangeTiles(mReg, mReg.rangeTilesMov);
			gsWalkRange.SetXY(0, 0);
			if(flagGreyedOut) {
				gsWalkRange.SetFrameSequence(FRAME_SEQUENCE_1);
			}
			else {
				gsWalkRange.SetFrameSequence(FRAME_SEQUENCE_0);
			}
		}
		gsSelectedCursor = mReg.factory.CreateSelectedTile(mReg);
		gsSelectedCursor.SetXY(character.GetXY());
		if(flagGreyedOut) {
			gsSelectedCursor.SetFrameSequence(FRAME_SEQUENCE_1);
		}
		else {
			gsSelectedCursor.SetFrameSequence(FRAME_SEQUENCE_0);
		}
		// Added position under character so that characters moving onto the tile provides a visual field preview in the move tiles phase
		mReg.rangeTilesMov.Add(new Coord(character.GetX(), character.GetY()));
	}

	/// <summary>
	/// Unlike SetMovementRangeTiles, positions are computed from startPos, there is no greyed-out
	/// variant, and the start tile is not appended to the list.
	/// </summary>
	public void UpdateMovementRangeTiles(Char character, Coord startPos) {
		RemoveRangeTilesMov();
		mReg.rangeTilesMov = ce.GetCanMoveToPositionsIgnoreNewCharPos(character, startPos, character.GetMovRange());
		if(!mReg.game.IsHurryUp()) {
			gsWalkRange = mReg.factory.CreateWalkRangeTiles(mReg, mReg.rangeTilesMov);
			gsWalkRange.SetXY(0, 0);
			gsWalkRange.SetFrameSequence(FRAME_SEQUENCE_0);
		}
		gsSelectedCursor = mReg.factory.CreateSelectedTile(mReg);
		gsSelectedCursor.SetXY(startPos);
		gsSelectedCursor.SetFrameSequence(FRAME_SEQUENCE_0);
	}

	/// <summary>
	/// Shows attack tile sprites
	/// </summary>
	public void SetAttackRangeTiles(Coord centrePos, int rangeType) {
		SetAtkSPMRangeTiles(centrePos, rangeType, true);
	}

	/// <summary>
	/// Relies on rangeTilesMov from a prior SetMovementRangeTiles call. Example: centre (5,5),
	/// moveRange 2, attackRange 1 gives maxDist 3; every tile in the 7x7 square from (2,2) to (8,8)
	/// within distance 3 is kept only if its closest movement tile lies exactly 1 away, and it is
	/// stored relative to the centre.
	/// </summary>
	public void SetAttackRangeTilesGreyedOut(Coord centrePos, int moveRange, int attackRange) {
		RemoveRangeTilesSPMAttack();
		int x1 = centrePos.GetX();
		int y1 = centrePos.GetY();
		int maxDist = moveRange + attackRange;
		// generate outer ring - the upper limit of moveRange + attackRange
		for(int x2 = (x1 - maxDist); x2 <= (x1 + maxDist); x2++) {
			for(int y2 = (y1 - maxDist); y2 <= (y1 + maxDist); y2++) {
				if(centrePos.GetDistance(x2, y2) <= maxDist) {
					Coord c = mReg.rangeTilesMov.GetClosestCoord(x2, y2);
					if(c != null && c.GetDistance(x2, y2) == attackRange) {
						// Turn world into relative coords
						Coord newc = new Coord(x2 - x1, y2 - y1);
						mReg.rangeTilesSPMAttack.Add(newc);
					}
				}
			}
		}
		// For range 0 or 1 the ring can contain interior tiles; any tile that has another ring
		// tile in its column above and below and in its row left and right is removed, leaving the
		// outline.
		if(attackRange <= 1) {
			// generate inner area - trim away inlying squares for 1 range attacks
			CoordList removeCoords = new CoordList();
			int size = mReg.rangeTilesSPMAttack.GetSize();
			for(int i = 0; i < size; i++) {
				Coord tempc = mReg.rangeTilesSPMAttack.Get(i);
				int x = tempc.GetX();
				int y = tempc.GetY();
				bool left = false, right = false, up = false, down = false;
				for(int j = 0; j < size; j++) {
					// short circuit when found
					if(up && down && left && right) {
						break;
					}
					Coord tempc2 = mReg.rangeTilesSPMAttack.Get(j);
					if(tempc2.GetX() == x && tempc2.GetY() < y) {
						up = true;
					}
					else if(tempc2.GetX() == x && tempc2.GetY() > y) {
						down = true;
					}
					else if(tempc2.GetX() > x && tempc2.GetY() == y) {
						right = true;
					}
					else if(tempc2.GetX() < x && tempc2.GetY() == y) {
						left = true;
					}
				}
				if(up && down && left && right) {
					removeCoords.Add(tempc);
				}
			}
			// Removal happens after the scan so the list being checked stays unchanged during the
			// nested loops.
			size = removeCoords.GetSize();
			for(int i = 0; i < size; i++) {
				mReg.rangeTilesSPMAttack.Remove(removeCoords.Get(i));
			}
		}
		// The sprite is created even in hurry-up mode but hidden, so the tile list and sprite
		// reference stay in sync.
		gsAtkSpmRange = mReg.factory.CreateAttackOuterRing(mReg, mReg.rangeTilesSPMAttack);
		gsAtkSpmRange.SetXY(centrePos);
		if(mReg.game.IsHurryUp()) {
			gsAtkSpmRange.SetInvisible(true);
		}
		else {
			gsAtkSpmRange.SetInvisible(false);
		}
	}

	/// <summary>
	/// Shows support tile sprites
	/// </summary>
	public void SetSupportRangeTiles(Coord centrePos, int rangeType) {
		SetAtkSPMRangeTiles(centrePos, rangeType, false);
	}

	/// <summary>
	/// Centres range tiles on center pos
	/// </summary>
	private void SetAtkSPMRangeTiles(Coord centrePos, int rangeType, bool flagAttack) {
		// Tiles come from the range pattern offset by centrePos; the attack path never reads the
		// action character's skill because flagAttack is checked first.
		RemoveRangeTilesSPMAttack();
		CoordList tileCoords = GetCoordsAtkSPMRange(centrePos, rangeType);
		System.Collections.IEnumerator ic = tileCoords.GetEnumerator();
		while(ic.MoveNext()) {
			Coord c = (Coord)ic.Current;
			// support SPMs targeting empty tiles skip tiles that are not walkable (except the centre)
			if(!flagAttack && ce.GetActionChar().GetSPMUsed().GetTargetType() == SPM.TARGET_TYPE_UNOCCUPIED_FIELD && !ce.IsWalkable(c.GetX(), c.GetY()) && !c.Equals(centrePos)) {
				continue;
			}
			mReg.rangeTilesSPMAttack.Add(c);
		}
		gsAtkSpmRange = mReg.factory.CreateAttackOrSPMRangeTiles(mReg, rangeType, flagAttack);
		gsAtkSpmRange.SetFrameSequence(FRAME_SEQUENCE_0);
		gsAtkSpmRange.SetXY(centrePos);
		if(mReg.game.IsHurryUp()) {
			gsAtkSpmRange.SetInvisible(true);
		}
		else {
			gsAtkSpmRange.SetInvisible(false);
		}
	}

	/// <summary>
	/// Sets the affected aura effect tiles
	/// </summary>
	/// <param name='type'>
	/// SPM.TARGET_HOSTILE, SPM.TARGET_ALLY_OR_SELF or SPM.TARGET_EMPTY
	/// </param>
	public void SetAffectedAreaTiles(int type, Coord centrePos, int aoeType) {
		try {
			// The cleared list is then replaced by a new list for the given centre and AoE type.
			mReg.affectedAreaTiles.Clear();
			mReg.affectedAreaTiles = AoE.GetAreaEffectCoords(centrePos, aoeType);
			bool isAttackSpm = false;
			// Any type outside the three listed cases leaves isAttackSpm false.
			switch(type) {
				case SPM.TARGET_TYPE_FOE:
					isAttackSpm = true;
					break;
				case SPM.TARGET_TYPE_FRIEND:
				case SPM.TARGET_TYPE_UNOCCUPIED_FIELD:
					isAttackSpm = false;
					break;
			}
			gsAffectedAtkSpmRange = mReg.factory.CreateAffectedAttackOrSPMRangeTiles(mReg, aoeType, isAttackSpm);
			gsAffectedAtkSpmRange.SetFrameSequence(AFFECTED_RANGE_FRAME_SEQUENCE);
			// Parenting to the cursor transform makes the affected-area sprite move along with the
			// cursor.
			gsAffectedAtkSpmRange.transform.parent = mReg.cursor.transform;
			gsAffectedAtkSpmRange.SetXY(centrePos);
		} catch {}
	}

	/// <summary>
	/// Queries for confirmation of the pathway
	/// </summary>
	public bool IsRangeTileSPMAttack(Coord pos) {
		// Linear scan using Coord.Equals; an empty list yields false.
		System.Collections.IEnumerator ic = mReg.rangeTilesSPMAttack.GetEnumerator();
		while(ic.MoveNext()) {
			Coord c = (Coord)ic.Current;
			if(c.Equals(pos)) {
				return true;
			}
		}
		return false;
	}

	public bool IsRangeTileMov(Coord pos) {
		System.Collections.IEnumerator ic = mReg.rangeTilesMov.GetEnumerator();
		while(ic.MoveNext()) {
			Coord c = (Coord)ic.Current;
			if(c.Equals(pos)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes the range tiles SPM attack.
	/// </summary>
	public void RemoveRangeTilesSPMAttack() {
		// Also clears the affected area, so callers do not need a separate RemoveAffectedAreaTiles
		// call here.
		mReg.rangeTilesSPMAttack.Clear();
		if(gsAtkSpmRange != null) {
			gsAtkSpmRange.gameObject.SetActive(false);
		}
		mReg.affectedAreaTiles.Clear();
		if(gsAffectedAtkSpmRange != null) {
			gsAffectedAtkSpmRange.gameObject.SetActive(false);
		}
	}

	public void RemoveRangeTilesMov() {
		mReg.rangeTilesMov.Clear();
		if(gsWalkRange != null) {
			gsWalkRange.gameObject.SetActive(false);
		}
		if(gsSelectedCursor != null) {
			gsSelectedCursor.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Removes the *current* area ally tiles
	/// </summary>
	public void RemoveAffectedAreaTiles() {
		mReg.affectedAreaTiles.Clear();
		if(gsAffectedAtkSpmRange != null) {
			gsAffectedAtkSpmRange.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks if there is a character in the area effect tiles
	/// </summary>
	public bool IsCharInAffectedZone() {
		// Hidden characters are ignored; an empty affected area returns false.
		System.Collections.IEnumerator ie = mReg.affectedAreaTiles.GetEnumerator();
		while(ie.MoveNext()) {
			Coord c = (Coord)ie.Current;
			Char chr = mReg.charList.Get(c);
			if(chr != null && !chr.IsHidden()) {
				return true;
			}
		}
		return false;
	}

	public bool IsAtkSPMRangeTilesEmpty() {
		return mReg.rangeTilesSPMAttack.GetSize() == 0;
	}

	/// <summary>
	/// Each pattern row is an offset pair; e.g. centre (4,4) with row (1,0) adds (5,4). Tiles are
	/// not clipped to the map.
	/// </summary>
	public CoordList GetCoordsAtkSPMRange(Coord centrePos, int rangeType) {
		CoordList coordList = new CoordList();
		int[,] rangeVec = ActRng.GetRangePattern(rangeType);
		int vecDim = rangeVec.GetLength(0);
		for(int i = 0; i < vecDim; i++) {
			int x = centrePos.GetX() + rangeVec[i, 0];
			int y = centrePos.GetY() + rangeVec[i, 1];
			coordList.Add(new Coord(x, y));
		}
		return coordList;
	}

	/// <summary>
	/// Returns a new list holding the same Coord objects, so a later RemoveRangeTilesMov clearing
	/// the registry list leaves the returned path intact.
	/// </summary>
	public CoordList GetCoordsMovRange() {
		CoordList coordList = new CoordList();
		System.Collections.IEnumerator ie = mReg.rangeTilesMov.GetEnumerator();
		while(ie.MoveNext()) {
			Coord c = (Coord)ie.Current;
			coordList.Add(c);
		}
		return coordList;
	}
}
