namespace Quaterex.ProjectM.LibClient
{
	/// <summary>
	/// The err values of IClientEventHandler.OnError.
	/// </summary>
	public enum NetWorkErrorCode
	{
		CONNECT_FAIL = 1,
		SEND_DATA_FAIL = 2,
		RECV_DATA_FAIL = 3,
	}
}
