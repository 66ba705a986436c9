namespace CyveDex
{
	/// <summary>
	/// Identifies a running application instance by its unique name.
	/// </summary>
	[Copyright("Copyright 2005 CyveDex Ltd.")]
	public interface IApplication
	{
		/// <summary>
		/// Unique identifing name of this instance of the application.  
		/// </summary>
		string Name {
			get;
		}
	}
}
