using System;
using System.ComponentModel;
using CyveDex;
using CyveDex.Values;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace CyveDex.Channels {
	/// <summary>
	/// This class gets its value by reflecting another class.
	/// Used to alert Boolean attribute based gide components to a change of state in the system.
	/// </summary>
	[Reference (ProjectNumber="P9790", ProjectName="CyveDex")]
	[ChangeRecord("1.0", "05 10 2006", "J. Carter", "Original version")]
	[Copyright ("Copyright 2006 CyveDex Ltd.")]
	[DefaultProperty("ChannelName")]
	[Serializable()]
	public class BooleanPropertyChannel : BooleanChannel,
			IBooleanChannel, IInfoChannel, IChannel, IConnectable, ISerializable {

		/// <summary>
		/// This is the mirrored object. It changes only inside lock(this) in Connect and
		/// Disconnect.
		/// </summary>
		Object linkChannel;
		bool connected;
		string propertyName = "";
		string channelName = "";
		
		public BooleanPropertyChannel() {
			 
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData (SerializationInfo info, StreamingContext context) {
			if (info == null)
				throw new ArgumentNullException ("info");
			base.GetObjectData (info, context);
			info.AddValue ("PropertyName", propertyName);
			info.AddValue ("ChannelName", channelName);
		}
		
		protected BooleanPropertyChannel (SerializationInfo info, StreamingContext context) :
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
		
		[Description("Name of property to connect to.")]
		[Category("Property")]
		[DefaultValue("")]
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
		[Description("Name of the Channel containing the Property to connect to")]
		[DefaultValue("")]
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
			lock (this) {
				// The earlier handler and link are dropped before linking again, so repeated
				// Connect calls do not stack subscriptions or keep a stale link.
				if (linkChannel != null)
					linkChannel.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
				linkChannel = null;
				if (!string.IsNullOrEmpty(channelName)) {
					linkChannel = OnObjectSearch(channelName) as Object;
					if (linkChannel != null) {
						linkChannel.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
						// The current state is taken at once, without waiting for the next change
						// event.
						UpdateValue();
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
					Value = Values.Values.NotConnected;
					linkChannel = null;
					connected = false;
				}
			}
		}
		
		private void UpdateValue() {
			// The link is read once, so this runs safely when Disconnect clears it meanwhile.
			Object link = linkChannel;
			if (link == null)
				return;
			
			Type t = link.GetType();
			PropertyInfo p = t.GetProperty (propertyName);
			if (p == null)
				return;
			
			object v = p.GetValue (link, null);
			// Convert.ToBoolean treats non-zero numbers as true and accepts "True" or "False"
			// text. Other text throws, and null gives false.
			base.Value =  new Values.Boolean(System.Convert.ToBoolean(v));
		}
		
		private void OnPropertyChanged (object sender, PropertyChangedEventArgs args) {
					  
			if (args.PropertyName == propertyName)
				UpdateValue();		
		}

		[Category("Channel")]
		[Description ("The value of this channel. ")]
		public override Value Value {
			get {
				return base.Value;
			}
			set {
				// Only Boolean values are written back to the source property, when it exists.
				// Status texts are stored locally only.
				Object link = linkChannel;
				if (link != null) {
					Values.Boolean b = value as Values.Boolean;
					if (b != null) {
						Type t = link.GetType();

						PropertyInfo p = t.GetProperty (propertyName);
						if( p != null ){
							p.SetValue (link, b.ToBoolean(), null);
						}
					}
				}
				// This runs even when the write-back is skipped, so the local value always follows
				// the assignment.
				base.Value = value;
			}
		}
	}
	
}
