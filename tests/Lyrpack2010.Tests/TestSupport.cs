// The tests share the registry, the user's folders and the stand-ins' ports.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lyrpack2010.Tests
{
    using System.Threading;
    using System.Windows.Threading;

    /// <summary>
    /// A Dispatcher running on its own thread, as the program's UI thread runs one.
    /// </summary>
    internal static class Dispatchers
    {
        public static Dispatcher StartOnOwnThread()
        {
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            return dispatcher;
        }
    }
}
