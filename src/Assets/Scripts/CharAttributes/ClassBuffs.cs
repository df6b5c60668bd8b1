/*
 * Tracks temporary stat changes on characters. A Buff adds its amount to one attribute of a char,
 * clamped so the stat stays at 0 or above, and also at 100 or below for the three defences and
 * crit chance. BuffList owns the active buffs: each is applied when added and undone when removed
 * by char, by char and attribute, at the end of its duration, or all at once. Chars are looked up
 * through the registry's char list by the buff's name.
 */
using UnityEngine;
using System;
using System.Collections;

public class Buff
{
	public string name;

	public int factionSrc;
	public byte attrib;
	public int amount;
	public int duration; // in number of turns

	public Buff(Char chr, int factionSrc, byte attrib, int amount, int duration)
	{
		this.name=chr.GetFirstName();
		this.factionSrc=factionSrc; 
		this.attrib=attrib; 
		this.amount=amount;
		this.duration=duration;
	}

	public Buff(string name, int factionSrc, byte attrib, int amount, int duration)
	{
		this.name=name;
		this.factionSrc=factionSrc; 
		this.attrib=attrib; 
		this.amount=amount;
		this.duration=duration;
	}
	
	/// <summary>
	/// Before changing a stat, Apply rewrites amount to the change it can actually make, so Remove
	/// can undo exactly that. Example: DefPhy 90 with amount 20 gives amount 10 and DefPhy 100, and
	/// Remove then applies -10 to restore 90. A null char, or an attrib with no case, leaves both
	/// the stat and amount untouched.
	/// </summary>
	public void Apply(Char chr)
	{
		if (chr == null) return;
		switch (attrib) {
		case Attributes.HP_MAX: // HP MAX
			if (chr.GetHPMax() + amount < 0) amount = -chr.GetHPMax(); // FLOOR
			chr.SetHPMax(chr.GetHPMax()+amount);
			break;
		case Attributes.SP_MAX: // SP MAX
			if (chr.GetSPMax() + amount < 0) amount = -chr.GetSPMax(); // FLOOR
			chr.SetSPMax(chr.GetSPMax()+amount);
			break;
		case Attributes.ATK:
			if (chr.GetAtk() + amount < 0) amount = -chr.GetAtk(); // FLOOR
			chr.SetAtk(chr.GetAtk()+amount);
			break;
		case Attributes.POW:
            if (chr.GetPow() + amount < 0) amount = -chr.GetPow(); // FLOOR
			chr.SetPow(chr.GetPow()+amount);
			break;
		case Attributes.DPHY:
			if (chr.GetDefPhy() + amount < 0) amount = -chr.GetDefPhy(); // FLOOR
			if (chr.GetDefPhy() + amount > 100) amount = 100 - chr.GetDefPhy(); // CEIL
			chr.SetDefPhy(chr.GetDefPhy()+amount);
			break;
		case Attributes.DBOW:
			if (chr.GetDefBow() + amount < 0) amount = -chr.GetDefBow(); // FLOOR
			if (chr.GetDefBow() + amount > 100) amount = 100 - chr.GetDefBow(); // CEIL
			chr.SetDefBow(chr.GetDefBow()+amount);
			break;
		case Attributes.DMAG:
			if (chr.GetDefMag() + amount < 0) amount = -chr.GetDefMag(); // FLOOR
			if (chr.GetDefMag() + amount > 100) amount = 100 - chr.GetDefMag(); // CEIL
			chr.SetDefMag(chr.GetDefMag()+amount);
			break;
		case Attributes.CRIT:
			if (chr.GetCritChance() + amount < 0) amount = -chr.GetCritChance(); // FLOOR
			if (chr.GetCritChance() + amount > 100) amount = 100 - chr.GetCritChance(); // CEIL
			chr.SetCritChance(chr.GetCritChance()+amount);
			break;
		case Attributes.MOV_RG:
			if (chr.GetMovRange() + amount < 0) amount = -chr.GetMovRange(); // FLOOR
			chr.SetMovRange(chr.movRange+amount);
			break;

		case Attributes.AGGRO:
			if (chr.GetAgg() + amount < 0) amount = -chr.GetAgg(); // FLOOR
			chr.SetAgg(chr.GetAgg()+amount);
			break;
		case Attributes.HP_REGEN:
			if (chr.GetHPRegen() + amount < 0) amount = -chr.GetHPRegen(); // FLOOR
			chr.SetHPRegen(chr.GetHPRegen()+amount);
			break;
		}
	}

	/// <summary>
	/// Negates amount and reapplies it, so the buff keeps the negated value afterwards.
	/// </summary>
	public void Remove(Char chr)
	{
		amount=-amount;
		Apply(chr);
	}
}

public class BuffList
{
	private SystemRegistry mReg;

	private FlexList v;

	public BuffList(SystemRegistry reg)
	{
		mReg=reg;
		v=new FlexList();
	}

	/// <summary>
	/// Returns the amount of the first buff matching both name and attribute, or 0 when none does;
	/// later matches are not added in.
	/// </summary>
	public int GetBuffAmount(string charName, int attrib)
	{
		int sz=v.Count;
		for (int i=0; i<sz; i++) {
			Buff b=(Buff)v[i];
			if (b.name.Equals(charName) && b.attrib==attrib) {
				return b.amount;
			}
		}
		return 0;
	}

	public void AddBuff(Buff buff)
	{
		// The buff is applied and kept only when a char with its name exists; otherwise it is
		// dropped without effect.
		Char c=mReg.charList.GetCharByName(buff.name);		
		if (c!=null) {
			buff.Apply(c);
			v.Add(buff);
		}
	}

	public void RemoveBuffs(Char chr)
	{
		// Matches are undone in the first pass and taken out of v in a second pass over
		// removeList, so v isn't changed while its enumerator is in use.
		FlexList removeList=new FlexList();
		System.Collections.IEnumerator e=v.GetEnumerator();
		while (e.MoveNext()) {
			Buff b=(Buff)e.Current;
			if (b.name.Equals(chr.GetFirstName())) {
				b.Remove(chr);
				removeList.Add(b);
			}
		}
		e=removeList.GetEnumerator();
		while (e.MoveNext()) {
			v.Remove(e.Current);
		}
	}

	public void RemoveBuffs(Char chr, int type)
	{
		FlexList removeList=new FlexList();
		System.Collections.IEnumerator e=v.GetEnumerator();
		while (e.MoveNext()) {
			Buff b=(Buff)e.Current;
			if (b.name.Equals(chr.GetFirstName()) && b.attrib==type) {
				b.Remove(chr);
				removeList.Add(b);
			}
		}
		e=removeList.GetEnumerator();
		while (e.MoveNext()) {
			v.Remove(e.Current);
		}
	}

	/// <summary>
	/// Only buffs from the faction whose turn starts lose a turn; a buff with duration 2 is removed
	/// on the second call for its source faction. If its char is no longer found, Remove gets null
	/// and changes no stat, but the buff is still dropped.
	/// </summary>
	public void ApplyStartOfTurnChanges(int faction)
	{
		FlexList removeList=new FlexList();
		System.Collections.IEnumerator e=v.GetEnumerator();
		while (e.MoveNext()) {
			Buff b=(Buff)e.Current;
			if (b.factionSrc==faction) {
				b.duration-=1;
				if (b.duration<=0) {
					Char c=mReg.charList.GetCharByName(b.name);
					b.Remove(c);
					removeList.Add(b);
				}
			}
		}
		e=removeList.GetEnumerator();
		while (e.MoveNext()) {
			v.Remove(e.Current);
		}
	}

	
	// TO BE USED WHEN DEPLOYING NEW MAPS.
	public void RemoveAllBuffs()
	{
		// Every buff is undone on its char before the list is emptied, unlike Clear, which drops
		// the buffs and leaves the stats as they are.
		System.Collections.IEnumerator e=v.GetEnumerator();
		while (e.MoveNext()) {
			Buff b=(Buff)e.Current;
			Char c=mReg.charList.GetCharByName(b.name);
			b.Remove(c);
		}
		v.Clear();
	}

	public void Clear()
	{
		v.Clear();
	}

	public int GetSize() { return v.Count; }

	public System.Collections.IEnumerator GetEnumerator() { return v.GetEnumerator(); }
}
