using System;

namespace CyveDex
{
	/// <summary>
	/// The exception that is thrown when the driver is not connected.
	/// </summary>
	public class NotConnectedException : System.Exception
	{
		/// <summary>
		/// The message is passed on unchanged to System.Exception.
		/// </summary>
		public NotConnectedException(string message) : base(message) { }
	}
}
