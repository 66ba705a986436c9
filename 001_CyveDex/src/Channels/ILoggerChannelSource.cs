namespace CyveDex.Channels {
   /// <summary>
   /// This interface is intended for use in a component which drives a logger channel, 
   /// an example of such a component is the PVOutput Application.
   /// </summary>
   [Copyright("Copyright 2007 CyveDex Ltd.")]
   public interface ILoggerChannelSource {

      /// <summary>
      /// Use this method in a component which is driving an existing LoggerChannel, 
      /// it ensures that live values are logged to the source component.
      /// </summary>
      /// <param name="newVal">A new LogValue</param>
      void LogValueChanged(Values.LogValue newVal);
      /// <summary>
      /// Set this to true before the LoggerChannels Connect() method is called, 
      /// this ensures that the logging component will receive live values from the logger channel as 
      /// they are logged.  The default value for this property in the LoggerChannel is true, if this 
      /// value is set to false the logging component will not get any live values, this can be useful 
      /// for other components with different requirements, however this could be a performance 
      /// issue in the Log Managers web part because it will write live values to database server 
      /// (for some reason).
      /// </summary>
      bool LogLiveValues {
         // Must be set before the logger channel's Connect is called, or it has no effect on live
         // logging. Defaults to true in the logger channel; false stops live values reaching the
         // logging component.
         get;
         set;
      }
   }
}
