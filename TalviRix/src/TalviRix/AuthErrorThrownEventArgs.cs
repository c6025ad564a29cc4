/*
 * Event data that carries a settable message text for an authentication error.
 */
using System;

namespace TalviRix
{
	public class AuthErrorThrownEventArgs : EventArgs
	{
		public string Message { get; set; }

		public AuthErrorThrownEventArgs(string message)
		{
			Message = message;
		}
	}
}
