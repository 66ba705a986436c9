using System;
using System.ComponentModel;

namespace CyveDex
{
   /// <summary>
   /// Represents a delegate that matches an <see cref="ObjectSearchEventHandler"/>.</summary>
   [Copyright("Copyright 2003 CyveDex Ltd.")]
   public delegate object ObjectSearchEventHandler(string objectName);

	/// <summary>
	/// An interface which should be supported by all
	/// components which can be connected.
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	public interface IConnectable {
		/// <summary>
		/// Make the connections for this component.  This can be called more than once, for example if it doesn't connect initally it could be called again when the ObjectSearch event generates in case the required channels now exist on the CyveDex Bus.
		/// </summary>
		void Connect();

		/// <summary>
		/// Break the connections for this component.  This method can stop the component from trying to connect until the connect is called or the object search event is generated.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Generates when the Connect method has been called, such as at startup.  Use this event to find objects with the <see cref="FindObject"/> method required for successfully connecting the component.
		/// </summary>
		event ObjectSearchEventHandler ObjectSearch;

		/// <summary>
		/// Find an object in this Project with a specified name.  Call this method within an event handler for the ObjectSearch event.  If the object has not been defined yet this method will return null, and the event will reoccur, when the object becomes available the event will occur again and a non null object will be returned. 
		/// </summary>
		object FindObject(string objectName);

      /// <summary>
      /// Find an Object with the supplied name, this method will look through the current namespace hierarchy for objects with the supplied name.  It will not trigger an event if the object is not found immediately.
      /// </summary>
      object SearchObject(string objectName);

		/// <summary>
		/// This occurs when a property value changes.
		/// </summary>
		event PropertyChangedEventHandler PropertyChanged;


   }
}
