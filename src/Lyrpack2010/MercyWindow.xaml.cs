namespace Lyrpack2010
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// Interaction logic for MercyWindow.xaml
    /// </summary>
    public sealed partial class MercyWindow : WindowBaseControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MercyWindow"/> class.
        /// </summary>
        public MercyWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Window.Initialized"/> event.
        /// This method is invoked whenever <see cref="P:System.Windows.Window.IsInitialized"/> is set to true internally.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> that contains the event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            // Only calls the base; there is no extra setup for this window.
            base.OnInitialized(e);
        }

        /// <summary>
        /// Handles the SelectionChanged event of the ComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Opens only the first newly selected item; a deselection reports no added items
                // and does nothing.
                if (e.AddedItems.Count >= 1)
                {
                    // An item that is not a Hyperlink, has no NavigateUri, or fails to launch
                    // throws here, and the empty catch drops it, so nothing is shown to the user.
                    Process.Start((e.AddedItems[0] as Hyperlink).NavigateUri.AbsoluteUri);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the Click event of the btnContinue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            // Close is used rather than setting a dialog result, so a caller using ShowDialog gets
            // a null result.
            this.Close();
        }

        #endregion
    }
}
