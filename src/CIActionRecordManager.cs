/*
 * Contract for adding, removing, replacing and clearing CActionRecord entries, which ManagedUpdate
 * advances with fixed-point simulation time.
 */
using System.Collections.Generic;

public interface CIActionRecordManager
{
	event CActionRecord.RecordDelegate onActionRecordHandled;

	void AddActionRecord(CActionRecord record);

	void RemoveActionRecord(CActionRecord record);

	void SetActionRecords(List<CActionRecord> record);

	void ClearActionRecords();

	void ManagedUpdate(FixedMath.Fix64 simTime);

	List<CActionRecord> CopyOfActionRecords();
}
