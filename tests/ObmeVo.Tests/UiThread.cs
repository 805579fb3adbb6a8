using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The one thread with windows of the test process, as Excel's main thread: Mono's
    /// WindowsFormsSynchronizationContext posts through one control made on the first thread that
    /// uses it, so every UI test runs on this thread, whose message loop lives as long as the process.
    /// </summary>
    internal static class UiThread
    {
        internal static readonly Lazy<SynchronizationContext> Context = new Lazy<SynchronizationContext>(() =>
        {
            SynchronizationContext context = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                context = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(context);
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return context;
        });

        /// <summary>Runs the body on the UI thread and waits for it; its failure is the test's.</summary>
        internal static void Run(Action body)
        {
            Exception failure = null;
            var done = new ManualResetEventSlim();
            Context.Value.Post(_ =>
            {
                try
                {
                    body();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    done.Set();
                }
            }, null);
            Assert.True(done.Wait(TimeSpan.FromMinutes(3)), "the UI thread did not finish");
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }
    }
}
