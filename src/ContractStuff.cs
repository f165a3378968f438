/*
 * Contracts share a gain time and an output resource ID. Automatic contracts also carry a craft
 * cost, and manual contracts produce a random output count.
 */
using Random = UnityEngine.Random;

public abstract class ContractBase
{
	public int timeToGain;
	public int outputResourceID;

	public int GetTimeToGain()
	{
		return timeToGain;
	}

	public int GetResourceID()
	{
		return outputResourceID;
	}

}

public class AutomaticContract : ContractBase
{
	public CraftCost Cost;
	public AutomaticContract(int _timeToGain, int _resourceID)
	{
		timeToGain = _timeToGain;
		outputResourceID = _resourceID;
	}
}

public class ManualContract : ContractBase
{
	public int minOutput, maxOutput;
	public ManualContract(int _timeToGain, int _resourceID)
	{
		timeToGain = _timeToGain;
		outputResourceID = _resourceID;
	}

	/// <summary>
	/// Unity's integer Random.Range excludes the maximum. Min 2 and max 5 gives 2, 3 or 4, and
	/// equal bounds return the minimum.
	/// </summary>
	public int GetRandomCount()
	{
		return Random.Range(minOutput, maxOutput);
	}
}
