using System.Threading;
using System.Runtime.CompilerServices;

namespace CyveDex.Controls
{
	public class EventPool
	{
		public EventPool(uint newUpdateRate)
		{
			this.UpdateRate = newUpdateRate;
			// The worker is never stopped, so each EventPool keeps a thread and fires UpdateEvent
			// for the life of the process. UpdateEvent runs on this worker thread, not the UI
			// thread.
			Thread t = new Thread(new ThreadStart(ThreadMethod));
			t.Start();
		}
		public uint UpdateRate;
		public event UpdateEventHandler UpdateEvent;
		public delegate void UpdateEventHandler();
		private void ThreadMethod()
		{
			Thread.CurrentThread.Name = "CyveDex Controls EventPool Worker";
			Thread.CurrentThread.Priority = ThreadPriority.Highest;
			Thread.CurrentThread.IsBackground=true;
			while(true)
			{
				// The handlers are read once, so an unsubscribe on another thread cannot leave a
				// null delegate to call.
				UpdateEventHandler handler = UpdateEvent;
				if(handler != null)
					handler();
				// UpdateRate is read on every pass, so a change takes effect after the current
				// sleep.
				Thread.Sleep((int) this.UpdateRate);
			}
		}
	}
}
