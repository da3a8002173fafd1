/*
 * Lets platform code show progress of background work and run callbacks on the main thread.
 */
using System.ComponentModel;

using CalbeVel.Core;

namespace CalbeVel.InfoViews.Base
{
    public interface IInfoViewPlatformCallbacks
    {
        void DisplayBackgroundWork(BackgroundWorker worker, IExecutionControl exec);
		void ExecInMainThread(AsyncCallMethod method, bool waitForFinish);
    }
}
