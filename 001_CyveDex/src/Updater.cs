/*
 * Runs subscribed Update handlers repeatedly on its own high-priority background thread, which the
 * constructor starts, pacing each pass to a period given in milliseconds. Disposing sets a flag so
 * the loop ends after its current pass.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Diagnostics;
namespace CyveDex
{	
	[ChangeRecord("1.0", "01 01 2003", "A. Developer", "Original version")]
	[Copyright("Copyright 2003 CyveDex Ltd.")]
	[Reference(ProjectNumber="P9790", ProjectName="CyveDex")]
	public class Updater : IDisposable{
		private static TraceSwitch traceSwitch=new TraceSwitch("CyveDex.Updater", "CyveDex.Updater Messages");
		private int updateRate;
		private Thread thread;
		private bool stopThread;
		private bool disposed;
		private UpdateEventHandler updateHandler;
		// constructor
		public Updater(string name, int updateRate){
			this.updateRate=updateRate;
			thread=new Thread(new ThreadStart(ThreadMethod));
			thread.Name="CyveDex Updater: "+name;
			thread.Priority=ThreadPriority.Highest;
			thread.IsBackground=true;
			thread.Start();
		}
		// destructor
		~Updater(){
			Dispose(false);
		}
		//IDisposable
		public void Dispose(){
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing){
			if (!this.disposed){
				if (disposing){
					stopThread=true;
					thread=null;
				}
			}
			this.disposed=true;
		}
		private void ThreadMethod(){
			int time=Environment.TickCount;
			int updateRateLocal=updateRate;
			while(!stopThread){
				try{
					// The delegate is copied to a local so that a concurrent remove cannot null it
					// between the check and the call.
					UpdateEventHandler handler=updateHandler;
					if (handler!=null)
						handler();
				}catch(Exception e){
					Trace.WriteLineIf(traceSwitch.TraceError, e.Message+": "+e.StackTrace, Thread.CurrentThread.Name);
				}
				// deltaTime is how far the loop is ahead of its scheduled time. With a 20 ms rate
				// and 15 ms in hand, it sleeps 15 and pushes the schedule 20 later.
				int deltaTime=time-Environment.TickCount;
				if (deltaTime>2){
					Thread.Sleep(deltaTime);
					time+=updateRateLocal;
				}else if (deltaTime>-10){
					time+=updateRateLocal;
				}else{
					Thread.Sleep(1);
					time=Environment.TickCount;
					time+=updateRateLocal;
				}
			}
		}
		public double UpdateRate{
			get{
				// 20 ms gives 0.02 seconds.
				return updateRate/1000.0;
			}
		}
		public delegate void UpdateEventHandler();
		public event UpdateEventHandler Update{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{
				updateHandler+=value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{
				updateHandler-=value;
			}
		}
	}
}
