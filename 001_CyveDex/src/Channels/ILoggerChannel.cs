using CyveDex;
using CyveDex.Values;

namespace CyveDex.Channels {
   /// <summary>
   /// Represents a delegate that callers must implement in order to receive
   /// log value changed events.
   /// </summary>
   [Copyright("Copyright 2003 CyveDex Ltd.")]
	public delegate void LogValueChangedEventHandler(IChannel sender,LogValue newVal);

	/// <summary>
	/// Interface for LogChannels
	/// </summary>
	[Copyright("Copyright 2006 CyveDex Ltd.")]
	public interface ILoggerChannel : IChannel, IConnectable {

		/// <summary>
		/// When called triggers a read of historical data.
		/// </summary>
		void GetHistoricalData();

		/// <summary>
		/// Raised for each value read back by GetHistoricalData.
		/// </summary>
		event LogValueChangedEventHandler LogHistoricalValueChanged;
		/// <summary>
		/// Raised for each live value as it is logged.
		/// </summary>
		event LogValueChangedEventHandler LogValueChanged;
		/// <summary>
		/// Raised once the historical read has delivered all its values.
		/// </summary>
		event HistoricalCompleteEventHandler HistoricalComplete;
	}
}
