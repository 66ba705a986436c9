/*
 * Contract for objects exposing a settable enabled flag and a matching change event.
 */
namespace CyveDex {
	[Copyright("Copyright 2005 CyveDex Ltd.")]
	public interface IEnabled
	{
		bool Enabled {
			get;
			set;
		}
		event EnabledEventHandler EnabledChanged;
	}
}
