namespace CyveDex.Channels 
{
	using Microsoft.Win32;
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	
	using CyveDex.Values;

	/// <summary>Channel Object</summary>
	[ChangeRecord("1.0",  "01 01 2003", "P. Jones", "Original version")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[DefaultProperty("Value")]	
	[System.Serializable]
	public class Channel : CyveDex.Object, ISerializable, IPlayerChannel, ILoggerChannel, ILoggerChannelSource
	{
		/// <summary>Simple trace switch for this object, used for debugging during development.</summary>
		internal static TraceSwitch traceSwitch = new TraceSwitch("CyveDex.Channels", "Channels");

		#region Class member variables

		#region PropertyChangedEventArgs
		// predefined property changed event args to make the code less cumbersome and run
		// faster.
		private static PropertyChangedEventArgs valuePropertyChangedEventArgs = new PropertyChangedEventArgs("Value");
	    /// <summary>
	    /// Cached args are shared by every channel instance, so handlers must not rely on their
	    /// identity.
	    /// </summary>
	    private static PropertyChangedEventArgs descriptionPropertyChangedEventArgs = new PropertyChangedEventArgs("Description");
		private static PropertyChangedEventArgs toolTipPropertyChangedEventArgs = new PropertyChangedEventArgs("ToolTip");
		private static PropertyChangedEventArgs unitsPropertyChangedEventArgs = new PropertyChangedEventArgs("Units");
		private static PropertyChangedEventArgs lowLowPropertyChangedEventArgs = new PropertyChangedEventArgs("LowLow");
		private static PropertyChangedEventArgs lowPropertyChangedEventArgs = new PropertyChangedEventArgs("Low");
		private static PropertyChangedEventArgs normalPropertyChangedEventArgs = new PropertyChangedEventArgs("Normal");
		private static PropertyChangedEventArgs highPropertyChangedEventArgs = new PropertyChangedEventArgs("High");
		private static PropertyChangedEventArgs highHighPropertyChangedEventArgs = new PropertyChangedEventArgs("HighHigh");
		private static PropertyChangedEventArgs normalColorPropertyChangedEventArgs = new PropertyChangedEventArgs("NormalColor");
		private static PropertyChangedEventArgs lowLowColorPropertyChangedEventArgs = new PropertyChangedEventArgs("LowLowColor");
		private static PropertyChangedEventArgs lowColorPropertyChangedEventArgs = new PropertyChangedEventArgs("LowColor");
		private static PropertyChangedEventArgs highColorPropertyChangedEventArgs = new PropertyChangedEventArgs("HighColor");
		private static PropertyChangedEventArgs highHighColorPropertyChangedEventArgs = new PropertyChangedEventArgs("HighHighColor");
		private static PropertyChangedEventArgs colorPropertyChangedEventArgs = new PropertyChangedEventArgs("Color");
#endregion PropertyChangedEventArgs

		#region Channel values

		/* the data channels value, this is defaulted to NotConnected. */
		private Value objVal = Values.NotConnected;
		
		#endregion

		#region IPlayerChannel playCount
		/// <summary>
		/// Counts nested PlayStart calls; while it is above zero, Value returns playValue and live
		/// changes raise no events.
		/// </summary>
		private int playCount;
		#endregion

		#region IPlayerChannel playValue
		/// <summary>
		/// Holds the last value given by PlaySetValue and is returned by Value only during
		/// playback.
		/// </summary>
		private Value playValue;
		#endregion

		#region ValueChanged
		/// <summary>Run time property changed event handler.</summary>
		private ValueChangedEventHandler valueChangedHandler;
		#endregion
		
		#region ChannelLog
		private LogValueChangedEventHandler logHistoricalValueChangedHandler;
		private LogValueChangedEventHandler logValueChangedHandler;
		/// <summary>
		/// Defaults to true so live changes reach LogValueChanged unless a caller turns logging
		/// off.
		/// </summary>
		private bool logLiveValues = true;
		private HistoricalCompleteEventHandler historicalCompleteHandler;
		#endregion


		#endregion Class member variable

        #region Properties and Methods

		/// <summary>Parameterless constructor.</summary>
		public Channel()
		{
		}

        #region Object overrides
        /// <summary>Serialization support.</summary>
		/// <remarks>Serialize methods are provided to support serialization.  They are not intended to be called directly.</remarks>
		/// <param name ="info"></param>
		/// <param name="context"></param>
		/// <exception cref="System.ArgumentNullException"/>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// No channel-specific state is serialized here, so the value and playback state are
			// not persisted.
			base.GetObjectData(info, context);
		}

		/// <summary>Serialization support.</summary>
		/// <remarks>Serialization constructors are provided to support serialization.  They are not intended to be called directly.</remarks>
		/// <param name="info"></param>
		/// <param name="context"></param>
		/// <exception cref="System.ArgumentNullException"/>
		protected Channel(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>Turns the channels value into a string, if the channels value is null returns string "null".</summary>
		/// <remarks>This method will not work if any processing of the channels value needs to be done, in which case an override is needed, for example Time channels
		/// would override this method so that they can turn their hours and minutes into a string.</remarks>
        /// <returns>String of the Channels value.</returns>
        public override string ToString()
		{
			// Null is reported as the text "null" instead of throwing.
			if (this.RawValue == null)
				return "null";

			return this.RawValue.ToString();
		}

        /// <summary>Turns the channels value into a string, if the channels value is null returns string "null".</summary>
		/// <param name="format">format</param>
		/// <param name="info">IFormatProvider</param>
        /// <returns>String</returns>
        public string ToString(string format, IFormatProvider info)
		{
			// Unlike ToString(), this throws NullReferenceException when the raw value is null.
			return this.RawValue.ToString(format,info);
		}
        #endregion Object overrides.

        #region Channel properties and methods.
        #region Protected Members
		
		/// <summary>Gets or sets the raw value of the channel.  </summary>
		/// <remarks> This property for use by derived channel classes.  Its use allows derived classes to use their own value system
		/// but in continuing to use the standard Value property actually store that value as a standard Value channel value.
		/// This gives LIM backward compatibility.</remarks>
		protected Value RawValue 
		{
			// Derived channels read their stored value through this and not through Value, which
			// returns the playback value while playing.
			get 
			{
				return this.objVal; 
			} 
			
			set 
			{
				// Setting this raises no events; the Value setter handles notification.
				objVal= value; 
			}
		}
		
		#region PropertyChanged event args

		/// <summary>Gets a channels value PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels value.</summary>
	    public static PropertyChangedEventArgs ValuePropertyChangedEventArgs
		{
			get
			{
				// Shared across all channels, so it is never mutated.
				return valuePropertyChangedEventArgs;
			}
		}


	
		/// <summary>Gets a channels Description PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels Description.</summary>
		public static PropertyChangedEventArgs DescriptionPropertyChangedEventArgs
		{
			get
			{
				return descriptionPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels ToolTip PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels ToolTip.</summary>
		public static PropertyChangedEventArgs ToolTipPropertyChangedEventArgs
		{
			get
			{
				return toolTipPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels Units PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels Units.</summary>
		public static PropertyChangedEventArgs UnitsPropertyChangedEventArgs
		{
			get
			{
				return unitsPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels LowLow PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels LowLow.</summary>
		public static PropertyChangedEventArgs LowLowPropertyChangedEventArgs
		{
			get
			{
				return lowLowPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels Low PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels Low.</summary>
		public static PropertyChangedEventArgs LowPropertyChangedEventArgs
		{
			get
			{
				return lowPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels Normal PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels Normal.</summary>
		public static PropertyChangedEventArgs NormalPropertyChangedEventArgs
		{
			get
			{
				return normalPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels High PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels High.</summary>
		public static PropertyChangedEventArgs HighPropertyChangedEventArgs
		{
			get
			{
				return highPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels HighHigh PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels HighHigh.</summary>
		public static PropertyChangedEventArgs HighHighPropertyChangedEventArgs
		{
			get
			{
				return highHighPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels NormalColor PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels NormalColor.</summary>
		public static PropertyChangedEventArgs NormalColorPropertyChangedEventArgs
		{
			get
			{
				return normalColorPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels LowLowColor PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels LowLowColor.</summary>
		public static PropertyChangedEventArgs LowLowColorPropertyChangedEventArgs
		{
			get
			{
				return lowLowColorPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels LowColor PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels LowColor.</summary>
		public static PropertyChangedEventArgs LowColorPropertyChangedEventArgs
		{
			get
			{
				return lowColorPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels HighColor PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels HighColor.</summary>
		public static PropertyChangedEventArgs HighColorPropertyChangedEventArgs
		{
			get
			{
				return highColorPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels HighHighColor PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels HighHighColor.</summary>
		public static PropertyChangedEventArgs HighHighColorPropertyChangedEventArgs
		{
			get
			{
				return highHighColorPropertyChangedEventArgs;
			}
		}

		/// <summary>Gets a channels Color PropertyChangedEventArgs to be used in the channels OnPropertyChanged member for registration of
		/// changes in the  channels Color.</summary>
	    public static PropertyChangedEventArgs ColorPropertyChangedEventArgs
		{
			get
			{
				return colorPropertyChangedEventArgs;
			}
		}
		#endregion PropertyChanged event args

		#endregion 

		#region Public Members

		#region Value

		/// <summary>Gets or sets the channels value (overridable).</summary>
		/// <remarks>If a derived channel needs to override the Value property then this is achieved by overriding the RawValue property (above).  Although this property
		/// is marked overridable it should perform no function once  RawValue is overridden (aside from perhaps a constant result).</remarks>
		[Description("Value of channel.")]
		[Category("Channel")]
		public virtual Value Value 
		{
			get 
			{
				// Playback takes precedence over the live value for every reader for as long as
				// any PlayStart is unmatched.
				if (this.playCount > 0) 
					return this.playValue; 

				return this.RawValue;
			} 
			
			set 
			{
				// Null to null counts as no change, so no event is raised.
				if (RawValue == null && value == null) // don't do anything
					return;

				// If one side is null (and we're here, then one side is not null.  in this case we must change.
				if ((RawValue == null && value != null) || (RawValue != null && value == null))
				{
					// Live updates are still stored during playback so that the current value is
					// correct once playback stops.
					RawValue = value;
					// During playback, notifications are suppressed because listeners are being
					// shown playValue.
					if (playCount <= 0)
					{
						OnValueChanged(value);
						OnPropertyChanged(Channel.ValuePropertyChangedEventArgs);
					}
					return;
				}
				
				// the data is of another type, so it is replaced unless it is the very same object.
				if (RawValue.GetType() != value.GetType())
				{
					// Reached only when the types differ, which rules out being the same object;
					// as written, this check never returns.
					if (System.Object.ReferenceEquals(RawValue, value)) 
						return;

					// A value of a different type is always treated as a change, even if it would
					// compare equal numerically.
					RawValue = value;

					if (playCount <= 0)
					{
						OnValueChanged(value);
						OnPropertyChanged(Channel.ValuePropertyChangedEventArgs);
					}
					return;
				}
				else if (!RawValue.Equals(value))
				{
					// Equality goes through Value.Equals and the == operator, so for most
					// subclasses without their own override, two distinct objects of the same type
					// compare unequal and trigger an event.
					RawValue = value;

					if (playCount <= 0)
					{
						OnValueChanged(value);
						OnPropertyChanged(Channel.ValuePropertyChangedEventArgs);
					}
				}
				
			}
		}

		#endregion
		
		#region IPlayerChannel interface members implementation
		/// <summary>Set the play value.</summary>
        /// <param name="newValue">New value to set.</param>
		void IPlayerChannel.PlaySetValue(CyveDex.Values.Value newValue) 
		{
			// Stored even when not playing, so a value set before PlayStart is used once playback
			// begins.
			this.playValue = newValue;
			// Events for playback values are raised only while playback is active.
			if (this.playCount > 0) 
			{
				OnValueChanged(playValue);
				OnPropertyChanged(Channel.ValuePropertyChangedEventArgs);
			}
		}

		/// <summary>Play start interface member.</summary>
		void IPlayerChannel.PlayStart()
		{
			// Calls nest: each PlayStart needs a matching PlayStop before live values show again.
			this.playCount++;
		}

		/// <summary>Play stop interface member.</summary>
		void IPlayerChannel.PlayStop()
		{
			// No lower bound is enforced; an extra PlayStop pushes the count below zero, and the
			// next PlayStart then does not resume playback.
			this.playCount--;
		}
		#endregion

		#region ValueChanged

		/// <summary>ValueChanged event</summary>
		[System.ComponentModel.Description("Event fired when channel value changes is detected.")]
		public event ValueChangedEventHandler ValueChanged 
		{
			// Locking the instance keeps concurrent subscription changes from losing handlers.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add 
			{
				valueChangedHandler += value;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove 
			{
				valueChangedHandler -= value;
			}
		}
		
		/// <summary>Invokes any ValueChanged event delegate.</summary>
		/// <param name="newVal">New value of the channel</param>
		protected void OnValueChanged(CyveDex.Values.Value newVal) 
		{
			
			// The ValueChanged listeners are run before the log is written.
			if (valueChangedHandler != null)
				valueChangedHandler(this, newVal);

			// Live values are stamped with local DateTime.Now when they are raised, not with the
			// time the reading was taken.
			if (logValueChangedHandler != null && logLiveValues == true)
				logValueChangedHandler(this, new LogValue(newVal, System.DateTime.Now));
		}
		#endregion



		#region ILoggerChannel members



		/// <summary>
		/// This base implementation has no history to replay, so it only reports completion at
		/// once.
		/// </summary>
		void CyveDex.Channels.ILoggerChannel.GetHistoricalData() 
		{
			if (this.historicalCompleteHandler != null)
				this.historicalCompleteHandler(this, new HistoricalCompleteEventArgs());
		}

		/// <summary>LogValueChangedHistorical event</summary>
		[System.ComponentModel.Description("Event fired when there is a change when channel's historical log value is collected.")]
		public event LogValueChangedEventHandler LogHistoricalValueChanged 
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add 
			{
				logHistoricalValueChangedHandler += value;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove 
			{
				logHistoricalValueChangedHandler -= value;
			}
		}

		/// <summary>LogValueChanged event</summary>
		[System.ComponentModel.Description("Event fired when there is a change when channel logs a logvalue (including live value changes).")]
		public event LogValueChangedEventHandler LogValueChanged 
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add 
			{
				logValueChangedHandler += value;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove 
			{
				logValueChangedHandler -= value;
			}
		}
		/// <summary>Invokes any LogValueChanged event delegate.</summary>
		/// <param name="logValue">Value of the log</param>
		/// <param name="timeStamp">Time of log</param>
		protected void OnLogValueChanged(int logValue, System.DateTime timeStamp) 
		{
			// The integer is wrapped as an Integer value before being logged.
			if (this.logValueChangedHandler != null)
				this.logValueChangedHandler(this, new LogValue(new Integer(logValue), timeStamp));
		}
		/// <summary>Invokes any LogValueChanged event delegate.</summary>
		/// <param name="logValue">Value of the log</param>
		/// <param name="timeStamp">Time of log</param>
		protected void OnLogValueChanged(CyveDex.Values.Value logValue, System.DateTime timeStamp) 
		{
			// The Value is logged as it is, keeping its own type.
			if (this.logValueChangedHandler != null)
				this.logValueChangedHandler(this, new LogValue(logValue, timeStamp));
		}
		/// <summary>Invokes any LogValueChanged event delegate.</summary>
		/// <param name="logValue">Value of the log</param>
		/// <param name="timeStamp">Time of log</param>
		protected void OnLogValueChanged(string logValue, System.DateTime timeStamp) 
		{
			// Wraps the text in a Text value so that loggers receive a uniform LogValue.
			if (this.logValueChangedHandler != null)
				this.logValueChangedHandler(this, new LogValue(new Text(logValue), timeStamp));
		}
		/// <summary>Invokes any LogValueChanged event delegate.</summary>
		/// <param name="logValue">Value of the log</param>
		/// <param name="timeStamp">Time of log</param>
		protected void OnLogValueChanged(double logValue, System.DateTime timeStamp) 
		{
			// Wraps the number in CyveDex.Values.Double, which is written out in full to avoid
			// System.Double.
			if (this.logValueChangedHandler != null)
				this.logValueChangedHandler(this, new LogValue(new CyveDex.Values.Double(logValue), timeStamp));
		}
		/// <summary>Invokes any LogValueChanged event delegate.</summary>
		/// <param name="logValue">Value of the log</param>
		/// <param name="timeStamp">Time of log</param>
		protected void OnLogValueChanged(bool logValue, System.DateTime timeStamp) 
		{
			// Uses CyveDex.Values.Boolean, not System.Boolean, for the same reason.
			if (this.logValueChangedHandler != null)
				this.logValueChangedHandler(this, new LogValue(new CyveDex.Values.Boolean(logValue), timeStamp));
		}

		/// <summary>if set true then if live data is logged through the LogValueChanged event.</summary>
		bool ILoggerChannelSource.LogLiveValues
		{
			get
			{
				return logLiveValues;
			}

			set
			{
				// Explicit interface form; it shares the field and change event with the protected
				// property below.
				if (logLiveValues != value)
				{
					logLiveValues = value;
					this.OnPropertyChanged("LogLiveValues");
				}
			}
		}

		/// <summary>if set true then if live data is logged through the LogValueChanged event.</summary>
		[System.ComponentModel.Description("If set true then if live data is logged through the LogValueChanged event.")]
		[System.ComponentModel.DefaultValue(true)]
		protected bool LogLiveValues
		{
			get
			{
				return logLiveValues;
			}

			set
			{
				// A notification is raised only on a real change.
				if (logLiveValues != value)
				{
					logLiveValues = value;
					this.OnPropertyChanged("LogLiveValues");
				}
			}
		}

		/// <summary>HistoricalComplete event</summary>
		[System.ComponentModel.Description("Event fired when there is channel has returned all data historically logged by a call to ChannelLog.LogCollection.")]
		public event HistoricalCompleteEventHandler HistoricalComplete 
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add 
			{
				historicalCompleteHandler += value;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove 
			{
				historicalCompleteHandler -= value;
			}
		}
		/// <summary>Invokes any OnLogHistoricalValueChanged event delegate.</summary>
		/// <param name="newVal">The historical log value.</param>
		protected void OnLogHistoricalValueChanged(CyveDex.Values.LogValue newVal) 
		{
			
			// Historical values go to a separate event, so they are not mixed with live logging.
			if (this.logHistoricalValueChangedHandler != null)
				this.logHistoricalValueChangedHandler(this, newVal);
		}

		/// <summary>Invokes any OnHistoricalComplete event delegate.</summary>
		protected virtual void OnHistoricalComplete(HistoricalCompleteEventArgs e) 
		{ 
			// Virtual so derived channels can add work when a historical fetch completes.
			if (this.historicalCompleteHandler != null) 
				this.historicalCompleteHandler(this, e); 
		}

		/// <summary>Fires the LogValueChanged Event.</summary>
		/// <param name="newVal">Logvalue of which the log is made.</param>
		void ILoggerChannelSource.LogValueChanged(CyveDex.Values.LogValue newVal) 
		{
			// Lets an outside source inject log entries; this ignores LogLiveValues, unlike
			// OnValueChanged.
			if (logValueChangedHandler != null)
				this.logValueChangedHandler(this, newVal);
		}

		#endregion


		#endregion Public Members

		#endregion Channel properties and methods.

		#endregion Properties and Methods
			}
}
