using System;
using System.ComponentModel;
using CyveDex.Values;

namespace CyveDex.Channels {

	/// <summary>
	/// Represents a delegate that callers must implement in order to receive
	/// value changed events.
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
		public delegate void ValueChangedEventHandler(IChannel sender, Value newVal);


	/// <summary>
	/// Interface for communication channels.
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	public interface IChannel : IConnectable {
		/// <summary>
		/// The name is how other objects find this channel, so renaming it breaks references held
		/// by name.
		/// </summary>
		[Category("Object"), Description("Name of channel.  This is used to identify the object from other objects.  E.G. in an Expression or in the Source property of a Dial.")]
		string Name {
			get;
			set;
		}

		/// <summary>
		/// Setting a new value is what the ValueChanged event reports to listeners.
		/// </summary>
		Value Value {
			get;
			set;
		}

   	/// <summary>
   	/// Formats the current value as text using the given format string and provider.
   	/// </summary>
   	string ToString(string format, System.IFormatProvider info);
  	 
		event ValueChangedEventHandler ValueChanged;

	}

}
