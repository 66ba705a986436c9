using System.ComponentModel;
using System.Runtime.Serialization;
using CyveDex.Values;

namespace CyveDex.Channels {
	/// <summary>
	/// An interface which all channels should support.
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	public interface IInfoChannel : IChannel, ISerializable {
		/// <summary>
		/// Description of channel.  Keep this short so that it will fit onto the faces of display components, a longer description can be put in the ToolTip property
		/// </summary>
		[Description("Description of channel.  Keep this short so that it will fit onto the faces of display components, a longer description can be put in the ToolTip property")]
		[Category("Channel")]
		string Description {
			// Kept short to fit on display component faces; longer text belongs in ToolTip.
			get;
			set;
		}
		/// <summary>
		/// Tooltip for channel. This can be as long as you want.
		/// </summary>
		[Description("Tooltip for channel. This can be as long as you want.")]
		[Category("Channel")]
		string ToolTip {
			// Unlike Description, there is no length limit here.
			get;
			set;
		}

	}
}
