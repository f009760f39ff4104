// The tests share the registry, the user's folders and the stand-ins' ports.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lyrpack2010.Tests
{
    using System;
    using System.Threading;
    using System.Windows.Threading;

    /// <summary>
    /// One Dispatcher running on its own thread, as the program's UI thread runs one (Mono runs
    /// only one Dispatcher at a time).
    /// </summary>
    internal static class Dispatchers
    {
        private static readonly Lazy<Dispatcher> Shared = new Lazy<Dispatcher>(() =>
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
        });

        public static Dispatcher UiThread
        {
            get { return Shared.Value; }
        }
    }
}
