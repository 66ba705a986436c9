namespace CyveDex.Logic.Message {
	/// <summary>
	/// CyveDex PriorityCode.
	/// </summary>
	public enum PriorityCode {
		/// <summary>
		/// Zero
		/// </summary>
		Zero		=  0,
		/// <summary>
		/// Debug
		/// </summary>
		Debug		= 10,		// like 'Trace', but mostly for temporary diagnostics
		/// <summary>
		/// Trace
		/// </summary>
		Trace		= 20,
		/// <summary>
		/// Help
		/// </summary>
		Help		= 30,
		/// <summary>
		/// Information
		/// </summary>
		Information	= 40,
		/// <summary>
		/// InformationQuiet
		/// </summary>
		InformationQuiet = 50,
		/// <summary>
		/// Limit
		/// </summary>
		Limit		= 60,
		/// <summary>
		/// Warning
		/// </summary>
		Warning 		= 70,
		/// <summary>
		/// Error
		/// </summary>
		Error 		= 80,
		/// <summary>
		/// FastStop
		/// </summary>
		FastStop		= 90,		// emergency stop: try to stop throwing as little as possible (attempt diagnostics first)
		/// <summary>
		/// EmergencyStop
		/// </summary>
		EmergencyStop	= 100,		// emergency stop: just throw one of these and make no checks
		/// <summary>
		/// Fatal
		/// </summary>
		Fatal		= 110,
	}
}
