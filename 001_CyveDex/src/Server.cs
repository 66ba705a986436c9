/*
 * Defines a serializable Server collection that hands its base the label "Server" and a fresh,
 * empty ChannelCollection, with a second constructor for rebuilding an instance from serialized
 * data.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace CyveDex
{
	[Serializable]
	[CopyrightAttribute("Copyright 2003 CyveDex Ltd.")]
	[ReferenceAttribute(ProjectNumber = "P9790", ProjectName = "CyveDex")]
	[ChangeRecordAttribute("1.0","01 01 2003","J. Smith","Original version")]
	public class Server : Collection
	{
		// Constructor
		public Server() : base("Server", new ChannelCollection()) {}

		/// <summary>
		/// Serialization formatters call this signature when reading a stored Server; all state is
		/// restored by the base constructor.
		/// </summary>
		protected Server(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
