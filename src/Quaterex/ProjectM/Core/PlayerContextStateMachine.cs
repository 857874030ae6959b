namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// Connection and login states of a PlayerContext.
	/// </summary>
	public enum PlayerContextState
	{
		INIT,
		AUTH_LOGIN_START,
		SESSION_LOGIN_START,
		CONNECTED,
		LOGIN_BY_AUTHTOKEN_OK,
		LOGIN_BY_AUTHTOKEN_FAIL,
		RELOGIN_OK,
		RELOGIN_FAIL,
		PLAYER_INIT_END,
		DISCONNECTED,
	}

	/// <summary>
	/// Tracks the login flow. Network callbacks set a state directly; the login steps go through
	/// events that are refused (StateCode.Invalid) from a state where they make no sense.
	/// </summary>
	public class PlayerContextStateMachine
	{
		public static class EventCode
		{
			public const int OnAuthLoginStart = 0;
			public const int OnSessionLoginStart = 1;
			public const int OnPlayerInitEnd = 2;
		}

		/// <summary>
		/// State codes are the int values of PlayerContextState; Invalid means none.
		/// </summary>
		public static class StateCode
		{
			public const int Invalid = -1;
		}

		public PlayerContextState State { get; private set; }

		/// <summary>
		/// Sets the state reported by the network layer and returns its code.
		/// </summary>
		public int SetStateCheck(PlayerContextState state)
		{
			State = state;
			return (int)state;
		}

		/// <summary>
		/// Returns the state that eventCode leads to from the current one, or StateCode.Invalid when
		/// the event is not allowed now or leads elsewhere than expectState (Invalid: anywhere).
		/// checkOnly leaves the state unchanged.
		/// </summary>
		public int SetStateCheck(int eventCode, int expectState = StateCode.Invalid, bool checkOnly = false)
		{
			int next = StateCode.Invalid;
			switch (eventCode)
			{
				case EventCode.OnAuthLoginStart:
					if (State == PlayerContextState.INIT || State == PlayerContextState.DISCONNECTED
						|| State == PlayerContextState.LOGIN_BY_AUTHTOKEN_FAIL || State == PlayerContextState.RELOGIN_FAIL)
					{
						next = (int)PlayerContextState.AUTH_LOGIN_START;
					}
					break;
				case EventCode.OnSessionLoginStart:
					if (State == PlayerContextState.DISCONNECTED || State == PlayerContextState.RELOGIN_FAIL)
					{
						next = (int)PlayerContextState.SESSION_LOGIN_START;
					}
					break;
				case EventCode.OnPlayerInitEnd:
					if (State == PlayerContextState.LOGIN_BY_AUTHTOKEN_OK || State == PlayerContextState.RELOGIN_OK)
					{
						next = (int)PlayerContextState.PLAYER_INIT_END;
					}
					break;
			}
			if (next == StateCode.Invalid || (expectState != StateCode.Invalid && next != expectState))
			{
				if (!checkOnly)
				{
					UnityEngine.Debug.LogError(string.Format("PlayerContextStateMachine event {0} refused in state {1}", eventCode, State));
				}
				return StateCode.Invalid;
			}
			if (!checkOnly)
			{
				State = (PlayerContextState)next;
			}
			return next;
		}
	}
}
