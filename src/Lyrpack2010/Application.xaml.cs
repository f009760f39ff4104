using System.Windows;
using System.Windows.Resources;
using System.Threading;
using Lyrpack2010.Architecture;

namespace Lyrpack2010
{
    public partial class App : System.Windows.Application
    {
        private static Mutex Mutex;
        
        /// <summary>
        /// Rights come first: without registry write access the process restarts elevated and this
        /// copy exits before the instance check.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            // first make sure we have enough rights
            if (!SharedMethods.HasRegistryWriteAccess())
            {
                if (!SharedMethods.ReRunAsElevatedUser())
                {
                    MessageBox.Show("Lyrpack2010 is unable to run with requested privileges.");
                }

                // Shuts down even after a successful elevated restart, leaving the new process to
                // continue.
                Current.Shutdown();
            }
            else
            {
                // then check for multiple instances
                if (CreateInstanceMutex())
                {
                    // allow normal startup process to commence
                    base.OnStartup(e);
                }
                else
                {
                    // shut down immediately
                    Current.Shutdown();
                }
            }
        }
        
        /// <summary>
        /// Also runs after the early shutdowns in OnStartup, when the mutex may be null or already
        /// closed.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // close the mutex
            ReleaseInstanceMutex();

            // allow normal closing process to commence
            base.OnExit(e);
        }

        /// <summary>
        /// Attempts to ceate a mutex to test for existing instances.
        /// </summary>
        /// <returns>True if the mutex was successfully created, else false</returns>
        private static bool CreateInstanceMutex()
        {
            // test for an existing mutex first
            bool mutexWasCreated = false;

            try
            {
                // The name is machine-wide, so a second copy gets mutexWasCreated false and exits.
                Mutex = new Mutex(true, "Lyrpack2010", out mutexWasCreated);

                if (!mutexWasCreated)
                {
                    // A copy that did not create the mutex drops its handle at once, leaving
                    // ownership with the first copy.
                    ReleaseInstanceMutex();
                }
            }
            catch
            { }
            
            return mutexWasCreated;
        }

        /// <summary>
        /// Closes an existing mutex after testing for instances.
        /// </summary>
        private static void ReleaseInstanceMutex()
        {
            // close the mutex
            try
            {
                if (Mutex != null)
                {
                    Mutex.Close();
                }
            }
            catch
            { }
        }
    }
}
