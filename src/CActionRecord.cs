/// <summary>
/// The base of the records the player's pending-event log keeps (notifications, queries). A
/// record made on the client has id 0.
/// </summary>
public class CActionRecord
{
	public delegate void RecordDelegate(CActionRecord record);

	public CActionRecord(int recordID)
	{
		RecordID = recordID;
	}

	public int RecordID { get; private set; }

	/// <summary>
	/// Set once the record has done its part; the log then drops it.
	/// </summary>
	public bool Handled { get; set; }
}
