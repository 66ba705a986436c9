using System;

namespace CyveDex.Channels
{
	/// <summary>
	/// Carries no data; the event itself signals that a historical read has finished.
	/// </summary>
	public class HistoricalCompleteEventArgs : System.EventArgs {

      public HistoricalCompleteEventArgs() {}

   }

   /// <summary>
   /// Represents a delegate that callers must implement in order to receive
   /// historical complete events.
   /// </summary>
   [Copyright("Copyright 2003 CyveDex Ltd.")]
   public delegate void HistoricalCompleteEventHandler(IChannel sender, HistoricalCompleteEventArgs e);
}
