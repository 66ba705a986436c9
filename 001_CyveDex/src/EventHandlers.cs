namespace CyveDex {
	/// <summary>
   /// Represents the method that will handle any event with a <see cref="EnabledEventArgs"/>
   /// such as  <see cref="IEnabled.EnabledChanged"/>.</summary>
   /// <param name="sender">The source of the event.</param>
   /// <param name="e">A <see cref="EnabledEventArgs"/> that indicates the enabled state.</param>
   [Copyright("Copyright 2005 CyveDex Ltd.")]
   public delegate void EnabledEventHandler(object sender, EnabledEventArgs e);
}
