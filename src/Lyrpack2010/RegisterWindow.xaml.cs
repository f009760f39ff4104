using System;
using System.Windows;
using System.Windows.Threading;
using Lyrpack2010.Architecture;
using Lyrpack2010.Controls.Primitives;

namespace Lyrpack2010
{
    /// <summary>
    /// The start-up window: a verified registration opens the main window, otherwise the user
    /// registers with email and registration code.
    /// </summary>
    public sealed partial class RegisterWindow : WindowBaseControl
    {
        public RegisterWindow()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the same check as the deregister window; on a pass the main window is opened once
        /// this window has been shown, after the mercy window when the check could not go online.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            bool isMercy;

            if (DeregisterWindow.RunRegistrationCheck(out isMercy))
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    if (isMercy)
                    {
                        new MercyWindow().ShowDialog();
                    }

                    this.OpenMainWindow();
                }));
            }
        }

        private void btnUserRegister_Click(object sender, RoutedEventArgs e)
        {
            string email = this.tboxUserEmail.Text.Trim();
            Guid registrationId;

            if (email.Length == 0 || !Guid.TryParse(this.tboxUserCode.Text.Trim(), out registrationId))
            {
                this.tboxMessage.Text = "Enter your email and a valid registration code";
            }
            else if (!SharedMethods.HasInternetConnection())
            {
                this.tboxMessage.Text = "No internet connection, unable to register";
            }
            else if (RegisterMethods.Register(email, registrationId) == true)
            {
                this.OpenMainWindow();
            }
            else
            {
                this.tboxMessage.Text = "Unable to register";
            }
        }

        private void OpenMainWindow()
        {
            new MainWindow().Show();

            this.Close();
        }
    }
}
