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
			var aIActionPosRecord = (AIActionPosRecord)this[i];
			aIActionPosRecord.posActor = actor.GetXY();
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

	protected new bool LeqBuddyDesc(object a, object b)
	{
		if (((AIActionPosRecord)a).noOfAffectedBuddies == ((AIActionPosRecord)b).noOfAffectedBuddies)
		{
			var aIActionPosRecord = (AIActionPosRecord)a;
			var aIActionPosRecord2 = (AIActionPosRecord)b;
			return aIActionPosRecord.posActor.GetDistance(aIActionPosRecord.posTarget) <= aIActionPosRecord2.posActor.GetDistance(aIActionPosRecord2.posTarget);
		}
		return ((AIActionPosRecord)a).noOfAffectedBuddies >= ((AIActionPosRecord)b).noOfAffectedBuddies;
	}

	protected new bool LeqOpponentDesc(object a, object b)
	{
		return ((AIActionPosRecord)a).noOfAffectedOpponents >= ((AIActionPosRecord)b).noOfAffectedOpponents;
	}
}
