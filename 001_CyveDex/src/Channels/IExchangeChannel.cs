using System.Xml;

namespace CyveDex.Channels
{
   /// <summary>
   /// Additional interface for an Exchange Channel.   Exchange Channels need to 
   /// export properties to the Factory Project Description File, so that they can 
   /// be created, modified and Destroyed by the Factory and Exchange.
   /// </summary>
   [Copyright("Copyright 2007 CyveDex Ltd.")]
   public interface IExchangeChannel {
      /// <summary>
      /// Writes this channel's exchange properties as XML for the project description file.
      /// </summary>
      void GetProperties(XmlWriter xmlWriter);
      /// <summary>
      /// Reads properties back from an XML node, the counterpart of GetProperties.
      /// </summary>
      void SetProperties(XmlNode propertyNode);
      /// <summary>
      /// Tells whether the named property belongs to the exchanged set.
      /// </summary>
      bool IsExchangeProperty(string name);
   }
}
