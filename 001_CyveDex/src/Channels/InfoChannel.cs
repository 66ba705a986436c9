namespace CyveDex.Channels 
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using System.Xml;

	using CyveDex.Values;
	
	/// <summary>InfoChannel Channel Object.  Acts as the base for channels other than the ChannelValue.</summary>
	[ChangeRecord("1.0",  "01 01 2003", "P. Jones", "Original version")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[DefaultProperty("Value")]
	[Serializable]
	public abstract class InfoChannel : Channel, IInfoChannel, ISerializable, IExchangeChannel
	{
		#region Class member variables

		/// <summary>
		/// Per-instance list of names that IsExchangeProperty accepts; it must match the elements
		/// written by GetProperties.
		/// </summary>
		private string[] ExchangePropertyList = {"Description", 
													"ToolTip"};

		#region Descriptive Channel Property Members
		
		/// <summary>
		/// Initialized to empty so that comparisons and XML writes start from "" and not null.
		/// </summary>
		private string description = "";
		private string toolTip = "";

		#endregion

		#endregion Class member variables

		/// <summary>Monitor constructors.</summary>
		protected InfoChannel()
		{}
		
		#region Object overrides

		#region Serialization
		/// <summary>Serialize support.</summary>
		/// <remarks>Serialize members are provided to support serialization.  They are not intended to be called directly.</remarks>
		/// <exception cref="ArgumentNullException"/>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Checked before the base call so the exception names this parameter.
			if (info == null)
				throw new System.ArgumentNullException("info");

			// The base writes the name first, then the descriptive fields are added.
			base.GetObjectData(info, context);

            info.AddValue("Description", description);
			info.AddValue("ToolTip", toolTip);
		}

		/// <summary>Serialization support.</summary>
		/// <remarks>Serialization constructors are provided to support serialization.  They are not intended to be called directly.</remarks>
		/// <param name="info"></param>
		/// <param name="context"></param>
		/// <exception cref="System.ArgumentNullException"/>
		protected InfoChannel(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");

			// If either entry is missing, the rest of the block is skipped and the remaining
			// fields keep their "" defaults.
			try 
			{
                description = info.GetString("Description");
				toolTip = info.GetString("ToolTip");
				
			}
			catch (SerializationException e) 
			{
				// Treated as a warning so that older streams still load.
				Trace.WriteLineIf(Channel.traceSwitch.TraceWarning, e.Message, this.GetType().ToString());
			}
		}
			
		#endregion Serialization

		/// <summary>
		/// Gives null when the child element is absent, so a missing element clears the property.
		/// </summary>
		static string GetPropertyValue(string name, XmlNode node) 
		{
			// The name is used as an XPath relative to node, so it must be a valid XPath
			// expression.
			XmlNode nameNode = node.SelectSingleNode(name);
			
			if (nameNode != null) 
				return(nameNode.InnerText);
			
			return(null);
		}


		#endregion

		#region IExchangeChannel members

		/// <summary>Called by an exchange manager to determine if a point is an exchange point</summary>
		/// <param name="name">is property an exchange property</param>
		/// <returns>Whether the property is part of the exchange group (true) or not (false)</returns>
		/// <remarks>The exchange property list is defined in the derived class.</remarks>
		public virtual bool IsExchangeProperty(string name)
		{
			// Matching is exact and case-sensitive.
			foreach(string propertyName in ExchangePropertyList)
				if (propertyName == name)
					return true;

			return false;
		}

		/// <summary>Called by an exchange manager to read properties from a channel</summary>
		/// <param name="xmlWriter">The writer the properties are written to.</param>
		/// <exception cref="ArgumentNullException">Thrown if xmlWriter is null.</exception>
		/// <remarks>This routine is explicitly called by an exchange manager to transfer properties between exchange
		/// partners.</remarks>
		public virtual void GetProperties(XmlWriter xmlWriter)
		{
			// Elements are written in the same order in which SetProperties reads them back.
			if (xmlWriter == null)
				throw new ArgumentNullException("xmlWriter");
				
			// A null description is written as an empty element.
			xmlWriter.WriteElementString("Description", description);
			xmlWriter.WriteElementString("ToolTip", toolTip);
		}

		/// <summary>Called by an exchange manager to send properties to a channel</summary>
		/// <param name="propertyNode">property node</param>
		/// <exception cref="ArgumentNullException">Thrown if node is null.</exception>
		/// <remarks>This routine is explicitly called by an exchange manager to transfer properties between exchange
		/// partners.</remarks>
		public virtual void SetProperties(XmlNode propertyNode)
		{
			// Assigns the fields directly, so no PropertyChanged events are raised for exchanged
			// values.
			if (propertyNode == null)
				throw new ArgumentNullException("propertyNode");

			// An absent element sets the field to null, not "", replacing the default.
			description = GetPropertyValue("Description", propertyNode);		
			toolTip = GetPropertyValue("ToolTip", propertyNode);		
		}
		#endregion

		#region Channel properties and methods.
			
		#region Public Members

		#region Descriptive Channel Property Members

		/// <summary>Gets or sets the descriptive associated with the channel.</summary>
		[Description("Description of channel.  Keep this short so that it will fit onto the faces of display components, a longer description can be put in the ToolTip property")]
		[DefaultValue("")]
		[Category("Channel")]
		public string Description 
		{
			get 
			{
				return this.description; 
			}
	
			set 
			{
				// Notification is raised only when the text actually changes.
				if (description != value)
				{
					description = value; 
					OnPropertyChanged(InfoChannel.DescriptionPropertyChangedEventArgs);
				}
			}
		}
		
		/// <summary>Gets or sets the ToolTip value of the channel.</summary>
		[Category("Channel")]
		[Description("Tooltip for channel. This can be as long as you want.")]
		[DefaultValue("")]
		public string ToolTip 
		{
			get 
			{
				return this.toolTip; 
			}
			
			set 
			{
				// Same rule as Description: an unchanged value raises no event.
				if (toolTip != value)
				{
					toolTip = value; 
					OnPropertyChanged(InfoChannel.ToolTipPropertyChangedEventArgs);
				}
			}
		}
		#endregion

		#endregion 
			
		#endregion Channel properties and methods.

		#region Object overrides
		/// <summary>Name of object.</summary>
	    /// <remarks>The name of the channel, (this must be unique in the application, which is enforced by Channels add routine),</remarks>
		[Description("Name of object.  This is used to identify the object from other objects.  E.G. in an Expression or in the Source property of a Dial.")]
		[Category("Object")]
		public new string Name 
		{
			// Hides the base Name only to carry its own designer attributes; it keeps the base
			// behavior and events.
			get 
			{
				return base.Name;
			} 

			set 
			{
			    base.Name = value;
			}
		}
		#endregion

	}
}
