namespace Network
{
	/// <summary>
	/// Encoding of a reply body, the int that follows the time in the receive frame.
	/// </summary>
	public enum EEncodeFormat
	{
		Amf = 0,         // AMF3.
		AMFZip = 1,      // AMF3, zlib compressed.
		Protobuf = 2,    // protobuf, decoded as the type registered for "dest-cmd".
		ProtobufZip = 3, // protobuf, zlib compressed.
	}
}
