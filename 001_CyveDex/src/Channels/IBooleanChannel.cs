using System;
using System.ComponentModel;
using CyveDex.Values;

namespace CyveDex.Channels {
	/// <summary>
	/// A channel which carries boolean values, these are displayed using indicator and push button display components.
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	public interface IBooleanChannel : IInfoChannel
	{
		/// <summary>
		/// The text to display when the channels value is true.  This is displayed by the pushbutton and indicator display components.
		/// </summary>
		[Category("Boolean"), Description("Text to display when value is true.")]
		string TrueText {
			// Shown by push button and indicator components while the value is true.
			get;
			set;
		}
		/// <summary>
		/// The text to display when the channels value is false.  This is displayed by the pushbutton and indicator display components.
		/// </summary>
		[Category("Boolean"), Description("Text to display when value is false.")]
		string FalseText {
			// Shown by push button and indicator components while the value is false.
			get;
			set;
		}
	}
}
