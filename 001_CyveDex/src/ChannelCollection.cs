using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Diagnostics;


namespace CyveDex {
	/// <summary>
	/// ChangeRecord is an attribute class that can be applied multiple times to a class or 
	/// attribute.  It holds information about changes to the object.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
	public sealed class ChangeRecordAttribute : Attribute {
		private string date;
		private string version;
		private string description;
		private string author;

		/// <summary>
		/// ChangeRecord(version, date, author, description) 
		/// </summary>
		/// <param name="version">Version of the change.</param>
		/// <param name="date">Date of the change.</param>
		/// <param name="author">Author of the change.</param>
		/// <param name="description">Description of the change.</param>
		public ChangeRecordAttribute(string version, string date, string author, string description) {
			this.author = author;
			this.date = date;
			this.version = version;
			this.description = description;
		}

		/// <summary>
		/// Gets the date of the change.
		/// </summary>
		public string Date {
			get {
				return date;
			}
		}

		/// <summary>
		/// Gets the version of the change.
		/// </summary>
		public string Version {
			get {
				return version;
			}
		}

		/// <summary>
		/// Gets a description of the change.
		/// </summary>
		public string Description {
			get {
				return description;
			}
		}
		
		/// <summary>
		/// Gets the author of the change.
		/// </summary>
		public string Author {
			get {
				return author;
			}
		}
	}

	/// <summary>
	/// Copyright is an attribute class with allows multiple attributes to be attached
	/// to an object.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
	public sealed class CopyrightAttribute : Attribute {
		private string message;

		/// <summary>
		/// Copyright(message) 
		/// </summary>
		/// <param name="message">Copyright message.</param>
		public CopyrightAttribute(string message) {
			this.message = message;
		}

		/// <summary>
		/// Gets the copyright message.
		/// </summary>
		public string Message {
			get {
				return message;
			}
		}
	}


	/// <summary>
	/// Reference is an attribute class that can be applied multiple times to a class or 
	/// attribute.  It holds project and document reference information for the object.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
	public sealed class ReferenceAttribute : Attribute {
		private string projectNumber;
		private string projectName;
		private string documentReference;
		private string documentName;

		/// <summary>
		/// Creates an instance of a ReferenceAttribute.
		/// </summary>
		public ReferenceAttribute() {
		}

		/// <summary>
		/// Gets or sets the project number.
		/// </summary>
		public string ProjectNumber {
			get {
				return projectNumber;
			}
			set {
				projectNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the project name.
		/// </summary>
		public string ProjectName {
			get {
				return projectName;
			}
			set {
				projectName = value;
			}
		}

		/// <summary>
		/// Gets or sets the document reference.
		/// </summary>
		public string DocumentReference {
			get {
				return documentReference;
			}
			set {
				documentReference = value;
			}
		}

		/// <summary>
		/// Gets or sets the document name.
		/// </summary>
		public string DocumentName {
			get {
				return documentName;
			}
			set {
				documentName = value;
			}
		}	
	}

	/// <summary>
	/// Summary description for ChannelCollection.
	/// </summary>
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[ChangeRecord("1.0", "01 01 2003", "A. Developer", "Original version")]
	[ChangeRecord("1.0", "17 02 2003", "A. Developer", "Added IConnectable, Rename methods and renamed to ChannelCollection from ObjectCollection")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[Serializable]
	public class ChannelCollection : SortedList, ISerializable, IConnectable	{
		private ObjectSearchEventHandler	objectSearchEvent;
		private PropertyChangedEventHandler	propertyChanged;
		private string[]					alternateNames;
		private bool						enabled = true;
		
		/// <summary>
		/// One switch shared by every collection, set through the "CyveDex.ChannelCollection" name.
		/// </summary>
		private static TraceSwitch traceSwitch = new TraceSwitch("CyveDex.ChannelCollection", "CyveDex.ChannelCollection");

		/// <summary>
		/// Empty constructor.
		/// </summary>
		public ChannelCollection()	{
		}

		/// <summary>
		/// ISerializable implementation.
		/// </summary>
		/// <param name="info">Serialisation Information</param>
		/// <param name="context">Streaming Context</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
			if(info == null) {
				throw new ArgumentNullException("info");
			}
			
			// Items are stored under their own keys next to these two fixed names, so a channel
			// named "Enabled" or "AlternateNames" would clash with them.
			info.AddValue("Enabled", enabled);
			info.AddValue("AlternateNames", alternateNames);
			for(int i=0 ; i < Count ; i++) {
				info.AddValue((string) GetKey(i), GetByIndex(i));
			}
		}

		/// <summary>
		/// Create an instance of object from serialised data.
		/// </summary>
		/// <param name="info">Serialisation Information</param>
		/// <param name="context">Streaming Context</param>
		protected ChannelCollection(SerializationInfo info, StreamingContext context) {
			if(info == null) {
				throw new ArgumentNullException("info");
			}
			
			try {
				enabled = info.GetBoolean("Enabled");
				// A missing entry leaves Enabled true and AlternateNames null.
				alternateNames = info.GetValue("AlternateNames", typeof(string[])) as string[];
			} catch (SerializationException ex) {
				Trace.WriteLineIf(traceSwitch.TraceWarning, ex.Message, GetType().ToString());
			}

			SerializationEntry entry;
			SerializationInfoEnumerator sie = info.GetEnumerator();
			
			// The reader walks every entry; only Object entries are taken as channels, so the
			// fixed entries and null items are skipped.
			while(sie.MoveNext()) {
				entry = sie.Current;
				if(entry.Value is Object) {
					// The key-and-object Add is used here, so it sets the name from the key and
					// subscribes the search handler as well; the line below subscribes a second
					// time.
					Add(entry.Name, entry.Value);
					
					((Object)entry.Value).ObjectSearch += new ObjectSearchEventHandler(Children_OnObjectSearch);
				}
			}
		}

		/// <summary>
		/// Finds an object in the contained collection.
		/// </summary>
		/// <param name="objectName">Name of the object to find.</param>
		/// <returns>Returns the object if found, null otherwise.</returns>
		public object FindObject(string objectName) {
			int i;

			i = IndexOfKey(objectName);

			if(i == -1) {
				return null;
			}
			
			return GetByIndex(i);
		}

		/// <summary>
		/// Searches the items contained in this collection.
		/// </summary>
		/// <param name="objectName">Name of the object to find.</param>
		/// <returns>Object with that name.</returns>
		public virtual object SearchObject(string objectName) {
			return OnObjectSearch(objectName);
		}

		/// <summary>
		/// Safely renames an object in the collection.
		/// </summary>
		/// <param name="theObject">Object instance to rename.</param>
		/// <param name="newName">New name of the object.</param>
		public void Rename(Object theObject, string newName) {
			if(theObject == null) {
				throw new ArgumentNullException("theObject");
			}

			// Removing by object also disposes it, so a renamed object has been disposed before it
			// is added back under the new name.
			Remove(theObject.Name);

			theObject.Name = newName;
			base.Add(newName, theObject);
		}

		/// <summary>
		/// Safely renames an object in the collection.
		/// </summary>
		/// <param name="oldName">Old name.</param>
		/// <param name="newName">New name.</param>
		public void Rename(string oldName, string newName) {
			Object theObject;

			// An unknown old name gives index -1, and GetByIndex throws for it rather than
			// returning null.
			theObject = GetByIndex(IndexOfKey(oldName)) as Object;
			if(theObject != null) {
				Remove(oldName);
				theObject.Name = newName;
				base.Add(newName, theObject);
			}
		}

		/// <summary>
		/// Adds an object to the collection, with its name as the key.
		/// </summary>
		/// <param name="newObject">The object to add.</param>
		public void Add(Object newObject) {
			if(newObject == null) {
				throw new ArgumentNullException("newObject");
			}

			// SortedList rejects a duplicate key, and then the handler is not attached.
			base.Add(newObject.Name, newObject);

			newObject.ObjectSearch += new ObjectSearchEventHandler(Children_OnObjectSearch);
		}

		/// <summary>
		/// Removes an object to the collection.  Channels are also disposed.
		/// </summary>
		/// <param name="deleteObject">The object to remove.</param>
		public void Remove(Object deleteObject) {
			if(deleteObject == null) {
				throw new ArgumentNullException("deleteObject");
			}

			// The search handler is detached before removal so a removed object no longer searches
			// through this collection.
			deleteObject.ObjectSearch -= new ObjectSearchEventHandler(Children_OnObjectSearch);
			IDisposable disposable = deleteObject as IDisposable;

			if(disposable != null) {
				disposable.Dispose();
			}

			base.Remove(deleteObject.Name);
		}
		

		/// <summary>
		/// Adds an object to the collection.
		/// </summary>
		/// <param name="name">The name to add it as.</param>
		/// <param name="newObject">The object to add.</param>
		public void Add(string name, Object newObject) {
			if(newObject == null) {
				throw new ArgumentNullException("newObject");
			}

			// The key always becomes the object's name, so the name and the key stay in step.
			newObject.Name = name;

			base.Add(newObject.Name, newObject);

			newObject.ObjectSearch += new ObjectSearchEventHandler(Children_OnObjectSearch);
		}


		/// <summary>
		/// Invoked when the function needs to search the parent for an object.  This is usually
		/// when a object contained within an ObjectCollection references another name within the
		/// collection or its parents.
		/// </summary>
		public event ObjectSearchEventHandler ObjectSearch {
			add {
				objectSearchEvent += value;
			}
			remove {
				objectSearchEvent -= value;
			}
		}

		/// <summary>
		/// The OnObjectSearch method calls the ObjectSearch delegate with the passed object name.
		/// </summary>
		/// <param name="objectName">Name of the object to search for.</param>
		protected virtual object OnObjectSearch(string objectName) {
			if(objectSearchEvent == null) {
				return null;
			}

			return objectSearchEvent(objectName);
		}

		private object Children_OnObjectSearch(string objectName) {
			int i;
			
			// A leading "." searches only this collection; "Parent.x" goes up to the parent with
			// "x"; "Parent" alone means this collection; a bare "." or "Parent." finds nothing.
			i = objectName.IndexOf('.');
			
			if(i >= 0) {
				if(i == 0) {
					if(objectName.Length == 1) {
						return null;
					}

					return FindObject(objectName.Substring(1));
				} else if(objectName.Substring(0, i) == "Parent") {
					if(i == (objectName.Length-1)) {
						return null;
					}

					return OnObjectSearch(objectName.Substring(i+1));
				}
			} else if(objectName == "Parent") {
				return this;
			}

			i = IndexOfKey(objectName);

			if(i == -1) {
				// A name not found here is passed on to the parent, so a search moves up through
				// nested collections until one has no handler and returns null.
				return OnObjectSearch(objectName);
			}
			
			return GetByIndex(i);
		}


		/// <summary>
		/// Gets an Array of Names associated with this object.
		/// </summary>
		/// <returns>String array containing names.</returns>
		public string[] GetNames() {
			string[] r;

			// Names are returned in the list's sorted key order.
			r = new String[Count];
			for(int i=0 ; i < Count ; i++) {
				r[i] = (string) GetKey(i);
			}

			return r;
		}

		/// <summary>
		/// Connect method.
		/// </summary>
		public virtual void Connect() {
			// Every item must be an Object; the cast throws for anything else.
			for(int i=0 ; i < Count ; i++) {
				((Object)GetByIndex(i)).Connect();
			}
		}

		/// <summary>
		/// Connect2 method.
		/// </summary>
		public virtual void Connect2() {
			for(int i=0 ; i < Count ; i++) {
				((Object)GetByIndex(i)).Connect2();
			}
		}
		
		/// <summary>
		/// Disconnect method.
		/// </summary>
		public virtual void Disconnect() {
			for(int i=0 ; i < Count ; i++) {
				((Object)GetByIndex(i)).Disconnect();
			}
		}
		
		/// <summary>
		/// PropertyChanged event.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged {
			add {
				propertyChanged += value;
			} remove {
				propertyChanged -= value;
			}
		}

		/// <summary>
		/// Invokes event handler to indicate PropertyChanged event.
		/// </summary>
		/// <returns>Void.</returns>
		protected virtual void OnPropertyChanged(string propertyName) {
			if(propertyChanged != null) {
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Copy method.
		/// </summary>
		/// <param name="array">Destination array.</param>
		/// <param name="index">Index in the destination array to start at.</param>
		public void CopyTo(Channels.Channel[] array, int index) {
			this.Values.CopyTo(array, index);
		}
		
		/// <summary>
		/// Gets or sets the Alternate Names.
		/// </summary>
		public string[] AlternateNames {
			get {
				return alternateNames;
			}

			set {
				if(alternateNames != value) {
					alternateNames = value;
					OnPropertyChanged("AlternateNames");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the Collection is enabled.
		/// </summary>
		public bool Enabled {
			get {
				return enabled;
			}
			
			set {
				if(enabled != value) {
					enabled = value;
					OnPropertyChanged("Enabled");
				}
			}
		}
	}

}
