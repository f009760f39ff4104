namespace Lyrpack2010.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading;
    using Lyrpack2010.Architecture.ThreadBase;
    using Xunit;

    public class PollingThreadTests
    {
        [Fact]
        public void PollsAtOnceThenEachIntervalUntilStopped()
        {
            var events = new BlockingCollection<string>();
            using (var polling = new CountingThread())
            {
                polling.PollComplete += count => events.Add("complete " + count);
                polling.PollFailed += failure => events.Add("failed " + failure.Message);

                DateTime started = DateTime.Now;
                Assert.True(polling.StartPolling());
                Assert.False(polling.StartPolling());

                string first;
                Assert.True(events.TryTake(out first, 5000));
                Assert.Equal("complete 1", first);
                Assert.True(DateTime.Now - started < TimeSpan.FromMilliseconds(250));

                string second, third;
                Assert.True(events.TryTake(out second, 5000));
                Assert.True(events.TryTake(out third, 5000));
                Assert.Equal("failed PollingMethod failed returning false.", second);
                Assert.Equal("failed poll 3 threw", third);
                Assert.True(DateTime.Now - started >= TimeSpan.FromMilliseconds(2 * 300));

                Assert.True(polling.StopPolling());
                Thread.Sleep(500);
                while (events.TryTake(out first))
                {
                }

                Thread.Sleep(1000);
                Assert.Equal(0, events.Count);
            }
        }

        /// <summary>
        /// Poll 1 succeeds, poll 2 returns false, poll 3 throws, and so on.
        /// </summary>
        private sealed class CountingThread : PollingThread<int>
        {
            private int polls;

            public CountingThread()
            {
                this.PollingInterval = TimeSpan.FromMilliseconds(300);
            }

            protected override TimeSpan PollingInterval { get; set; }

            protected override bool PollingMethod(out int result)
            {
                result = Interlocked.Increment(ref this.polls);
                if (result % 3 == 0)
                {
                    throw new InvalidOperationException("poll " + result + " threw");
                }

                return result % 3 == 1;
            }
        }
    }
}
