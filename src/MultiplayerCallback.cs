/*
 * Groups a multiplayer reply's data list, its callback, a success flag and the HTTP status.
 */
using System.Collections.Generic;
using System.Net;

public class MultiplayerCallback
{
    public List<object> mData;
    public MessageCallback mCallback;
    public bool mSuccess;
    public HttpStatusCode mHttpStatus;
}
