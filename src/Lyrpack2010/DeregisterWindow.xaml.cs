/*
 * Window that shows the stored registration details, lets the user deregister once the
 * registration is verified, then relaunches the program under regular privileges and shuts this
 * instance down. OnInitialized runs the static registration check to fill the fields and choose
 * the status message. The deregister button is enabled only when verification fully succeeds, and
 * its handler calls the deregistration step before relaunching.
 */
using System.Windows;
using System.Windows.Controls;
using Lyrpack2010.Architecture;
using Lyrpack2010.Controls.Primitives;

namespace Lyrpack2010
{
    public sealed partial class DeregisterWindow : WindowBaseControl
    {
        private System.Guid TempGuid = System.Guid.Empty;

        public DeregisterWindow()
            : base()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            bool isMercy;

            if (RunRegistrationCheck(out isMercy))
            {
                string emailAddress;

                // Email and code are filled whenever the check passes, including the unconfirmed
                // case.
                if (RegisterMethods.GetRegisteredEmail(out emailAddress))
                {
                    this.tboxUserEmail.Text = emailAddress;
                }

                string userCode;

                if (RegisterMethods.GetRegistrationId(out userCode))
                {
                    this.tboxUserCode.Text = userCode;
                }

                // isMercy means the registration was accepted without online confirmation, so the
                // deregister button stays disabled.
                if (isMercy)
                {
                    this.tboxMessage.Text = "Unable verify registration";
                }
                else
                {
                    this.tboxMessage.Text = "Registration verified, continue";
                    // Only reached when the server confirmed the registration.
                    this.btnUserDeregister.IsEnabled = true;
                }
            }
            else
            {
                this.tboxMessage.Text = "Registration not verified";
            }
        }

        private void btnUserDeregister_Click(object sender, RoutedEventArgs e)
        {
            if (RunDeregistrationProcess())
            {
                this.tboxMessage.Text = "Lyrpack2010 now deregistered";
                MessageBox.Show("Lyrpack2010 will now exit and restart with required privileges.");

                if (!SharedMethods.ReRunAsRegularUser())
                {
                    MessageBox.Show("Lyrpack2010 is unable to run with regular privileges.");
                }

                // Shuts down whether or not the relaunch succeeded.
                System.Windows.Application.Current.Shutdown();
            }
            else
            {
                this.tboxMessage.Text = "Unable to deregister";
            }
        }

        /// <summary>
        /// Returns false unless the local record says registered. Trace: local true while offline
        /// gives true with isMercy set. Local true, online, and IsRegistered returning null gives
        /// the same. IsRegistered returning true or false passes that value through with isMercy
        /// false.
        /// </summary>
        internal static bool RunRegistrationCheck(out bool isMercy)
        {
            isMercy = false;

            bool? attribVar = new bool?(false);
            bool passed = false;

            attribVar = RegisterMethods.IsRegisteredLocally();

            // Null or false local results fall through, leaving passed false.
            if ((attribVar.HasValue) && ((attribVar.HasValue == true) && (attribVar.Value == true)))
            {
                if (SharedMethods.HasInternetConnection())
                {
                    attribVar = RegisterMethods.IsRegistered();

                    if (attribVar.HasValue)
                    {
                        passed = attribVar.Value;
                    }
                    else
                    {
                        isMercy = true;
                        passed = true;
                    }
                }
                else
                {
                    isMercy = true;
                    passed = true;
                }
            }

            return passed;
        }

        private bool RunDeregistrationProcess()
        {
            bool? attribVar = new bool?(false);
            bool passed = false;

            // Being offline, or a null result from Deregister, counts as failure.
            if (SharedMethods.HasInternetConnection())
            {
                attribVar = RegisterMethods.Deregister();

                if (attribVar.HasValue)
                {
                    passed = attribVar.Value;
                }
            }

            return passed;
        }
    }
}
