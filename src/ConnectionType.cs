/// <summary>
/// Two values: Connection is 0 and ModifyNode is 1, so the default is Connection.
/// </summary>
public enum ConnectionType
{
	Connection,
	ModifyNode
}
