/*
 * Event data for a login attempt: its result and an optional user id, which is null by default.
 */
using System;

namespace TalviRix
{
	public class LoginAttemptedEventArgs : EventArgs
	{
		public LoginResult Result { get; set; }

		public string UserId { get; set; }

		public LoginAttemptedEventArgs(LoginResult result, string userId = null)
		{
			Result = result;
			UserId = userId;
		}
	}
}
