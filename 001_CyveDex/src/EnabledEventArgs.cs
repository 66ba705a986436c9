using System;

namespace CyveDex
{
	/// <summary>
	/// Event data for a change of enabled state, holding a single read-only flag fixed at
	/// construction.
	/// </summary>
	public class EnabledEventArgs : System.EventArgs {

	 private readonly bool enabled;

         public EnabledEventArgs(bool enabled) {
            this.enabled = enabled;
         }

         /// <summary>
			/// Returns whether the event is enabled or disabled.
         /// </summary>
         public bool Enabled {
            get {
               return enabled;
            }
         }

         /// <summary>
         /// The two states are cached as shared instances, so raisers can pass these instead of
         /// allocating new arguments on each change.
         /// </summary>
         static EnabledEventArgs enabledEvent = new EnabledEventArgs(true);
         static EnabledEventArgs disabledEvent = new EnabledEventArgs(false);

         /// <summary>
         /// Returns an <see cref="EnabledEventArgs"/> representing the enabled state.
         /// </summary>
         public static EnabledEventArgs EnabledEvent { 
            get {
               return enabledEvent;
            }
         }

         /// <summary>
         /// Returns an <see cref="EnabledEventArgs"/> representing the disabled state.
         /// </summary>
         public static EnabledEventArgs DisabledEvent { 
            get {
               return disabledEvent;
            }
         }

   	
	}
}
