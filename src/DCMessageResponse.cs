/// <summary>
/// Bundles an integer error code, a flag telling whether to move on, and optional extra data.
/// </summary>
public class DCMessageResponse
{
    public int errorCode;
    public bool moveNext;
    public object extraData;

    public DCMessageResponse(int code, bool moveNextValue, object extra = null)
    {
        errorCode = code;
        moveNext = moveNextValue;
        extraData = extra;
    }
}
