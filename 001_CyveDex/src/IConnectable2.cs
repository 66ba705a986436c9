namespace CyveDex
{
   /// <summary>
   /// An interface which should be supported by all
   /// components which can be connected.
   /// </summary>
   [Copyright("Copyright 2006 CyveDex Ltd.")]
   public interface IConnectable2 :  IConnectable
   {
      /// <summary>
      /// Make the connections for this component this method is called after all IConnectables have had a chance to connect to eachother.
      /// </summary>
      void Connect2();
   }
}
