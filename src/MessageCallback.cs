using System;
using System.Collections.Generic;

/// <summary>
/// Receives a game server reply: whether the call succeeded and the reply's data.
/// </summary>
public delegate void MessageCallback(bool success, Dictionary<string, object> data);
