/*
 * Runs an abstract PollingMethod on a System.Threading.Timer and reports each outcome through the
 * PollComplete or PollFailed events. These are raised either directly on the timer's thread-pool
 * thread or queued to a WPF Dispatcher. StartPolling, StopPolling and ChangePolling reschedule the
 * timer and flip propIsPolling together under one write lock. IsPolling reads that flag under the
 * read lock. Dispose stops the timer, then releases both the timer and the lock.
 */
using System;
using System.Threading;
using System.Windows.Threading;

namespace Lyrpack2010.Architecture.ThreadBase
{
    /// <summary>
    /// PollingThread
    /// </summary>
    public abstract class PollingThread<Result> : IDisposable
    {
        #region Member Variables
        /// <summary>
        /// Created disabled in the constructor; it only fires once StartPolling or ChangePolling
        /// gives it a finite due time.
        /// </summary>
        private Timer propTimer;

        private Result propResult;

        /// <summary>
        /// Guards only propIsPolling and the timer rescheduling, not the callbacks themselves.
        /// NoRecursion means a thread that already holds it cannot enter it again.
        /// </summary>
        private readonly ReaderWriterLockSlim propLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        private bool propIsPolling;
        /// <summary>
        /// When null, events are raised synchronously on the timer's thread.
        /// </summary>
        private Dispatcher propDispatcher;
        #endregion

        #region Methods
        /// <summary>
        /// PollingInterval is the number of second to sleep between calls to PollingMethod
        /// </summary>
        protected abstract TimeSpan PollingInterval { get; set; }

        /// <summary>
        /// This function is called on every polling iteration
        /// a true return value will call PollComplete
        /// a false return value will call PollFailed
        /// </summary>
        /// <param name="result">The result of the polling iteration, only valid on true return.</param>
        protected abstract bool PollingMethod(out Result result);

        /// <summary>
        /// PollingThread
        /// </summary>
        public PollingThread()
            : this(false, null)
        {
        }

        /// <summary>
        /// PollingThread
        /// </summary>
        /// <param name="start">Automatically start the polling event.</param>
        public PollingThread(bool start)
            : this(start, null)
        {
        }

        /// <summary>
        /// PollingThread
        /// </summary>
        /// <param name="dispatcher">
        /// Specifiy an alternate dispatcher, to fire events on.
        /// </param>
        public PollingThread(Dispatcher dispatcher)
            : this(false, dispatcher)
        {
        }

        /// <summary>
        /// PollingThread
        /// </summary>
        /// <param name="dispatcher">
        /// Specifiy an alternate dispatcher, to fire events on.
        /// </param>
        /// <param name="start">Automatically start the polling event.</param>
        public PollingThread(bool start, Dispatcher dispatcher)
        {
            propDispatcher = dispatcher;
            // Infinite due time and period keep the callback from running until polling is
            // started.
            propTimer = new Timer(new TimerCallback(InvokePollingMethod), null, Timeout.Infinite, Timeout.Infinite);

            if (start) StartPolling();
        }

        /// <summary>
        /// StartEventPolling
        /// </summary>
        public bool StartPolling()
        {
            // IsPolling takes and releases the read lock before the write lock is requested, so
            // the two locks are never held together by this thread.
            if (!IsPolling())
            {
                // Under NoRecursion a second EnterWriteLock on the same thread would throw; this
                // turns that case into an InvalidOperationException instead.
                if (!propLock.IsWriteLockHeld)
                {
                    propLock.EnterWriteLock();
                    try
                    {
                        // A zero due time fires the first poll at once. The interval is read only
                        // here, so a later change to PollingInterval needs ChangePolling to take
                        // effect.
                        propTimer.Change(TimeSpan.Zero, PollingInterval);
                        propIsPolling = true;
                        return true;
                    }
                    finally
                    {
                        propLock.ExitWriteLock();
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            return false;
        }

        /// <summary>
        /// StopPolling
        /// </summary>
        public bool StopPolling()
        {
            if (IsPolling())
            {
                if (!propLock.IsWriteLockHeld)
                {
                    propLock.EnterWriteLock();
                    try
                    {
                        // Disables the timer without disposing it, so StartPolling can resume it
                        // later. A callback already running still finishes and raises its event.
                        propTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        propIsPolling = false;
                        return true;
                    }
                    finally
                    {
                        propLock.ExitWriteLock();
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            return false;
        }

        /// <summary>
        /// Changes the PollingInterval dynamically.
        /// </summary>
        public bool ChangePolling()
        {
            // StopPolling clears the flag first. The block below then restarts the timer with the
            // current PollingInterval. It returns false when polling was not active.
            if (IsPolling() && StopPolling())
            {
                if (!propLock.IsWriteLockHeld)
                {
                    propLock.EnterWriteLock();
                    try
                    {
                        // Unlike StartPolling, the first poll comes after one full interval. For
                        // example, with a 30-second interval the next call is 30 seconds after
                        // ChangePolling.
                        propTimer.Change(PollingInterval, PollingInterval);
                        propIsPolling = true;
                        return true;
                    }
                    finally
                    {
                        propLock.ExitWriteLock();
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            return false;
        }

        /// <summary>
        /// IsPolling
        /// </summary>
        public bool IsPolling()
        {
            // Throws instead of recursing when the calling thread already holds the read lock.
            if (!propLock.IsReadLockHeld)
            {
                propLock.EnterReadLock();
                try
                {
                    return propIsPolling;
                }
                finally
                {
                    propLock.ExitReadLock();
                }
            }
            throw new InvalidOperationException();
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the timer before disposing the timer and lock, because StopPolling still
                // needs the lock.
                if (IsPolling()) StopPolling();
                propTimer.Dispose();
                propLock.Dispose();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// PollFailed
        /// </summary>
        public event Action<Exception> PollFailed;
        /// <summary>
        /// PollComplete
        /// </summary>
        public event Action<Result> PollComplete;

        /// <summary>
        /// Invokes the PollingMethod, based on the timer.
        /// </summary>
        private void InvokePollingMethod(object state)
        {
            // Timer callback. System.Threading.Timer does not wait for a previous callback, so a
            // PollingMethod slower than PollingInterval can run on several threads at once.
            Exception failure = null;
            bool bResult = false;
            Result result = default(Result);
            try
            {
                // Any exception is caught and left with bResult false, so it is reported through
                // PollFailed rather than escaping onto the thread-pool thread.
                bResult = PollingMethod(out result);
            }
            catch (Exception ex)
            {
                failure = ex;
            }

            if (bResult)
            {
                if (PollComplete != null)
                {
                    if (propDispatcher == null)
                    {
                        PollComplete(result);
                    }
                    else
                    {
                        // BeginInvoke queues the handler asynchronously, so the timer thread does
                        // not wait for the dispatcher's thread.
                        propDispatcher.BeginInvoke(PollComplete, result);
                    }
                }
            }
            else
            {
                // A plain false return carries no exception, so a generic one is built and
                // PollFailed always receives a non-null argument.
                if (failure == null) failure = new Exception("PollingMethod failed returning false.");
                if (PollFailed != null)
                {
                    if (propDispatcher == null)
                    {
                        PollFailed(failure);
                    }
                    else
                    {
                        propDispatcher.BeginInvoke(PollFailed, failure);
                    }
                }
            }
        }
        #endregion
    }
}
