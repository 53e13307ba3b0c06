using System.Collections.Generic;

/// <summary>
/// The string-keyed object of every socket request and reply: an AMF3 anonymous (dynamic) object.
/// Nested objects decode as ASObject too, arrays as object[].
/// </summary>
public class ASObject : Dictionary<string, object>
{
}
