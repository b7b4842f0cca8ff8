/// <summary>
/// Plain data holder for one goal: id, names, reward kind and amount, and completion date, set
/// directly or by the constructor.
/// </summary>
public class goal
{
	public int id;
	public int rewardUnit;
	public int rewardQty;
	public string name;
	public string shortName;
	public string dateCompleted;

	public goal()
	{
	}

	public goal(int _id, string _name, string _shortName, int _rewardUnit, int _rewardQty, string _dateCompleted)
	{
		id = _id;
		name = _name;
		shortName = _shortName;
		rewardUnit = _rewardUnit;
		rewardQty = _rewardQty;
		dateCompleted = _dateCompleted;
	}
}
