using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.ComponentModel;
using System.Diagnostics;

namespace CyveDex 
{
    /// <summary>A named collection of channels, typically Channels.</summary>
	[ChangeRecord("1.0",  "01 01 2003", "P. Jones", "Original version")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[DefaultProperty("Children")]	
	[System.Serializable]
	public class Collection : Object, ISerializable 
	{
		/// <summary>
		/// Can be null after the parameterless constructor or a failed deserialization, so every
		/// member checks it before use.
		/// </summary>
		private ChannelCollection objChildren;

		/// <summary>Parameterless constructor required for serialize support.</summary>
		public Collection()
		{}

		/// <param name="name">The objects name (must be unique in the scope it is to be used in).</param>
		/// <param name="collection">The collection.</param>
		public Collection(string name, ChannelCollection collection) : base(name)
		{
			objChildren = collection;
			if (objChildren != null)
				objChildren.ObjectSearch += new ObjectSearchEventHandler(ChildrenOnObjectSearch);
		}
		
		/// <summary>Serialization support.</summary>
		/// <remarks>Serialize methods are provided to support serialization.  They are not intended to be called directly.</remarks>
		/// <exception cref="System.ArgumentNullException"/>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");

			base.GetObjectData(info, context);
            // Stored after the base name so that both are written into the same SerializationInfo.
            info.AddValue("Children", objChildren); 
		}

		/// <summary>Serialization support.</summary>
		/// <remarks>Serialize constructors are provided to support serialization.  They are not intended to be called directly.</remarks>
		/// <exception cref="System.ArgumentNullException"/>
		protected Collection(SerializationInfo info, StreamingContext context) : base(info, context)
        {
			if (info == null)
				throw new System.ArgumentNullException("info");

            try 
			{
                // The as cast leaves objChildren null if the stored entry is not a
                // ChannelCollection.
                objChildren = info.GetValue("Children", typeof(ChannelCollection)) as ChannelCollection;

                // The hook lets children search this collection first and then beyond it through
                // ChildrenOnObjectSearch.
                if (objChildren != null)
                    objChildren.ObjectSearch += new ObjectSearchEventHandler(ChildrenOnObjectSearch);
            } 
			catch (SerializationException e) 
			{
				// A missing "Children" entry is only traced as a warning, so the object loads with
				// no children.
				Trace.WriteLineIf(Object.traceSwitch.TraceWarning, e.Message, this.GetType().ToString());
			}
        }

		/// <summary> Holds the collection of children objects whether they be Channels, PageDescriptors, or collections thereof.</summary>
		[System.ComponentModel.Category("Object")]
		[System.ComponentModel.Description("The objects children collection.")]
		public ChannelCollection Children 
		{
			get 
			{
				return objChildren; 
			}
		}

		/// <summary>CyveDex calls this when the run mode is entered, in which case it is used to start the objects communications.</summary>
		/// <remarks> Note.  If this is a DataChannel this is done from its parent ChannelCollection.
		/// Will perform a Connect on it's children (if any).</remarks>
		public override void Connect() 
		{
			// Connecting is delegated entirely to the children; an object with no children does
			// nothing.
			if (objChildren != null) 
				objChildren.Connect();
		}

		/// <summary>Performs a Connect2 on the children (if any), after every object has had its Connect.</summary>
		public override void Connect2() 
		{
			if (objChildren != null) 
				objChildren.Connect2();
		}

		/// <summary>Called by CyveDex when the run mode is stopped, and is used to disconnect any communications that the object needs.  Note.  If this is a 
		/// DataChannel this is done from its parent ChannelCollection.  By default CyveDex calls ChannelCollection.Disconnect (as some objects will call
		/// ChannelCollection.Disconnect in their Disconnect whilst others don't depending on their requirement (e.g. GraphicCollection doesn't whilst PageCollection does)
		/// Will perform a Disconnect on children (if any).</summary>
		/// <remarks>Note.  If this is a DataChannel this is done from its parent ChannelCollection.</remarks>
		public override void Disconnect() 
		{
			if (objChildren != null) 
				objChildren.Disconnect();
		}
	        
		/// <summary>Finds an object by name.  Will perform this search on children (if any)</summary>
		/// <param name="objectName">Name of object to search for.</param>
		/// <returns>Object found (or null) if not found.</returns>
		public override object FindObject(string objectName) 
		{
			// A collection with no children finds nothing and gives null instead of throwing.
			if (objChildren == null)
				return null;

			return objChildren.FindObject(objectName);
		}
	}
}
