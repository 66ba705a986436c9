using System;
using System.ComponentModel;
using System.Drawing;

namespace CyveDex.Controls
{
	/// <summary>
	/// Base for the objects hosted inside a control: raises a change notification per property and
	/// forwards name lookups to whoever handles ObjectSearch.
	/// </summary>
	public class SubObjectBase : IConnectable
	{

		#region Control-properties

        /// <summary>
        /// Occurs when any of the sub-object's
        /// properties change
        /// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property that
        /// has changed</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
				PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
		}
        /// <summary>
        /// Returns a value indicating whether
        /// the sub-object is in its default state or not.
        /// A false value indicates that at least one of the
        /// sub-object's properties should be serialized.
        /// A true value means that the sub-object is in
        /// its default state and needs no serialization.
        /// </summary>
        /// <remarks>Invokes the ShouldSerialize() method
        /// for each of the subobject's exposed properties.</remarks>
        /// <returns>True if all properties 
        /// are in their default state.</returns>
		public virtual bool IsDefaultState()
		{
			// Walks every public property through TypeDescriptor, so a property that has neither a
			// DefaultValue attribute nor a ShouldSerialize method always counts as non-default.
			PropertyDescriptorCollection properties;
			properties = TypeDescriptor.GetProperties(this);
			foreach(PropertyDescriptor property in properties)
			{
				if(property.ShouldSerializeValue(this))
					return false;
			}
			return true;
		}
		#endregion



		#region Data-binding
		public event ObjectSearchEventHandler ObjectSearch;
		protected object OnObjectSearch(string objectName)
		{
			// With no handler attached the lookup yields null rather than throwing, so callers
			// must handle a null result.
			if(ObjectSearch == null)
				return null;
			else
				return ObjectSearch(objectName);
		}
		public virtual object FindObject(string objectName)
		{
			return null;
		}
		public virtual object SearchObject(string objectName)
		{
			return OnObjectSearch(objectName);
		}
		public virtual void Connect() { }
		public virtual void Connect2() { }
		public virtual void Disconnect() { }
		#endregion
	}
	/// <summary>
	/// Adds a drawing frame to the base: the four fields map a fraction in 0..1 onto the current
	/// bounding rectangle, and they are only valid after SetUpScaling has run for this draw.
	/// </summary>
	public class SubObject : SubObjectBase
	{
		protected int xScale;          // width of object
		protected int xOffset;         // left of object
		protected int yScale;          // height of object
		protected int yOffset;         // top of object

		public SubObject()
		{
		}

		/// <summary>
		/// Scales the X coordinate
		/// </summary>
		/// <param name="Fraction">Proportion along X axis</param>
		/// <returns>Scaled coordinate</returns>
		protected int ScaleX(double Fraction)
		{
			// The result is truncated to whole pixels, e.g. width 200, left 10 and fraction 0.333
			// give 10 + 66 = 76.
			return xOffset + (int)(xScale*Fraction);
		}

		/// <summary>
		/// Scales the Y coordinate
		/// </summary>
		protected int ScaleY(double Fraction)
		{
			return yOffset + (int)(yScale*Fraction);
		}

		/// <summary>
		/// Determines the scaling for diagram
		/// </summary>
		/// <param name="DrawRect">Bounding rectangle</param>
		protected void SetUpScaling(Rectangle DrawRect)
		{
			xScale = DrawRect.Width;
			xOffset = DrawRect.Left;
			yScale = DrawRect.Height;
			yOffset = DrawRect.Top;
		}

		/// <summary>
            /// calculates offset and angle for drawing circular pointer and fills
            /// </summary>
            /// <param name="Acw">Anticlockwise</param>
            /// <param name="StartAngle">Angle</param>
            /// <param name="SweepAngle">Sweep</param>
		protected void ScaleAngles(Boolean Acw, ref double StartAngle, ref double SweepAngle)
		{
			// Converts a compass-style angle (0 at the top, growing clockwise) on an ellipse of
			// xScale by yScale into the GDI start and sweep angles for the same arc. On a
			// non-square rectangle the two differ, so the end points are recomputed rather than
			// shifted by a fixed amount.
			double EndAngle;
			double FinalSweepAngle;
			double OffsetAngle;
			double GdiStartAngle;
			PointF ptOffset;
            
			ptOffset = new PointF(0f, 0f);

			// calculate actual offset angle 
			OffsetAngle = StartAngle*Math.PI/180.0;

			// calculate start offset point
			ptOffset.X = (float)((xScale*0.5)*Math.Sin(OffsetAngle));
			// The Y offset is negated because screen Y grows downwards while the compass angle
			// measures from the top.
			ptOffset.Y = (float)((-yScale*0.5)*Math.Cos(OffsetAngle));
			// calculate angle
			GdiStartAngle = Math.Atan(ptOffset.Y/ptOffset.X)*180.0/Math.PI;
			// Atan only returns -90..90, so points on the left half (compass angle above 180) are
			// moved into the opposite quadrant. A compass angle of exactly 0 or 180 gives X = 0,
			// and the division then yields an infinity whose Atan is ±90.
			if(StartAngle > 180)
				GdiStartAngle+=180;
			if(GdiStartAngle<0)
				GdiStartAngle+=360;
			
			// A zero or full-circle sweep has no distinct end point, so it is passed through
			// unchanged.
			if(SweepAngle==0 | SweepAngle==360)
				FinalSweepAngle=SweepAngle;
			else{
			// calculate end point by adding sweep to offset
				EndAngle= Acw?StartAngle-SweepAngle:StartAngle+SweepAngle;
				// Wraps the end angle into 0..360, e.g. start 30 with an anticlockwise sweep of 50
				// gives -20, which becomes 340.
				if(EndAngle <0)
				{
					EndAngle+=360;
				}
				if(EndAngle>=360)
				{
					EndAngle-=360;
				}
				
				// calculate actual end angle
				OffsetAngle = EndAngle*Math.PI/180.0;
				// get the end point
				ptOffset.X = (float)((xScale*0.5)*Math.Sin(OffsetAngle));
				ptOffset.Y = (float)((-yScale*0.5)*Math.Cos(OffsetAngle));
				// calculate angle
				OffsetAngle = Math.Atan(ptOffset.Y/ptOffset.X)*180.0/Math.PI;
				if(EndAngle > 180)
					OffsetAngle+=180;
				if(OffsetAngle<0)
					OffsetAngle+=360;
				// calculate absolute sweep
				FinalSweepAngle = Acw?360.0-(OffsetAngle-GdiStartAngle):360.0-(GdiStartAngle-OffsetAngle) ;	// absolute sweep depends on given start angle
				
				// Folds the sweep back into 0..360 after the subtraction, which can leave it
				// outside that range.
				if(FinalSweepAngle<0) FinalSweepAngle+=360;
				if(FinalSweepAngle>=360) FinalSweepAngle-=360;
			}
			StartAngle = GdiStartAngle;	// adjust start angle for gdi
			SweepAngle = FinalSweepAngle;
		}
    }

	/// <summary>
	/// Collection of sub-objects that re-raises each child's PropertyChanged as its own and answers
	/// child lookups through its own ObjectSearch, so a host needs only one subscription.
	/// </summary>
	public class SubObjectCollection : System.Collections.CollectionBase, IConnectable
	{
		public SubObjectCollection()
		{
			// The delegates are created once and kept, so the same instances can be unsubscribed
			// in OnRemoveComplete.
			propertyHdlr = new PropertyChangedEventHandler(OnChildPropertyChanged);
			searchHdlr = new ObjectSearchEventHandler(OnObjectSearch);
		}

		#region Overridden methods

		new public void Clear()
		{
			// Clearing an Indexed Collection while iterating through it 
			// is not reccommended. We therefore perform a remove on the last item
			// until nomore items are left.

			while(this.Count>0)
			{
				// Removing through List one item at a time runs OnRemoveComplete for each item,
				// which detaches this collection's handlers; the base Clear alone would skip those
				// per-item hooks.
				this.List.RemoveAt(this.Count-1);
			}
			base.Clear();  // Call base to fire event
		}
		#endregion

		/// <summary>
		/// Determines whether all the subobjects are in the
		/// default state.
		/// </summary>
		/// <returns>True if there is only one collection
		/// and it IsDefault returns true.</returns>
		public virtual bool IsDefaultState()
		{
			// Only a collection with exactly one item can count as default: an empty one, or one
			// with two or more items, always reports non-default.
			if(Count!=1)
				return false;
			// We know that foreach will only loop once
			foreach(SubObjectBase subobj in this)
				return subobj.IsDefaultState();
			// Control should never get here
			return false;
		}

		#region Insert and Remove complete

		protected PropertyChangedEventHandler propertyHdlr;
		
		protected ObjectSearchEventHandler searchHdlr;

		/// <summary>
		/// Every inserted value must be a SubObjectBase, or the cast throws after the item is
		/// already in the list.
		/// </summary>
		protected override void OnInsertComplete(int Index, object Value)
		{
			// assign event handlers
			((SubObjectBase)Value).PropertyChanged += propertyHdlr;
			((SubObjectBase)Value).ObjectSearch+=searchHdlr;
			// inform host that collection has been modified
			if(PropertyChanged != null)
				PropertyChanged(this, new
					PropertyChangedEventArgs("Item"));
			base.OnInsertComplete(Index, Value);
		}

		protected override void OnRemoveComplete(int Index, object Value)
		{
			// remove event handlers
			((SubObjectBase)Value).PropertyChanged -= propertyHdlr;
			((SubObjectBase)Value).ObjectSearch-=searchHdlr;
			// inform host that collection has been modified 
			if(PropertyChanged != null)
				PropertyChanged(this, new
					PropertyChangedEventArgs("Item"));
			base.OnRemoveComplete(Index, Value);
		}
		#endregion

		#region Property changed delegation
		public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Forwards the child as the sender, so listeners see which item changed rather than the
        /// collection.
        /// </summary>
        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(sender,e);
		}
		#endregion

		#region Data-binding
		public event ObjectSearchEventHandler ObjectSearch;
		protected object OnObjectSearch(string objectName)
		{
			if(ObjectSearch == null)
				return null;
			else
				return ObjectSearch(objectName);
		}
		public virtual object FindObject(string objectName)
		{
			return null;
		}
		public virtual object SearchObject(string objectName)
		{
			return OnObjectSearch(objectName);
		}
		/// <summary>
		/// Connect, Connect2 and Disconnect pass straight through to every item in list order.
		/// </summary>
		public virtual void Connect()
		{
			foreach(SubObjectBase o in this)
				o.Connect();
		}
		public virtual void Connect2()
		{
			foreach(SubObjectBase o in this)
				o.Connect2();
		}
		public virtual void Disconnect()
		{
			foreach(SubObjectBase o in this)
				o.Disconnect();	
		}
		#endregion
	}
	/// <summary>
	/// Thresholds are kept in ascending Value order through InsertThreshold. AddRange and the
	/// constructor that takes an array add items as given, without sorting.
	/// </summary>
	[TypeConverter(typeof(ThresholdCollection.ThresholdCollConverter))]
	public class ThresholdCollection : SubObjectCollection
	{
		public ThresholdCollection()
		{
		}
		public ThresholdCollection(Threshold[] tholds)
		{
			AddRange(tholds);
		}
		public void AddThreshold(double Value, Color MarkColor)
		{
			InsertThreshold(new Threshold(Value, MarkColor));
		}
		public void AddThreshold(double Value)
		{
			AddThreshold(Value, Color.Red);
		}
		public void AddRange(Threshold[] newThresholds)
		{
			for (int i=0;i<newThresholds.Length;i++)
			{
				this.List.Add(newThresholds[i]);
			}
		}

		public void Draw(Graphics g, double Ratio, Rectangle DrawRect, ScaleOrientations Orientation, double Position, Scale objScale)
		{
			foreach(Threshold t in this)
				t.Draw(g,Ratio, DrawRect, Orientation, Position, objScale);				
		}

		protected override void OnInsertComplete(int Index, object Value)
		{
			base.OnInsertComplete(Index, Value);
		}

		/// <summary>
		/// Re-sorts one item only when it breaks order with a neighbour, by removing it and
		/// inserting it again at the right place.
		/// </summary>
		private void SortItem(int Index)
		{
			Threshold t = (Threshold) this.List[Index];
			// Index is the item's position before the move, so neighbours on both sides are
			// compared.
			if(	(Index>0 && ((Threshold)this.List[Index-1]).Value>t.Value) ||
				(Index<(this.List.Count-1) && ((Threshold)this.List[Index+1]).Value<t.Value))
			{
				this.List.RemoveAt(Index);
				InsertThreshold(t);
			}
		}
		private void InsertThreshold(Threshold Thold)
		{
			if(this.List.Count==0)
			{
				List.Add(Thold);
				return;
			}
			if(Thold.Value<((Threshold) this.List[0]).Value)
			{
				this.List.Insert(0, Thold);
				return;
			}
			
			// Index 0 was already ruled out above, so the scan starts at 1. Equal values go after
			// existing ones, e.g. inserting 5 into [2,5,8] gives [2,5,5,8].
			int i=1;
			for(; i<this.List.Count; i++)
			{
				if(Thold.Value<((Threshold) this.List[i]).Value)
					break;
			}
			this.List.Insert(i, Thold);
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Threshold this[int Index]
		{
			get
			{
				return (Threshold)List[Index];
			}
			set
			{
				// This is a reference comparison: setting the same Threshold object again does
				// nothing. A Value changed later on an item inside the list does not re-sort it
				// here.
				if(value!=List[Index])
				{
					// Removing and inserting unhooks the old item and hooks the new one.
					List.RemoveAt(Index);
					List.Insert(Index, value);
					SortItem(Index);
				}
			}
		}
		/// <summary>
		/// Emits designer code that calls the ThresholdCollection(Threshold[]) constructor with a
		/// copy of the current items in order.
		/// </summary>
		internal class ThresholdCollConverter : ObjectTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if(destinationType==typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					ThresholdCollection tholds = (ThresholdCollection) value;
					Threshold[] thresholds = new Threshold[tholds.Count];
                    System.Reflection.ConstructorInfo ctor = typeof(ThresholdCollection).GetConstructor(new System.Type[] { typeof(Threshold[]) });
					for (int i = 0; i < tholds.Count; i++)
						thresholds[i] = tholds[i];
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, new object[] { thresholds });
				}
				else
					return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	};
	/// <summary>
	/// Emits designer code that calls the parameterless constructor. The descriptor is marked
	/// complete only when the object reports its default state, so otherwise the designer also
	/// writes the changed properties.
	/// </summary>
	public class ObjectTypeConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType==typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return true;
			else
				return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType==typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				System.Reflection.ConstructorInfo ctor = value.GetType().GetConstructor(Type.EmptyTypes);
				bool isDefault = false;
				if(value is SubObjectBase)
					isDefault = ((SubObjectBase)value).IsDefaultState();
				// For a non-SubObjectBase value isDefault stays false.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, null, isDefault);
			}
			else
				return base.ConvertTo(context, culture, value, destinationType);
		}
	}

}
