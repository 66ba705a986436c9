/*
 * Mirrors a numeric property of another object, found by name, as the value of this channel.
 * Connect looks the object up through OnObjectSearch, subscribes to its PropertyChanged event and
 * pulls the current value, and each later change notification for the named property pulls it
 * again. SetValue reads the property by reflection and stores it as a Values.Double, while
 * assigning Value pushes Double values back into the property. Disconnect unsubscribes and leaves
 * the channel showing NotConnected.
 */
using System;
using System.ComponentModel;
using CyveDex.Values;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace CyveDex.Channels {
	/// <summary>
	/// This class gets its value by reflecting another class.
	/// Used to link graphical components to the data in the system with changes 
	/// in underlying values being reflected onto the screen.
	/// </summary>
	[Reference (ProjectNumber="P9790", ProjectName="CyveDex")]
	[ChangeRecord("1.0", "05 10 2006", "J. Carter", "Original version")]
	[Copyright ("Copyright 2006 CyveDex Ltd.")]
	[DefaultProperty("ChannelName")]
	[ChangeRecord("2.0.0.1", "31 10 2007", "J. Carter", "Added SetValue to Connect.")]
	[Serializable()]
	public class NumericPropertyChannel : NumericChannel,
		INumericChannel, IInfoChannel, IChannel, IConnectable, ISerializable {

		/// <summary>
		/// The source object, null until Connect finds it and again after Disconnect.
		/// </summary>
		Object linkChannel;
		/// <summary>
		/// Tells Disconnect whether there is anything to undo; Connect sets it even when no source
		/// was found.
		/// </summary>
		bool connected;
		string propertyName = "";
		string channelName = "";
		
		public NumericPropertyChannel() {
			 
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException ("info");
			base.GetObjectData (info, context);
			info.AddValue ("PropertyName", propertyName);
			info.AddValue ("ChannelName", channelName);
		}
		
		protected NumericPropertyChannel (SerializationInfo info, StreamingContext context) :
		base (info, context){
			
			if (info == null)
				throw new ArgumentNullException ("info");

			try {
				propertyName = info.GetString ("PropertyName");
				channelName = info.GetString ("ChannelName");
			}
			catch (SerializationException e) {
				System.Diagnostics.Trace.WriteLineIf (Channel.traceSwitch.TraceWarning,
					e.Message, GetType().ToString());
			}
		} 
		
		[DefaultValue("")]
		[Description("Name of property to connect to.")]
		[Category("Property")]
		public string PropertyName {
			get {
				return propertyName;
			}
			set {
				if (propertyName != value) {
					propertyName = value;
					OnPropertyChanged("PropertyName");
				}
			}
		}
		
		[Category("Property")]
		[DefaultValue("")]
		[Description("Name of the Channel containing the Property to connect to")]
		public string ChannelName {
			get {
				return channelName;
			}
			set {
				if (channelName != value) {
					channelName = value;
					OnPropertyChanged("ChannelName");
				}
			}
		}
		
		
		public override void Connect() {
			
			base.Connect();
			// Connect and Disconnect hold the same lock, so a reconnect and a disconnect cannot
			// interleave their subscribe and unsubscribe steps; the event handler and the Value
			// setter run outside it.
			lock (this) {
				// Any earlier subscription is removed first, so calling Connect twice leaves a
				// single handler on the source.
				if (linkChannel != null)
					linkChannel.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				linkChannel = null;
				// With an empty ChannelName nothing is linked and the current value is left
				// unchanged.
				if (!string.IsNullOrEmpty(channelName)) {
					linkChannel = OnObjectSearch(channelName) as Object;
					if (linkChannel != null) {
						linkChannel.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
						SetValue();
					}
					else
						Value = Values.Values.NotConnected;		
				}
				connected = true;
			}
		}
		
		public override void Disconnect() {
			
			base.Disconnect();
			lock (this) {
				if (connected) {
					if (linkChannel != null)
						linkChannel.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					// NotConnected is a Text, not a Double, so setting it through the overridden
					// setter while the link is still set writes nothing back to the source.
					Value = Values.Values.NotConnected;
					linkChannel = null;
					connected = false;
				}
			}
		}
		
		private void OnPropertyChanged (object sender, PropertyChangedEventArgs args) {
					  
			if (args.PropertyName == propertyName)
				SetValue();		
		}
		
		private void SetValue() {
		
			// The link is read once, so a change event racing Disconnect finds it or nothing.
			Object link = linkChannel;
			if (link == null)
				return;
			Type t = link.GetType();
			PropertyInfo p = t.GetProperty (propertyName);
			if (p == null)
				return;
			object v = p.GetValue (link, null);
			base.Value =  new Values.Double(System.Convert.ToDouble(v));
		}
		
		[Category("Channel")]
		[Description ("The value of this channel. ")]
		public override Value Value {
			get {
				return base.Value;
			}
			set {
				// The boxed double is passed to the property without conversion, so the target
				// property must take a double; if the source then raises PropertyChanged for it,
				// SetValue reads the same value back.
				if (linkChannel != null) {
					Values.Double d = value as Values.Double;
					if (d != null) {
						Type t = linkChannel.GetType();
						PropertyInfo p = t.GetProperty (propertyName);
						if (p != null)
							p.SetValue (linkChannel, d.ToDouble(), null);
					}
				}
				base.Value = value;
			}
		}
	}
	
		
}
