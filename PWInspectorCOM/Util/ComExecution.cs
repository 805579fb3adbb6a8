using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace PWInspectorCOM.Util
{
    /// <summary>
    /// Runs calls with an OLE message filter registered, which has the calls that a busy COM server
    /// rejects retried instead of failed. Where COM cannot register a filter (not Windows, or not a
    /// single-threaded apartment), the call runs without one.
    /// </summary>
    public class ComExecution : IComExecution
    {
        private const int SERVERCALL_RETRYLATER = 2;

        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

        public void ExecuteWithFilter(Action func)
        {
            this.ExecuteWithFilter(() =>
            {
                func();
                return true;
            });
        }

        public T ExecuteWithFilter<T>(Func<T> func)
        {
            IOleMessageFilter oldFilter = null;
            bool registered = Environment.OSVersion.Platform == PlatformID.Win32NT && CoRegisterMessageFilter(new MessageFilter(), out oldFilter) == 0;
            try
            {
                return func();
            }
            finally
            {
                if (registered)
                {
                    CoRegisterMessageFilter(oldFilter, out oldFilter);
                }
            }
        }

        /// <summary>
        /// A message filter only works in a single-threaded apartment: other threads run the call
        /// directly.
        /// </summary>
        public T ExecuteWithFilterIfNeeded<T>(Func<T> func)
        {
            return Thread.CurrentThread.GetApartmentState() == ApartmentState.STA ? this.ExecuteWithFilter(func) : func();
        }

        private class MessageFilter : IOleMessageFilter
        {
            public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
            {
                return 0; // SERVERCALL_ISHANDLED
            }

            public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
            {
                // Retry at once while the server asks to retry later; cancel any other rejection.
                return dwRejectType == SERVERCALL_RETRYLATER ? 99 : -1;
            }

            public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
            {
                return 2; // PENDINGMSG_WAITDEFPROCESS
            }
        }
    }
}
