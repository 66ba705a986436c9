/*
 * Holds one shared Updater for each of five update rates, each built once from a name and a number
 * in a static field initializer. The properties only return those instances, so every caller
 * asking for the same rate gets the same Updater.
 */
namespace CyveDex {
	/// <summary>
	/// This class is the mechanism for providing services to an executing application.
	/// </summary>		
	[Reference(ProjectNumber = "P9790", ProjectName = "CyveDex")]
	[ChangeRecord("1.0", "01 01 2003", "J. Carter", "Original version")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	
	public sealed class Services {
		
		/// <summary>
		/// The private constructor keeps the class from being instantiated; all its members are
		/// static.
		/// </summary>
		private Services() {}

		private static Updater fastUpdater = new Updater("FastUpdate", 20);
		private static Updater twentyHertzUpdater = new Updater("TwentyHertzUpdater", 50);
		private static Updater oneSecondUpdater = new Updater("OneSecondUpdate", 1000);
		private static Updater tenSecondUpdater = new Updater("TenSecondUpdate", 10000);	
		private static Updater oneMinuteUpdater = new Updater("OneMinuteUpdate", 60000);
		
		public static Updater FastUpdater {
			get {
				return fastUpdater;
			}
		}	
		
		public static Updater TwentyHertzUpdater {
			get {
				return twentyHertzUpdater;
			}
		}	
		
		public static Updater OneSecondUpdater {
			get {
				return oneSecondUpdater;
			}
		}		
		
		public static Updater OneMinuteUpdater {
			get {
				return oneMinuteUpdater;
			}
		}
		
		public static Updater TenSecondUpdater {
			get {
				return tenSecondUpdater;
			}
		}						
	}
}
