using System.Windows;

namespace Lyrpack2010.Controls.Menus
{
    using Lyrpack2010.Controls.Primitives;

    /// <summary>
    /// The File menu that contains the Exit option.
    /// </summary>
    public sealed partial class FileMenu :
        MenuItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileMenu"/> class.
        /// </summary>
        public
        FileMenu()
        {
            // Loads the Exit item declared in the XAML and wires its Click handler.
            this.InitializeComponent();
        }

        /// <summary>
        /// Shutdown the application.
        /// </summary>
        private void
        OnExitSelected(object sender, RoutedEventArgs e)
        {
            // Shutting down closes the main window, so its Closing handler still runs and stops
            // the watcher and locator.
            Application.Current.Shutdown();
        }
    }
}
