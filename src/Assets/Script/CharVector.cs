/*
 * Keeps a list of Char objects on top of FlexList and adds lookup by first name, typed access and
 * a set of sorts. Each Sort method hands FlexList.Sort a comparator that reports whether a ranks
 * at or before b. A comparator checks one main key and breaks ties with further keys. Discard
 * calls Discard on every element and keeps going when one of them throws.
 */
using UnityEngine;
using System;

public class CharVector: FlexList {
	public CharVector () : base() {
	}
	
	/// <summary>
	/// The origin (0, 0), shared by all instances, used as the reference point by LeqDistTo0Asc.
	/// </summary>
	private static Coord CoordNull = new Coord(0, 0);

	/// <summary>
	/// Linear scan using exact, case-sensitive string equality; stops at the first match.
	/// </summary>
	public bool ContainsCharName(string firstName) {
		int cnt = Count;
		for (int i = 0; i < cnt; ++i) {
			Char ch = (Char)this [i];
			if (ch.GetFirstName().Equals(firstName)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same scan as ContainsCharName but returns the first matching Char, or null when none
	/// matches; a later character with the same name is never returned.
	/// </summary>
	public Char GetCharByName(string firstName) {
		int cnt = Count;
		for (int i = 0; i < cnt; ++i) {
			Char ch = Get(i);
			if (ch.GetFirstName().Equals(firstName)) {
				return ch;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the character at the specified index
	/// </summary>
	/// <param name="index">
	/// index pointing to the requested character
	/// </param>
	/// <returns>
	/// The character at the specified index
	/// </returns>
	public Char Get (int index) {
		// The cast throws InvalidCastException if a non-Char object was stored at this index.
		return (Char)this [index];
	}
	
	/// <summary>
	/// Index the specified a.
	/// </summary>
	/// <param name='a'>
	/// A object to be searched for.
	/// </param>
	public int GetIndex (object a) {
		return this.IndexOf (a);
	}
	
	
	public void SortAggDesc () {
		this.Sort (new FlexList.DelegateLeq (LeqAggDesc));
	}
	
	public void SortHPMaxDesc () {
		this.Sort (new FlexList.DelegateLeq (LeqHPMaxDesc));
	}
	
	public void SortHPPerCentAsc () {
		this.Sort (new FlexList.DelegateLeq (LeqHPPerCentAsc));
	}
	
	public void SortDamageDesc () {
		this.Sort (new FlexList.DelegateLeq (LeqDamageDesc));
	}
	
	public void SortMovDesc () {
		this.Sort (new DelegateLeq (this.LeqMovDesc));
	}
	
	public void SortClassName () {
		this.Sort (new DelegateLeq (this.LeqClassId));
	}
	
	public void SortLvlDesc () {
		this.Sort (new DelegateLeq (this.LeqLevelDesc));
	}
	
	public void SortDistTo0Asc () {
		this.Sort (new DelegateLeq (this.LeqDistTo0Asc));
	}
	
	public void SortCoordinates () {
		this.Sort (new DelegateLeq (this.LeqCoordinates));
	}
	
	
	/******************************************************************************/
	/*                                                                            */
	/*                                  Comparators                               */
	/*                                                                            */
	/******************************************************************************/
	
	protected bool LeqAggDesc (object a, object b) {
		// Aggression descending; on a tie, lower HP first. With equal Agg, a char with HP 30 ranks
		// before one with HP 50.
		if (((Char)b).GetAgg () == ((Char)a).GetAgg()) {
			return ((Char)a).GetHP () <= ((Char)b).GetHP ();
		}
		return (((Char)b).GetAgg ()) <= ((Char)a).GetAgg ();
	}
	
	
	/// <summary>
	/// Fewer turns still knocked out ranks first, so ready characters (0 turns) come before wounded
	/// ones; equal turns fall back to HPMax descending.
	/// </summary>
	protected bool LeqHPMaxDesc (object a, object b) {
		// First rest characters order after all other characters
		if (((Char) a).GetTurnsStillKnockedOut () == ((Char)b).GetTurnsStillKnockedOut()) {
			return ((Char)b).GetHPMax () <= ((Char)a).GetHPMax ();
		}
		return ((Char)a).GetTurnsStillKnockedOut () <= ((Char)b).GetTurnsStillKnockedOut();
	}

	protected bool LeqHPPerCentAsc (object a, object b) {
		// Integer percentage truncates: HP 2 of 3 gives 66, so 2/3 and 66/100 tie and then compare
		// raw HP.
		int aPerCent = ((Char)a).GetHP() * 100 / ((Char)a).GetHPMax();
		int bPerCent = ((Char)b).GetHP() * 100 / ((Char)b).GetHPMax();
		if (aPerCent == bPerCent) {
			return ((Char)a).GetHP() <= ((Char)b).GetHP();
		}
		return aPerCent <= bPerCent;
	}
	
	protected bool LeqDamageDesc (object _a, object _b) {
		Char a = (Char)_a;
		Char b = (Char)_b;
		// The damage value is Pow when the damage attribute equals 4 and Atk otherwise; higher
		// damage first, ties by ascending class order.
		int bDamage = b.GetDamageAttrib () == 4 ? b.GetPow () : b.GetAtk();
		int aDamage = a.GetDamageAttrib () == 4 ? a.GetPow () : a.GetAtk();
		if (bDamage == aDamage) {
			return a.GetClassOrder() <= b.GetClassOrder();
		}
		return bDamage <= aDamage;
	}
	
	protected bool LeqMovDesc (object a, object b) {
		// Movement range descending, then class order ascending, then level descending.
		if (((Char)b).GetMovRange () == ((Char)a).GetMovRange ()) {
			if (((Char)b).GetClassOrder () == ((Char)a).GetClassOrder()) {
				return ((Char)a).GetLvl () >= ((Char)b).GetLvl ();
			} else {
				return (((Char)a).GetClassOrder () <= ((Char)b).GetClassOrder ());
			}
		}
		return (((Char)b).GetMovRange ()) <= ((Char)a).GetMovRange ();
	}
	
	protected bool LeqClassId (object a, object b) {
		// Elite level descending, then class order ascending, then total experience descending.
		if (((Char)a).GetEliteLvl () == ((Char)b).GetEliteLvl ()) {
			if (((Char)a).GetClassOrder() == ((Char)b).GetClassOrder()) {
				return ((Char)a).GetExpTotal () >= ((Char)b).GetExpTotal ();
			} else {
				return (((Char)a).GetClassOrder () <= ((Char)b).GetClassOrder ());
			}
		}
		return (((Char)b).GetEliteLvl ()) <= ((Char)a).GetEliteLvl ();
	}
	
	protected bool LeqLevelDesc (object a, object b) {
		// Level descending, then experience descending, then class order ascending.
		if (((Char)b).GetLvl () == ((Char)a).GetLvl ()) {
			if (((Char)b).GetExp () == ((Char)a).GetExp ()) {
				return ((Char)a).GetClassOrder () <= ((Char)b).GetClassOrder ();
			} else {
				return ((Char)b).GetExp () <= ((Char)a).GetExp ();
			}
		}
		return (((Char)b).GetLvl ()) <= ((Char)a).GetLvl ();
	}
	
	protected bool LeqDistTo0Asc (object a, object b) {
		// Distance to the origin ascending; equal distances order by Y ascending.
		if (((Char)a).GetDistance (CoordNull) == ((Char)b).GetDistance (CoordNull)) {
			return ((Char)a).GetY () <= ((Char)b).GetY ();
		}
		return ((Char)a).GetDistance (CoordNull) <= ((Char)b).GetDistance (CoordNull);
	}
	
	protected bool LeqCoordinates (object a, object b) {
		// Row-major order: Y first, then X, so (5,1) ranks before (2,3).
		if (((Char)a).GetY () == ((Char)b).GetY ()) {
			return ((Char)a).GetX () <= ((Char)b).GetX ();
		}
		return ((Char)a).GetY () <= ((Char)b).GetY ();
	}
	
	/// <summary>
	/// Discards every character of the vector
	/// </summary>
	public void Discard () {
		// The try/catch keeps one failing Discard from stopping the loop; the elements remain in
		// the list afterwards.
		for (int i=0; i<Count; ++i) {
			Char ch = (Char)this [i];
			try {
				if (ch != null) {
					ch.Discard ();
				}
			} catch (Exception) {
				if (GameConfiguration.IS_LOG_ON) {
					Debug.Log("Exception CharVector.Destroy");
				}
			}
		}
	}
}
