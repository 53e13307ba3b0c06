namespace Network
{
	/// <summary>
	/// Used in both directions. For non-Received statuses, Sn holds an error or status code.
	/// </summary>
	public class SocketProtocol
	{
		public int Status;        // 回应的状态.
		public int Sn;            // 协议顺序.
		public int Dest;          // 目标服务.
		public int Cmd;           // 协议命令.
		public long Time;         // 发送时间.
		public byte[] Request;    // 发送内容.
		public object Response;   // 返回结果.
	}
}
