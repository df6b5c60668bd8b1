/*
 * Holds AIActionPosRecord entries and reorders them by how many buddies or opponents an action
 * affects. SetActorPosition stamps the actor's current position on every record.
 */
using System;

internal class AIAprVector : FlexList
{
	public AIAprVector()
	{
	}

	public void SetActorPosition(Char actor)
	{
		int count = base.Count;
		for (int i = 0; i < count; i++)
		{
			var apr = (AIActionPosRecord)this[i];
			apr.posActor = actor.GetXY();
		}
	}

	public void SortBuddyNoDesc()
	{
		Sort(LeqBuddyDesc);
	}

	public void SortOpponentNoDesc()
	{
		Sort(LeqOpponentDesc);
	}

	/// <summary>
	/// Higher buddy counts come first. On a tie, the record whose actor is nearer its target wins,
	/// so posActor and posTarget must both be set.
	/// </summary>
	protected new bool LeqBuddyDesc(object a, object b)
	{
		if (((AIActionPosRecord)a).noOfAffectedBuddies == ((AIActionPosRecord)b).noOfAffectedBuddies)
		{
			var aprA = (AIActionPosRecord)a;
			var aprB = (AIActionPosRecord)b;
			return aprA.posActor.GetDistance(aprA.posTarget) <= aprB.posActor.GetDistance(aprB.posTarget);
		}
		return ((AIActionPosRecord)a).noOfAffectedBuddies >= ((AIActionPosRecord)b).noOfAffectedBuddies;
	}

	protected new bool LeqOpponentDesc(object a, object b)
	{
		return ((AIActionPosRecord)a).noOfAffectedOpponents >= ((AIActionPosRecord)b).noOfAffectedOpponents;
	}
}
