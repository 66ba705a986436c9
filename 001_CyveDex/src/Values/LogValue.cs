/*
 * Pairs a channel Value with a timestamp; Channel stamps live changes with local time before
 * raising its log events.
 */
namespace CyveDex.Values 
{
	public class LogValue 
	{
		private Value value;
		private System.DateTime time;

		/// <summary>
		/// Stores both arguments unchecked, so a null value stays null.
		/// </summary>
		public LogValue(Value value, System.DateTime time) {
			this.value = value;
			this.time = time;
		}
		
		public Value Value 
		{
			get 
			{
				return value;
			}
			set 
			{
				this.value = value;
			}
		}

		public System.DateTime Time 
		{
			get 
			{
				return time;
			}
			set 
			{
				time = value;
			}
		}
	}
}
