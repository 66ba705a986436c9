namespace CyveDex {
	using System.ComponentModel;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using System.Diagnostics;

	/// <summary>Base object for CyveDex.</summary>
	/// <remarks> The CyveDex population objects are (in the order that they should be created):
	/// <list type="bullet">
	/// <item>Values
	/// <list type="number">
	/// <item>Values.Value</item>
	/// <item>Values.Integer</item>
	/// <item>Values.Double</item>
	/// <item>Values.Text</item>
	/// <item>Values.Boolean</item>
	/// <item>Values.BooleanArray</item>
	/// <item>Values.Percentage</item>
	/// <item>Values.Time</item>
	/// <item>Values.HighLowText</item>
	/// </list>
	/// </item>
	/// <item>Channels
	/// <list type="number">
	/// <item>Channels.Channel</item>
	/// <item>Channels.InfoChannel</item>
	/// <item>Channels.IntegerChannel</item>
	/// <item>Channels.DoubleChannel</item>
	/// <item>Channels.TextChannel</item>
	/// <item>Channels.BooleanChannel</item>
	/// <item>Channels.BooleanArrayChannel</item>
	/// <item>Channels.PercentageChannel</item>
	/// <item>Channels.HighLowTextChannel</item>
	/// <item>Channels.ToggleChannel</item>
	/// <item>Channels.TimeChannel</item>
	/// </list>
	/// </item>
	/// <item>ChannelCollection</item>
	/// <item>BottomRightChannelCollection</item>
	/// </list></remarks>
	[ChangeRecord("1.0",  "01 01 2003", "P. Jones", "Original version")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[System.ComponentModel.DefaultProperty("Name")]	
	[System.Serializable]
	public class Object : ISerializable, IConnectable
	{
	/// <summary>Trace switch for channels.</summary>
	internal static TraceSwitch traceSwitch = new TraceSwitch("CyveDex.Channels", "Channels");

	/// <summary>
	/// Stays null when built by the parameterless constructor until Name is set or deserialization
	/// supplies it.
	/// </summary>
	private string objName;
	
	/// <summary>Run time PropertyChanged event handler.</summary>
	private PropertyChangedEventHandler propertyChangedHandler;

	/// <summary>Run time ObjectSearch event handler.</summary>
	private ObjectSearchEventHandler objectSearchHandler;
	
    /// <summary>Parameterless constructor required for serialization.</summary>
	public Object()
	{
	}

	/// <param name="name">The name of the object.</param>
	public Object(string name)
	{
		objName = name;
	}

    /// <summary>Serialization support.</summary>
	/// <remarks>Serialize methods are provided to support serialization.  They are not intended to be called directly.</remarks>
	/// <param name ="info"></param>
	/// <param name="context"></param>
	/// <exception cref="System.ArgumentNullException"/>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
		// Checked here as well as in derived overrides, because derived classes that call straight
		// to base still need the guard.
		if (info == null)
			throw new System.ArgumentNullException("info");
		
		// Only the name is stored at this level; derived classes add their own fields after
		// calling base.
		info.AddValue("Name", objName); 
    }

    /// <summary>Serialization support.</summary>
	/// <remarks>Serialize constructors are provided to support serialization.  They are not intended to be called directly.</remarks>
	/// <param name="info"></param>
	/// <param name="context"></param>
	/// <exception cref="System.ArgumentNullException"/>
	protected Object(SerializationInfo info, StreamingContext context)
	{
		if (info == null)
			throw new System.ArgumentNullException("info");

	    try 
		{
	        // A stream written without a "Name" entry throws SerializationException, which is
	        // caught below.
	        objName = info.GetString("Name"); 
	    }
		catch (SerializationException) 
		{
	        // A placeholder name replaces a missing one, so deserialization still succeeds and the
	        // object is never left nameless.
	        objName = "Name not saved"; 
	    }
	}

	/// <summary>Name of object.</summary>
	/// <remarks>This is used to identify the object from other objects.  E.G. in an Expression or in the Source property of a Dial </remarks>
	[System.ComponentModel.Category("Object")]
	[System.ComponentModel.Description("Name of object.  This is used to identify the object from other objects.  E.G. in an Expression or in the Source property of a Dial.")]
	public string Name 
	{
		get 
		{
			return objName;  
		} 

		set 
		{
			// Assigning the same name raises no event, so subscribers are not told about
			// non-changes.
			if (objName != value)
			{
				objName = value; 
				OnPropertyChanged("Name");
			}
		}
	}

    /// <summary>PropertyChanged event.</summary>
	/// <remarks>This event is fired when a property changes, so that aggregating objects can use this event to inform their UI that a property of one of the objects they aggregate has changed.</remarks>
	public event PropertyChangedEventHandler PropertyChanged 
	{
		// Synchronized accessors lock the instance, so concurrent add and remove cannot lose a
		// handler from the combined delegate.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add 
		{
			propertyChangedHandler = (PropertyChangedEventHandler) System.Delegate.Combine(propertyChangedHandler, value);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove 
		{
			propertyChangedHandler = (PropertyChangedEventHandler) System.Delegate.Remove(propertyChangedHandler, value);
		}
	}

    /// <summary>OnPropertyChanged.</summary>
	/// <remarks>If overriding this member please call (at key point in your property's code) <B>OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyname);</B></remarks>
	/// <param name="propertyName">Name of the property that will/has been changed.</param>
	protected virtual void OnPropertyChanged(string propertyName) 
	{
		// The handler is read once, so an unsubscribe on another thread between the check and
		// the call cannot leave it null.
		PropertyChangedEventHandler handler = propertyChangedHandler;
		if (handler != null)
			handler(this, new PropertyChangedEventArgs(propertyName));
	}

    /// <summary>OnPropertyChanged</summary>
	/// <remarks>Use this if there is a predefined PropertyChangedEventsArgs.</remarks>
	/// <param name="eventArgs">The eventArgs to use for the fire.</param>
	protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs) 
	{
		PropertyChangedEventHandler handler = propertyChangedHandler;
		if (handler != null)
			handler(this, eventArgs);
	}

	/// <summary>Connect the object.</summary>
	/// <remarks>This is called by CyveDex when the run mode is started, and is used to setup any communications that the object needs.
	/// Note.  That if your object is a DataChannel this is done from its parent <see cref="ChannelCollection"/></remarks>
	public virtual void Connect()
	{
	}

	/// <summary>An alternate mechanism of connecting the object.</summary>
	/// <remarks>This is useful for processing that needs another channel to be connected first (in which case that channel
	/// processes two connects and its second connect will then use Connect2).  If you do not need this facility then just define Connect2
	/// </remarks>
	public virtual void Connect2()
	{
	}

	/// <summary>Disconnect the object.</summary>
	/// <remarks>This is called by CyveDex when the run mode is stopped, and is used to disconnect any communications that the object needs.
	/// Note.  That, if your object is a DataChannel this is done from its parent <see cref="ChannelCollection"/>.
	/// By default CyveDex calls CollectionCollection.Disconnect (some objects will call CollectionCollection.Disconnect in their Disconnect, others don't depending
	/// on their requirement (e.g. GraphicCollection doesn't whilst PageCollection does)</remarks>
	public virtual void Disconnect()
	{
	}

	/// <summary>ObjectSearch event handler.</summary>
	public event ObjectSearchEventHandler ObjectSearch 
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { objectSearchHandler += value; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { objectSearchHandler -= value; }
	}

	/// <summary>Fires the ObjectSearch Event.</summary>
	/// <param name="objectName">Name of the object being searched for.</param>
	/// <returns>The object if found (or null) if not found.</returns>
	protected object OnObjectSearch(string objectName)
	{
		// Null or empty names and a missing handler all give null without raising the event.
		if (objectSearchHandler == null || objectName == null || objectName == "")
			return null;

		// When several handlers are attached, only the last one's return value comes back.
		return objectSearchHandler(objectName);	// Invoke delegates
	}

	/// <summary>Searches for an object.</summary>
	/// <param name="objectName">Name of the object to search for.</param>
	/// <returns>The object if found (or null) otherwise.</returns>
	public virtual object FindObject(string objectName)
	{
		// Leaf objects hold nothing to find; containers override this.
		return null;
	}

	/// <summary>Performs a deep search for an object. </summary>
	/// <param name="objectName">The name of the object to search for.</param>
	/// <returns>The object if found (or null) otherwise.</returns>
	/// <remarks>Default behaviour is to check locally then, if not found, to defer to the OnObjectSearch routine (to find the object elsewhere).
	/// CyveDex objects that are containers always use this routine to perform searches.</remarks>
	public virtual object SearchObject(string objectName)
	{
		return ChildrenOnObjectSearch(objectName);
	}

	/// <summary>For use by the children of a collection class.</summary>
	/// <param name="objectName">The name of the object to search for.</param>
	/// <returns>An object if found (or null) otherwise.</returns>
	protected object ChildrenOnObjectSearch(string objectName)
	{
		// Local lookup comes first; the outward search runs only on a miss, so a local name hides
		// an outer object of the same name.
		object resultObject = FindObject(objectName);

		if (resultObject == null)
			resultObject = OnObjectSearch(objectName);

		return resultObject;
	}

	}
}
