using System;
using System.Globalization;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Drawing;
using System.Xml;
using System.Runtime.Serialization;
using System.Security.Permissions;
using CyveDex.Logic;
using CyveDex.Values;

namespace CyveDex.Channels
{
	/// <summary>
	/// Numeric channels are used for interchange between components.
	/// </summary>
	[DefaultProperty("Value")]
	[ChangeRecord("1.0", "01 01 2003", "A. Developer", "Original version")]
	[ChangeRecord("1.1", "13 03 2003", "A. Developer", "Added serialization of decimalDigits")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Serializable]
	public class NumericChannel : InfoChannel, INumericChannel
	{
		/// <summary>
		/// The units of the channel's value.
		/// </summary>
		private string units = "";

		/// <summary>
		/// The minimum for the value of the channel.
		/// </summary>
		private double min;

		/// <summary>
		/// The maximum for the value of the channel.
		/// </summary>
		private double max = 100;

		/// <summary>
		/// The format of the channel's value.
		/// </summary>
		private string format = "N";

		/// <summary>
		/// Number of digits in the decimal part.
		/// </summary>
		private int decimalDigits = 2;

		/// <summary>
		/// Number format specification.
		/// </summary>
		private NumberFormatInfo info;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public NumericChannel()
		{
			// The current culture's number format is cloned, so setting NumberDecimalDigits on it
			// does not change the thread's shared culture settings.
			info = (NumberFormatInfo) NumberFormatInfo.CurrentInfo.Clone();
		}

		/// <summary>
		/// Exchange Property List.
		/// </summary>
		private string[] ExchangePropertyList = new string[] {
				"Units",
				"Minimum",
				"Maximum",
				"Format",
				"DecimalDigits"
			};	

		/// <summary>
		/// Populate the SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			base.GetObjectData(info, context);

			info.AddValue("Units", units);
			// Min and Max are stored as doubles but read back with GetString and StringToDouble,
			// so the round trip relies on SerializationInfo converting the double to a string.
			info.AddValue("Min", min);
			info.AddValue("Max", max);
			info.AddValue("Format", format);
			info.AddValue("DecimalDigits", decimalDigits);

		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">The SerializationInfo holding the data.</param>
		/// <param name="context">The source of this serialization.</param>
		protected NumericChannel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}

			//
			// Initialise the format switches.
			//

			this.info = (NumberFormatInfo) NumberFormatInfo.CurrentInfo.Clone();

			//
			// Collect the data from the SerializationInfo.
			//

			try
			{
				// If a key is missing, the fields after it keep their defaults and the failure is
				// only traced as a warning.
				units = info.GetString("Units");
				min = CyveDex.Convert.StringToDouble(info.GetString("Min"));
				max = CyveDex.Convert.StringToDouble(info.GetString("Max"));
				format = info.GetString("Format");
				decimalDigits = info.GetInt32("DecimalDigits");
			}
			catch (SerializationException se)
			{
				System.Diagnostics.Trace.WriteLineIf(Channel.traceSwitch.TraceWarning, se.Message, GetType().ToString());
			}

			// This runs after the try, so the format uses whatever decimalDigits value was
			// recovered, or the default of 2.
			this.info.NumberDecimalDigits = this.decimalDigits;
		}

		/// <summary>
		/// Conevenience function to add a property to an XML node.
		/// </summary>
		/// <param name="xmlWriter">The XmlWriter to write the property to.</param>
		/// <param name="name">The property name.</param>
		/// <param name="value">The property value.</param>
		private static void AddProperty(XmlWriter xmlWriter, String name, String value)
		{
			xmlWriter.WriteElementString(name, value);
		}

		/// <summary>
		/// Convenience function to get a property value from an XML node.
		/// </summary>
		/// <param name="name">The property name.</param>
		/// <param name="node">The node containing the property.</param>
		/// <returns>The property value, or null if it is not present.</returns>
		private static string GetPropertyValue(string name, XmlNode node)
		{
			// The name is used as an XPath expression relative to the node, so it must be a plain
			// element name.
			XmlNode propertyNode = node.SelectSingleNode(name);
			
			if (propertyNode != null)
			{
				return propertyNode.InnerText;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// Does the chanel support the specified property?
		/// </summary>
		/// <param name="name">The name of the xml node to set.</param>
		/// <returns>True if the channel supports the given property</returns>
		public override bool IsExchangeProperty(string name)
		{
			if (base.IsExchangeProperty(name))
			{
				return true;
			}
			else
			{
				foreach (string item in ExchangePropertyList)
				{
					if (item == name)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Get the property values from the channel.
		/// </summary>
		/// <param name="xmlWriter">The XmlWriter to write the properties to.</param>
		public override void GetProperties(XmlWriter xmlWriter)
		{
			if (xmlWriter == null)
			{
				throw new System.ArgumentNullException("xmlWriter");
			}

			base.GetProperties(xmlWriter);
			// A null Units or Format is written as an empty element.
			xmlWriter.WriteElementString("Units", units);
			// The numbers are written with the current culture and read back by System.Convert
			// without a provider, so both sides must use the same culture for the values to
			// round-trip.
			xmlWriter.WriteElementString("Minimum", min.ToString());
			xmlWriter.WriteElementString("Maximum", max.ToString());
			xmlWriter.WriteElementString("Format", format);
			xmlWriter.WriteElementString("DecimalDigits", decimalDigits.ToString());
		}

		/// <summary>
		/// Set the properties of the channel.
		/// </summary>
		/// <param name="propertyNode">The node containing the properties.</param>
		public override void SetProperties(XmlNode propertyNode)
		{
			if (propertyNode == null)
			{
				throw new ArgumentNullException("propertyNode");
			}

			base.SetProperties(propertyNode);

			// A missing Units or Format element sets the field to null, while a missing Minimum,
			// Maximum or DecimalDigits becomes 0, since Convert treats a null string as zero.
			units = GetPropertyValue("Units", propertyNode);
			min = System.Convert.ToDouble(GetPropertyValue("Minimum", propertyNode));
			max = System.Convert.ToDouble(GetPropertyValue("Maximum", propertyNode));
			format = GetPropertyValue("Format", propertyNode);
			// Like the DecimalDigits setter, this keeps info.NumberDecimalDigits in step, but
			// raises no change notification.
			decimalDigits = System.Convert.ToInt32(GetPropertyValue("DecimalDigits", propertyNode));
			info.NumberDecimalDigits = decimalDigits;
		}

		/// <summary>
		/// Return a string representation of the Value of this channel.
		/// </summary>
		/// <returns>String representation of the Value of this channel.</returns>
		public override string ToString()
		{
			if (Value == null)
			{
				return "null";
			}
			else
			{
				try
				{
					// The cast assumes Value implements IFormattable and throws
					// InvalidCastException otherwise; only FormatException is turned into text.
					return ((IFormattable)Value).ToString(format, info);
				}
				catch (FormatException e)
				{
					return e.Message;
				}
			}
		}

		/// <summary>
		/// Units of channel.  For example Kg or m².
		/// </summary>
		[Description("Units of channel.  For example Kg or m².")]
		[Category("Numeric")]
		[DefaultValue("")]
		public string Units
		{
			get
			{
				return units;
			}
			set
			{
				if (units != value)
				{
					units = value;
					OnPropertyChanged(UnitsPropertyChangedEventArgs);
				}
			}
		}
				
		/// <summary>
		/// Number of decimal places to display.
		/// </summary>
		[Description("Number of digits to display after the decimal point in fixed point or number formats.")]
		[Category("Numeric")]
		[DefaultValue(2)]
		public int DecimalDigits
		{
			get
			{
				return decimalDigits;
			}
			set
			{
				if (decimalDigits != value)
				{
					decimalDigits = value;
					// The cloned format info has to be kept in step, because ToString formats with
					// it and the "N" and "F" formats take their digit count from it.
					info.NumberDecimalDigits = decimalDigits;
					OnPropertyChanged("DecimalDigits");
				}
			}
		}	

		/// <summary>
		/// Minimum value of channel.  This is used to set the scales of display components
		/// such as the dial.  It will not limit the values accepted by this Channel.
		/// </summary>
		[Description("Minimum value of channel.  This is used to set the scales of display components such as the dial.  It will not limit the values accepted by this Channel.")]
		[Category("Numeric")]
		[DefaultValue(0)]
		public virtual double Minimum
		{
			get
			{
				return min;
			}
			set
			{
				// No check against Maximum and no equality test, so every set raises a change
				// event even when the value is the same.
				min = value;
				OnPropertyChanged("Minimum");
			}
		}

		/// <summary>
		/// Maximum value of channel.  This is used to set the scales of display components
		/// such as the dial.  It will not limit the values accepted by this Channel.
		/// </summary>
		[Description("Maximum value of channel.  This is used to set the scales of display components such as the dial.  It will not limit the values accepted by this Channel.")]
		[Category("Numeric")]
		[DefaultValue(100)]
		public virtual double Maximum
		{
			get
			{
				return max;
			}
			set
			{
				max = value;
				OnPropertyChanged("Maximum");
			}
		}

		/// <summary>
		/// Format for string representation of value. 
		/// </summary>
		[Category("Numeric")]
		[Description("Format of channel.  This is used to convert the value to text. Eg. C - Currency, E - Exponential, F - Fixed Point, G - General, N - Number, P - Percentage, X - Hexadecimal, O - Octal, 0.00 - Zero padding, #.## - Blank padding")]
		[DefaultValue("N")]
		public string Format
		{
			get
			{
				return format;
			}
			set
			{
				if (format != value)
				{
					format = value;
					OnPropertyChanged("Format");
				}
			}
		}
	}
}
