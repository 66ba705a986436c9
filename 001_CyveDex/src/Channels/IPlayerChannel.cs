using CyveDex.Values;

namespace CyveDex.Channels {
	/// <summary>
	/// Interface used for playback services with delayed logged values to historical players.
	/// </summary>
	[Copyright("Copyright 2006 CyveDex Ltd.")]
	public interface IPlayerChannel : IChannel {
		/// <summary>
		/// Start the playback service.
		/// </summary>
		void PlayStart();
		/// <summary>
		/// Set the value of the playback service.
		/// Call once per second with the current playback value.
		/// Call with 'double.NaN' to use head-end logged values.
		/// </summary>
		void PlaySetValue(Value newValue);
		/// <summary>
		/// Stop the playback service.
		/// </summary>
		void PlayStop();
	}
}
