/*
 * Acts as the top of a view-source tree. It owns settings opened under the source's name and the
 * platform callbacks used to run work off or on the main thread. Work is either queued to the
 * thread pool or run on a BackgroundWorker that is handed to the callbacks for display.
 */
using System;
using CalbeVel.Core;
using System.ComponentModel;
using CalbeVel.Core.Helpers;
using System.Diagnostics;
using System.IO;

namespace CalbeVel.InfoViews.Base {
	public class RootInfoViewSource : InfoViewSource {
		private IInfoViewPlatformCallbacks platformCallbacks;

		public RootInfoViewSource( IInfoSource source, IVisualSettingsAccessor rootSettings )
			: base( source, rootSettings.OpenChildSettings( source.GetName() ) ) {

			// Until a platform assigns its own, the callbacks run main-thread work directly on the
			// calling thread and display nothing.
			this.PlatformCallbacks = new DummyPlatformCallbacks();
		}

		protected internal override RootInfoViewSource RootParent { get { return this; } }

		public IInfoViewPlatformCallbacks PlatformCallbacks {
			get { return this.platformCallbacks; }
			set { this.platformCallbacks = value; }
		}
			
		internal Stream ExtractIImage( IImage src ) {
			if( src == null ) return null;
			Debug.Assert( src.GetUid() != String.Empty, "Image caching is not supported yet" );

			return src.GetData();
		}

		/// <summary>
		/// When waiting is asked, the worker runs the method on its own thread and the callbacks
		/// get the worker and the execution control. The worker is disposed as soon as
		/// DisplayBackgroundWork returns. Without waiting, nothing tracks the queued call.
		/// </summary>
		private void ExecAsyncCall( AsyncCallMethod method, bool waitForFinish, IExecutionControl exec ) {
			if( !waitForFinish )
				System.Threading.ThreadPool.QueueUserWorkItem( delegate( Object e ) { method(); } );
			else {
				using( BackgroundWorker bWorker = new BackgroundWorker() ) {
					bWorker.DoWork += new DoWorkEventHandler( bWorker_DoWork );
					bWorker.RunWorkerAsync( method );
					this.PlatformCallbacks.DisplayBackgroundWork( bWorker, exec );
				}
			}
		}

		public void ExecAsyncCall( AsyncCallMethod method, bool waitForFinish ) {
			ExecAsyncCall( method, waitForFinish, null );
		}

		public void ExecAsyncCall( IExecutionControl exec, bool waitForFinish ) {
			ExecAsyncCall( delegate() {
				exec.Execute();
			}, waitForFinish, exec );
		}

		void bWorker_DoWork( object sender, DoWorkEventArgs e ) {
			AsyncCallMethod method = (AsyncCallMethod)e.Argument;
			method();
		}

		public void ExecInMainThread( AsyncCallMethod method, bool waitForFinish ) {
			PlatformCallbacks.ExecInMainThread( method, waitForFinish );
		}
	}

	class DummyPlatformCallbacks : IInfoViewPlatformCallbacks {
		public void DisplayBackgroundWork( BackgroundWorker worker, IExecutionControl exec ) {
		}

		public void ExecInMainThread( AsyncCallMethod method, bool waitForTheEnd ) {
			method();
		}
	}
}
