namespace CyveDex.Values
{
	using System;
	using System.Resources;
	using System.Reflection;

	/// <summary>Value is the base class for all RT values (the values that are held by Channel objects).</summary>
	[ChangeRecord("1.0",  "01 01 2003", "P. Jones", "Original version")]
	[ChangeRecord("1.0",  "17 02 2003", "P. Jones", "Added operators (++, >, <) for use in the sequences.")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[System.ComponentModel.ImmutableObject(true)]
	[Serializable]
	public class Value : System.IComparable
	{

		#region IComparable Members

		/// <summary>Implementation of IComparable.CompareTo.  This must be overriden, if it's not then a NotImplementedException is thrown.</summary>
		/// <param name="obj">Object to comapre.</param>
		/// <returns></returns>
		public virtual int CompareTo(object obj) 
		{ 
			// The message text comes from the "CyveDex.Strings" resources in this assembly.
			System.Resources.ResourceManager rm = new ResourceManager("CyveDex.Strings", System.Reflection.Assembly.GetExecutingAssembly());
			// Subclasses must override this, or the ordering operators throw.
			throw new System.NotImplementedException(rm.GetString("Values.Value.CompareTo()"));
		}
		#endregion
		

		/// <summary>Prefix increment operator (see remarks).</summary>
		/// <param name="value">Value to increment.</param>
		/// <returns>Incremented value (or TypeMismatch if not enumerable)</returns>
		public static Value operator ++ (Value value) 
		{
			// The cast chooses the Value overload of ==; a null operand gives TypeMismatch instead
			// of throwing.
			if (value == (Value)null)
				return Values.TypeMismatch;

			// Add on the base class gives OperationNotSupported, so the result depends on the
			// runtime subclass.
			return value.Add(Values.One);
			
		}
		/// <summary>Use to increment a variable (useful for garbage collected languages like C#, VB.Net databinding).</summary>
		/// <param name="value">Value to increment. Must be a standard value (not derived). </param>
		/// <returns>Incremented value</returns>
		/// <remarks>Note. This cannot be used in place of the increment operator for primitive types derived from value.  Derivations
		/// must override their increment operator and write an Add routine: e.g.</code><code>Example: in Derived Class X.  Y and Z are Xs
		///  Y++;</code> unless the derived implements this method with the X.Add code performing the correct action... for example:</code><code>public static X operator ++ (X x)
		///{ return x.Add(X.One);}</code><code> Where a method X.Add(X) is implemented converts x to a derivative form, performs the add, and then re-converts x to a Value form.
		/// where X extends Value with its own conversion and operation routines therefore X.Add is:</code><code>public new Value Add(Value value){ X newValue = value as X; if (value == null) 
		///return value; derivedValue = newValue + (X)this; return Value;}</code></remarks>
		public static Value Increment(Value value) 
		{
			// Uses the Value operator, chosen at compile time; derived operators are not used.
			return ++value;
		}
		
		/// <summary>Prefix decrement operator (see remarks).</summary>
		/// <param name="value">Value to decrement.</param>
		/// <returns>Decremented value.</returns>
		public static Value operator -- (Value value) 
		{
			if (value == (Value)null)
				return Values.TypeMismatch;

			// Mirrors ++ and uses Subtract with the shared One value.
			return value.Subtract(Values.One);
		}
		
		/// <summary>Use to decrement a variable (useful for garbage collected languages like C#, VB.Net databinding).</summary>
		/// <param name="value">Value to decrement. Must be a standard value (not derived). </param>
		/// <returns>Decremented value</returns>
		/// <remarks>Note. This cannot be used in place of the decrement operator for primitive types derived from value.  Derivations
		/// must override their decrement operator and write a Subtract routine: e.g.</code><code>Example: in Derived Class X.  Y and Z are Xs
		///  Y--;</code> unless the derived implements this method with the X.Subtract code performing the correct action... for example:</code><code>public static X operator -- (X x)
		///{ return x.Subtract(X.One);}</code><code> Where a method X.Subtract(X) is implemented converts x to a derivative form, performs the add, and then re-converts x to a Value form.
		///where X extends Value with its own conversion and operation routines therefore X.Subtract is:</code><code>public new Value Subtract(Value value){ X newValue = value as X; if (value == null) 
		///return value; derivedValue = newValue - (X)this; return Value;}</code></remarks>
		public static Value Decrement(Value value) 
		{
			// Uses the Value-typed operator, like Increment.
			return --value;
		}


		#region Value Equality, Equals, Hashing, Comparison, >, <

		/// <summary>Overrides for standard types (I.E. avoids boxing situations on passing through to virtual equals).</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if equal.</returns>
		/// <remarks>Contrary to my pre-deployment testing, you can (and do) pass (Value)null into this operation.</remarks>
		public static bool operator == (Value value1, Value value2)
		{
			// Two nulls, or the same object, count as equal.
			if (ReferenceEquals(value1, value2))
				return true;

			// Exactly one null makes the pair unequal.
			if (ReferenceEquals(value1, null) || ReferenceEquals(value2, null))
				return false;
			
			// First we check with those two special cases

			if (value1.GetType() == typeof(Boolean))
				try {bool b1 = Convert.ToBoolean(value1); bool b2 = Convert.ToBoolean(value2); return (b1==b2);} catch(FormatException){return false;} catch(InvalidCastException){return false;}

			// Only Boolean and Double are compared by content, through Convert; a partner that is
			// not IConvertible is unequal, as with !=. Any other type is equal only to itself.
			if(value1.GetType() == typeof(Double))
				try {double d1 = Convert.ToDouble(value1); double d2 = Convert.ToDouble(value2); return (d1==d2);} catch(FormatException){return false;} catch(InvalidCastException){return false;}

			// Distinct instances of other subclasses are never equal here.
			return false;
		}

		/// <summary>Equality overload for double type.</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if equal (value1 ToDouble().</returns>
		public static bool operator == (Value value1, double value2)
		{
			// Calls the Value-to-Value == with a null literal, not this overload.
			if (value1 == null)
				return false;

			double d1 = value1.ToDouble();
			return (d1 == value2);
		}

		/// <summary>Inequality overrides for standard types (I.E. avoids boxing situations on passing through to virtual equals).</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if not equal.</returns>
		public static bool operator !=(Value value1, Value value2)
		{
			// Kept as the exact complement of == for the same cases.
			if(ReferenceEquals(value1, value2))
				return false;

			// This uses the Value overload of ==, so it is not recursive.
			if (value1 == null || value2 == null )
				return true;

			// First we check with those two special cases
			try
			{
				if (value1.GetType() == typeof(Boolean))
				{
					// A non-convertible partner is treated as unequal instead of throwing.
					if (!(value2 is IConvertible))
						return true;

					bool b1 = ((Boolean)value1).ToBoolean(), b2 = Convert.ToBoolean(value2); 
					return !(b1==b2);
				}
				if(value1.GetType() == typeof(Double))
				{
					double d1 = value1.ToDouble(), d2 = value2.ToDouble();
					return !(d1==d2);
				}
			}
			catch(FormatException)
			{}
			catch(InvalidCastException)
			{}
			// Any conversion failure or other type counts as not equal.
			return true;
		}

		/// <summary>Inequality overload for double type.</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if not equal (not ToDouble()).</returns>
		public static bool operator != (Value value1, double value2)
		{
			// A null value counts as not equal to any number.
			if (value1 == null)
				return true;

			double d1 = value1.ToDouble();
			return !(d1 == value2);
		}

		/// <summary>Overrides Object.Equals.</summary>
		/// <param name="obj">Operand.</param>
		/// <returns>True if equal.</returns>
		public override bool Equals(object obj)
		{
			// Equality follows operator ==, so only Boolean and Double values compare by content.
			Value val = obj as Value;
			return(val != null && val == this);
		}
		/// <summary>Overrides Object.GetHashValue.</summary>
		/// <returns>Hash value.</returns>
		public override int GetHashCode()
		{
			// A constant hash keeps equal values consistent in hash tables, but every value falls
			// into the same bucket.
			return 0;
		}

		/// <summary>Overrides > .</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if greater.</returns>
		public static bool operator > (Value value1, Value value2)
		{
			if(ReferenceEquals(value1, value2))
				return false;

			// Throws NullReferenceException if value1 is null, and NotImplementedException unless
			// CompareTo is overridden.
			return (value1.CompareTo(value2) > 0);
		}

		/// <summary>Overrides <.</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if less.</returns>
		public static bool operator < (Value value1, Value value2)
		{
			if(ReferenceEquals(value1, value2))
				return false;

			return (value1.CompareTo(value2) < 0);
		}

		/// <summary>Overrides > (double version).</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if greater (value1 converted to double).</returns>
		public static bool operator > (Value value1,  double   value2)
		{
			// Equal values are ruled out first; with NaN, every comparison gives false.
			if(value1==value2)
				return false;

			return (value1.ToDouble() > value2);
		}

		/// <summary>Overrides < (double version).</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if less (value1 converted to double).</returns>
		public static bool operator < (Value value1,  double   value2)
		{
			if(value1==value2)
				return false;

			return (value1.ToDouble() < value2);
		}

		/// <summary>Overrides > (double version).</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if greater.</returns>
		public static bool operator > (double   value1, Value value2)
		{
			// Boxes the double, so this is never true and both operands are always converted.
			if(ReferenceEquals(value1, value2))
				return false;

			// Throws if value2 is null.
			return (value1 > value2.ToDouble());
		}

		/// <summary>Overrides < (double version).</summary>
		/// <param name="value1">Primary operand.</param>
		/// <param name="value2">Secondary operand.</param>
		/// <returns>True if less.</returns>
		public static bool operator < (double  value1, Value value2)
		{
			if(ReferenceEquals(value1, value2))
				return false;

			return (value1 < value2.ToDouble());
		}

		#endregion

		#region Addition

		/// <summary>+ operator.</summary>
		/// <param name="value">Value to source add from.</param>
		/// <returns>Result of the add.</returns>
		public virtual Value Add(Value value) {return Values.OperationNotSupported;}
		#endregion

		#region Subtractio
		/// <summary>- operator.</summary>
		/// <param name="value">Value to source subtract from.</param>
		/// <returns>Result of the subtract.</returns>
		public virtual Value Subtract(Value value) {return Values.OperationNotSupported;}
		#endregion


		#region Multiplication
		/// <summary>* operator for value types.</summary>
		/// <param name="value">Value to source multiply to.</param>
		public virtual Value Multiply(Value value) {return Values.OperationNotSupported;}
		#endregion

		#region Division
		/// <summary>/ operator for value types.</summary>
		/// <param name="value">Value to source divide from.</param>
		public virtual Value Divide(Value value) {return Values.OperationNotSupported;}
		
		#endregion

		#region Conversion/Casting 

		/// <summary>Default behaviour for a value is to return NaN.</summary>
		public virtual double ToDouble() { return double.NaN; }

		#region To String
		/// <summary>Returns a string version simple (ToString) of a value.</summary>
		public override string ToString()
		{
			// Marker text for a value whose type has no string form.
			return "???";
		}

		/// <summary>Returns a string version format fn (ToString(string format, IFormatProvider formatProvider)) of a value.</summary>
	    /// <param name="format">Format of string.</param>
		/// <param name="formatProvider">Format provider.</param>
		public virtual string ToString(string format, IFormatProvider formatProvider)
		{
			return "???";
		}
		#endregion
		#endregion

	}
}
