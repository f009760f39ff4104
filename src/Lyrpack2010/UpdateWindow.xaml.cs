/*
 * Runs an external updater program from the application's startup folder and shows its outcome in
 * the window's text box. When the window initializes, it shows instructions. Clicking update
 * launches the updater, maps its integer result to a status message, and shuts the application
 * down when that result is 0.
 */
namespace Lyrpack2010
{
    using System;
    using System.IO;
    using System.Windows;
    using Lyrpack2010.Architecture;
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public sealed partial class UpdateWindow : WindowBaseControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateWindow"/> class.
        /// </summary>
        public UpdateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the window has been initialized.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> that contains the event data.</param>
        private void OnInitialized(object sender, EventArgs e)
        {
            // Each part ends with a line break, so the text shows as four short lines.
            this.DescriptionView.LyricsText.Text =
                "If an update is found " + Environment.NewLine +
                "Lyrpack2010 will shutdown " + Environment.NewLine +
                "to apply it and then restart, " + Environment.NewLine +
                "click the button above to continue." + Environment.NewLine;
        }

        /// <summary>
        /// Called when [update clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void OnUpdateClicked(object sender, RoutedEventArgs e)
        {
            int result = 0;

            this.DescriptionView.LyricsText.Text = "Checking for updates..." + Environment.NewLine;

            // The updater's path is built from the shared startup folder, so it is looked for next
            // to the application rather than in the current working directory.
            string fileName = Path.Combine(SharedStrings.StartupFolder, "Lyrpack2010.UpdateInitiator.exe");
            
            // When the process cannot be run, the result value is never read and the method stops
            // after reporting the failure.
            if (!SharedMethods.TryRunProcess(fileName, true, out result))
            {
                this.DescriptionView.LyricsText.Text = "Updater failed to run." + Environment.NewLine;

                return;
            }

            // The result values -1, -2 and -3 each map to their own message, 0 means an update was
            // downloaded, and any other value falls through to the unknown-error message.
            if (result == -1)
            {
                this.DescriptionView.LyricsText.Text =
                    "No update available, " + Environment.NewLine +
                    "or the updater could " + Environment.NewLine +
                    "not check." + Environment.NewLine;
            }
            else if (result == -2)
            {
                this.DescriptionView.LyricsText.Text =
                    "Updater failed to " + Environment.NewLine +
                    "download update." + Environment.NewLine;
            }
            else if (result == -3)
            {
                this.DescriptionView.LyricsText.Text =
                    "Updater failed to " + Environment.NewLine +
                    "start update." + Environment.NewLine;
            }
            else if (result == 0)
            {
                this.DescriptionView.LyricsText.Text =
                    "Update available and " + Environment.NewLine +
                    "downloaded, installing..." + Environment.NewLine;

                // Only a result of 0 ends the application, after the installing message has been
                // set.
                Application.Current.Shutdown();
            }
            else
            {
                this.DescriptionView.LyricsText.Text =
                    "An unknown error occured." + Environment.NewLine;
            }
        }

        #endregion
    }
}
