namespace CyveDex.Channels
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
    using System.Reflection;

	/// <summary>
	/// Allows one part of the application to interface to a set of properties in another part of the application.
	/// </summary>
	[ChangeRecord("1.0", "05 10 2006", "J. Smith", "Original version"),
	Copyright("Copyright 2006 CyveDex Ltd."),
	Reference(ProjectName="CyveDex", ProjectNumber="P9790")]
	[global::System.ComponentModel.DefaultProperty("ChannelName")]
	[Serializable()]
	public class TextPropertyChannel : TextChannel, ISerializable
	{
		/// <summary>
		/// Constructs a TextPropertyChannel.
		/// </summary>
		public TextPropertyChannel() : base()
		{
		}

		/// <summary>
		/// Implementation of the ISerializable Interface.
		/// </summary>
		/// <remarks>
		/// Delegates to BaseClass.
		/// Used during save tests for comparison.
		/// </remarks>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// base.GetObjectData runs first so the base fields are written before this class adds
			// its two names.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			base.GetObjectData(info, context);

			info.AddValue("PropertyName", this.propertyName);
			info.AddValue("ChannelName", this.channelName);
		}

		/// <summary>
		/// Implementation of the ISerializable Interface. The deserialization constructor.
		/// </summary>
		protected TextPropertyChannel(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Older saved data may lack these names. The warning is traced and the fields keep the
			// values given below, empty strings by default.
			try
			{
				this.propertyName = info.GetString("PropertyName");
				this.channelName = info.GetString("ChannelName");
			}
			catch(SerializationException ex)
			{
				System.Diagnostics.Trace.WriteLineIf(CyveDex.Channels.Channel.traceSwitch.TraceWarning, ex.Message, this.GetType().ToString());
			}
		}

		/// <summary>
		/// Name of property to connect to. Use this Property to set or get the name.
		/// </summary>
		[Category("Property"),
		DefaultValue(""),
		Description("Name of property to connect to.")]
		public string PropertyName
		{ 
			get { return this.propertyName; }
			set
			{
				if (propertyName != value)
				{
					this.propertyName = value;
					this.OnPropertyChanged("PropertyName");
				}
			}
		}

		/// <summary>
		/// Name of the Channel containing the Property to connect to. 
		/// Use this Property to set or get the channel name.
		/// </summary>
		[Category("Property"),
		DefaultValue(""),
		Description("Name of the Channel containing the Property to connect to")]
		public string ChannelName
		{ 
			get { return this.channelName; }
			set 
			{
				if (channelName != value)
				{
					this.channelName = value;
					this.OnPropertyChanged("ChannelName");
				}
			}
		}

		/// <summary>
		/// Make connection.
		/// </summary>
		public override void Connect()
		{
 			base.Connect();
			// The old subscription is removed first so calling Connect again does not leave a
			// second handler on the previous channel.
			lock (this)
			{
                if (linkChannel != null)
                {
                    linkChannel.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
                }
                linkChannel = null;
                if (!string.IsNullOrEmpty(channelName))
                {
                   // Anything found that is not an CyveDex.Object leaves linkChannel null,
                   // and the value becomes NotConnected.
                   linkChannel = OnObjectSearch(channelName) as CyveDex.Object;
                    if (linkChannel != null)
                    {
                        linkChannel.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
                        UpdateValue();
                    }
                    else
                    {
                        this.Value = CyveDex.Values.Values.NotConnected;
                    }
                }
                // With an empty channelName no link is made, yet the channel is still marked
                // connected.
                connected = true;
            }
		}

		/// <summary>
		/// Disconnect from source of data.
		/// </summary>
		public override void Disconnect()
		{
			base.Disconnect();
			lock(this)
			{
				if (connected)
				{
                    if (linkChannel != null)
                    {
                        // The handler is removed before linkChannel is cleared, so the old channel
                        // no longer holds a reference to this channel.
                        linkChannel.PropertyChanged -= new PropertyChangedEventHandler(this.OnPropertyChanged);
                    }
                    linkChannel = null;
                    this.Value = CyveDex.Values.Values.NotConnected;
                    connected = false;
				}
			}
		}

         /// <summary>
        /// Reads the value from the linked Object Channel and assigns it to this channel.
        /// </summary>
        private void UpdateValue()
        {
            CyveDex.Object link = linkChannel;
            if (link == null) return;

            System.Type type = link.GetType();
            // Reflection finds public instance properties only; a missing name leaves the current
            // value unchanged.
            System.Reflection.PropertyInfo info = type.GetProperty(propertyName);
            if (info == null) return;

            object temp = info.GetValue(link, null);
            // The property value is mirrored as text, and a null property value becomes an empty
            // string.
            base.Value = new CyveDex.Values.Text(Convert.ToString(temp));
        }

        /// <summary>
        ///  When the property of the linked Channel changes, then change our value to match.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Changes to other properties of the linked channel are ignored.
            if (args.PropertyName == this.propertyName)
            {
                UpdateValue();
            }
        }
		/// <summary>
		/// The value of this channel. This is the value to test.
		/// </summary>
		[
		Category("Channel"),
		Description("The value of this channel. ")
		]
		public override CyveDex.Values.Value Value
		{
			get
			{ 
                return base.Value;
			}
			set
			{
                // Text values are written back to the linked property as strings, when it exists
                // and can be written; if the set is refused with an ArgumentException, it is
                // traced. The local value is updated in every case.
                CyveDex.Object link = linkChannel;
                if (link != null)
                {
                    CyveDex.Values.Text text = value as CyveDex.Values.Text;
                    if (text != (CyveDex.Values.Text)null)
                    {
                        System.Type type = link.GetType();
                        System.Reflection.PropertyInfo info = type.GetProperty(propertyName);
                        if (info != null && info.CanWrite)
                        {
                            try
                            {
                                info.SetValue(link, text.ToString(), null);
                            }
                            catch (System.ArgumentException ex)
                            {
                                System.Diagnostics.Trace.WriteLineIf(CyveDex.Channels.Channel.traceSwitch.TraceWarning, "Set '" + this.propertyName + "' : " + ex.Message, this.GetType().ToString());
                            }
                        }
                    }
                }
                // This assignment runs whether or not the write-back happened, and for values that
                // are not Text too.
                base.Value = value;
            }
		}

        private CyveDex.Object linkChannel = null;

        private bool connected = false;
		private string propertyName = "";

		private string channelName = "";
	}
}
