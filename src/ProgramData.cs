/*
 * A serializable record that pairs a program ID with a droid count.
 */
using UnityEngine;

[System.Serializable]
public class ProgramData
{
	public int programID;
	public int droidCount;

	public ProgramData(int id, int count)
	{
		programID = id;
		droidCount = count;
	}

	public ProgramData()
	{
	}
}
