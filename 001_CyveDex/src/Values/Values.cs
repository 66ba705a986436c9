/*
 * Provides the shared constant values of the system: status texts, a few numbers and the two
 * booleans, each created once in a static field and returned by a read-only static property.
 * Because each property returns the same instance on every call, callers may compare against them
 * by reference, as BooleanChannel does with NotConnected.
 */
using System;

namespace CyveDex.Values {

	[CLSCompliant(false)]
	[Reference (ProjectNumber="P9790", ProjectName="CyveDex")]
	[ChangeRecord("1.0", "01 01 2003", "J. Carter", "Original version")]
	[Copyright ("Copyright 2003 CyveDex Ltd.")]
	
	public sealed class Values {
		
		/// <summary>
		/// Private so the class is never instantiated.
		/// </summary>
		private Values() {}

		/// <summary>
		/// Each status is a Text holding the wording given here; EmptyString and Empty are separate
		/// values, the first holding no text and the second the word Empty.
		/// </summary>
		private static Text emptyString				= new Text ("");
		private static Text operationNotSupported	= new Text ("Operation Not Supported");
		private static Text typeMismatch			= new Text ("Type Mismatch");
		private static Text notConnected		 	= new Text ("Not Connected");
		private static Text connected				= new Text ("Connected");
		private static Text connecting				= new Text ("Connecting");
		private static Text failed					= new Text ("Failed");
		private static Text outOfRange				= new Text ("Out of Range");
		private static Text empty					= new Text ("Empty");
		private static Text underRange				= new Text ("Under Range");
		private static Text overRange				= new Text ("Over Range");
		/// <summary>
		/// Pi and the infinities are Doubles, so code testing for a Double, such as the numeric
		/// property channel's Value setter, treats them as numbers rather than statuses.
		/// </summary>
		private static Double pi					= new Double (Math.PI);
		private static Double positiveInfinity		= new Double (double.PositiveInfinity);
		private static Double negativeInfinity		= new Double (double.NegativeInfinity);
		private static Boolean _true				= new Boolean (true);
		private static Boolean _false				= new Boolean (false);
		
		private static Double zero					= new Double (0);
		private static Double one					= new Double (1);
		private static Double minusOne				= new Double (-1);
		
		private static Text initializing			= new Text ("Initializing");
		
		public static Value EmptyString {
			get {
				return emptyString;
			}
		}
		
		public static Value OperationNotSupported {
			get {
				return operationNotSupported;
			}
		} 
		
		public static Value TypeMismatch {
			get {
				return typeMismatch;
			}
		}
		
		public static Value NotConnected {
			get {
				return notConnected;
			}
		}
		
		public static Value Connected {
			get {
				return connected;
			}
		}
		
		public static Value Connecting {
			get {
				return connecting;
			}
		}	
		
		public static Value Failed {
			get {
				return failed;
			}
		}
		
		public static Value OutOfRange {
			get {
				return outOfRange;
			}
		}
		
		public static Value Empty {
			get {
				return empty;
			}
		}
		
		
		public static Value UnderRange {
			get {
				return underRange;
			}
		}

		public static Value OverRange {
			get {
				return overRange;
			}
		}

		public static Value Pi {
			get {
				return pi;
			}
		}
			
		public static Value PositiveInfinity {
			get {
				return positiveInfinity;
			}
		}	
		
		
		public static Value NegativeInfinity {
			get {
				return negativeInfinity;
			}
		}	
		
		/// <summary>
		/// True and False are typed Boolean rather than Value, so callers can use Boolean members
		/// such as ToBoolean without a cast; all the other properties return Value.
		/// </summary>
		public static Boolean True {
			get {
				return _true;
			}	
		}

		public static Boolean False {
			get {
				return _false;
			}		
		}
		
		public static Value Zero {
			get {
				return zero;
			}			
		}
		
		public static Value One {
			get {
				return one;
			}			
		}
		
		public static Value MinusOne {
			get {
				return minusOne;
			}			
		}

		public static Value Initializing {
			get {
				return initializing;
			}
		}
	}
}
