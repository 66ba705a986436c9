/*
 * A Boolean channel that shows its value through two configurable texts, one for true and one for
 * false. The texts are saved and restored with the base channel state in both binary serialization
 * and XML properties, in each case after the base class has handled its own part. ToString picks a
 * text by comparing the current value with Values.False, and passes null and the shared
 * NotConnected marker through.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using CyveDex.Values;

namespace CyveDex.Channels {
	
	/// <summary>
	/// This class models a Boolean channel.
	/// Derived from InfoChannel.
	/// </summary>
    [Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference (ProjectNumber="P9790", ProjectName="CyveDex")]
	[ChangeRecord("1.0", "01 01 2003", "J. Carter", "Original version")]
	[DefaultProperty("Value")]
	[Serializable()]
	public class BooleanChannel : InfoChannel,
		IBooleanChannel, IInfoChannel, ISerializable,
			ILoggerChannel, IChannel, IConnectable, ILoggerChannelSource, IExchangeChannel  {
	
		/// <summary>
		/// The texts start as "True" and "False", matching the DefaultValue attributes on TrueText
		/// and FalseText, so a property grid shows them as unchanged until they are edited.
		/// </summary>
		string trueText = "True";
		string falseText = "False";
		
		public BooleanChannel() {
			
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			
			if (info == null)
				throw new ArgumentNullException ("info");
			
			base.GetObjectData (info, context);
			info.AddValue ("TrueText", trueText);
			info.AddValue ("FalseText", falseText);
		}

		protected BooleanChannel (SerializationInfo info, StreamingContext context) :
			base (info, context) {
			
			if (info == null)
				throw new ArgumentNullException ("info");
			
			// Field initializers run before the base constructor, so when a stream lacks TrueText
			// or FalseText the exception is only traced and any text not yet read keeps its
			// default.
			try {
				trueText = info.GetString ("TrueText");
				falseText = info.GetString ("FalseText");
			}
			catch (SerializationException e) {
				System.Diagnostics.Trace.WriteLineIf (Channel.traceSwitch.TraceWarning,
					e.Message, GetType().ToString());
			}
		} 

		/// <summary>
		/// Returns the inner text of the first child element with the given name, or null when
		/// there is none.
		/// </summary>
		private static string GetPropertyValue (string name, XmlNode node) {
		
			XmlNode child = node.SelectSingleNode(name);
			if (child != null)
				return child.InnerText;
			else
				return null;
		}
		
		public override void GetProperties(XmlWriter xmlWriter) {

			if (xmlWriter == null)
				throw new ArgumentNullException("xmlWriter");
				
			base.GetProperties(xmlWriter);
			xmlWriter.WriteElementString("TrueText", trueText);
			xmlWriter.WriteElementString("FalseText", falseText);
		}
		
		public override void SetProperties(XmlNode propertyNode) {


			if (propertyNode == null)
				throw new ArgumentNullException ("propertyNode");
			
			base.SetProperties(propertyNode);
			// A missing element yields null, which replaces the current text; unlike the property
			// setters, no change notification is raised here.
			trueText = GetPropertyValue ("TrueText", propertyNode);
			falseText = GetPropertyValue ("FalseText", propertyNode);
		}
		
		/// <summary>
		/// Converts the value of this Channel to a string.
		/// </summary>
		public override string ToString()
		{
			// A Boolean false compares equal to Values.False and shows falseText, while true
			// compares as 1 and shows trueText; the NotConnected check is by reference, so only
			// that shared instance prints its own text.
			if (Value == null)
				return "null";
			else if ((object)Value == (object)Values.Values.NotConnected)
				return Value.ToString();
			else if (Value.CompareTo(Values.Values.False) == 0)
				return falseText;
			else
				return trueText;
		}

		[Description("Text to display when value is true.")]
		[DefaultValue("True")]
		[Category("Boolean")]
		public string TrueText {
			get {
				return trueText;
			}
			set {
				if (trueText != value) {
					trueText = value;						
					OnPropertyChanged ("TrueText");
				}
			}
		}

		[Description("Text to display when value is false.")]
		[DefaultValue("False")]
		[Category("Boolean")]
		public string FalseText {
			get {
				return falseText;
			}
			set {
				if (falseText != value) {
					falseText = value;						
					OnPropertyChanged ("FalseText");
				}
			}
		}
	}
}
