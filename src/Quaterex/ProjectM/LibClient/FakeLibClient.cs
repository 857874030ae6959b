/*
 * Passes its own new ProtoProvider to Client, so callers supply only the event handler.
 */
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.LibClient
{
	/// <summary>
	/// 测试登录用的客户端（StartFakeGameAuthLogin）：像Client一样连接服务器，应答在Tick中到达；假的只是登录令牌。
	/// </summary>
	public class FakeLibClient : Client
	{
		public FakeLibClient(IClientEventHandler handler) : base(handler, new ProtoProvider())
		{
		}
	}
}
