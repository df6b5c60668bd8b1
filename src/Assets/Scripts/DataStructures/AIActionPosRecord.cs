/// <summary>
/// Holds one candidate position for an action: where the actor stands, what it targets, the walk
/// there, the action range and counts of threatening opponents and affected units. Counts start at
/// zero and range at 1000; IsThreatened is true when either threat count is nonzero, and
/// GetThreatenedBy sums them.
/// </summary>
public class AIActionPosRecord
{
	public Coord posActor;

	public Coord posTarget;

	public CoordList requiredWalkingPath;

	public int requiredActionRange;

	public int canBeAttackedByNoOfOpponents;

	public int canBeMoveAttackedByNoOfOpponents;

	public int noOfAffectedBuddies;

	public int noOfAffectedOpponents;

	public bool palisadePos;

	public AIActionPosRecord()
	{
		posTarget = null;
		posActor = null;
		requiredWalkingPath = null;
		requiredActionRange = 1000;
		canBeAttackedByNoOfOpponents = 0;
		canBeMoveAttackedByNoOfOpponents = 0;
		noOfAffectedBuddies = 0;
		noOfAffectedOpponents = 0;
		palisadePos = false;
	}

	public bool IsThreatened()
	{
		if (canBeAttackedByNoOfOpponents == 0 && canBeMoveAttackedByNoOfOpponents == 0)
		{
			return false;
		}
		return true;
	}

	public int GetThreatenedBy()
	{
		return canBeAttackedByNoOfOpponents + canBeMoveAttackedByNoOfOpponents;
	}
}
