using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace CyveDex.Channels
{
	/// <summary>
	/// Text channels are used for interchange of text between components.
	/// </summary>
	[DefaultProperty("Value")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Serializable]
	public class TextChannel : InfoChannel
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public TextChannel()
		{
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">The SerializationInfo holding the data.</param>
		/// <param name="context">The source of this serialization.</param>
		protected TextChannel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
