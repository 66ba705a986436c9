using System;
using System.ComponentModel;
using System.Diagnostics;
using CyveDex;
using CyveDex.Values;
using System.Runtime.Serialization;

namespace CyveDex.Channels
{
	/// <summary>
	/// Variable channels are used for interchange between components.
	/// </summary>
	[DefaultProperty("Value")]
	[ChangeRecord("1.0", "01 01 2003", "A. Developer", "Original version")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Serializable]
	public class VariableChannel : InfoChannel
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public VariableChannel()
		{
		}

		/// <summary>
		/// Populate the SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}

			base.GetObjectData(info, context);

			// The Value object is serialized as part of the channel, so its concrete type must
			// itself be serializable.
			info.AddValue("Value", Value);
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// <param name="info">The SerializationInfo holding the data.</param>
		/// <param name="context">The source of this serialization.</param>
		protected VariableChannel(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}

			//
			// Collect the data from the SerializationInfo.
			//

			try
			{
				// RawValue is set directly, unlike the Value property. A stored value that is not
				// a Value becomes null because of the cast.
				RawValue = info.GetValue("Value", typeof(Value)) as Value;
			}
			catch (SerializationException se)
			{
				// A missing "Value" entry is only traced, so the channel is still built without
				// its value.
				System.Diagnostics.Trace.WriteLineIf(Channel.traceSwitch.TraceWarning, se.Message, GetType().ToString());
			}
		}
	}
}
