using System;
using System.IO;

namespace Network
{
	/// <summary>
	/// Decodes protobuf reply bodies into the type registered for the command (protobuf-net).
	/// </summary>
	public static class ProtobufCoder
	{
		public static object Decode(byte[] data, Type type)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				return ProtoBuf.Serializer.NonGeneric.Deserialize(type, stream);
			}
		}
	}
}
