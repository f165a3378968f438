
/// <summary>
/// A serializable record that pairs a recipe ID with its REC_STATE.
/// </summary>
[System.Serializable]
public class ReciepeData
{
	public int reciepeID;
	public REC_STATE state;

    public ReciepeData(int id, REC_STATE st)
    {
        reciepeID = id;
        state = st;
    }

    public ReciepeData()
    {

    }
}
