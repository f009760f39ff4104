using System;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Lyrpack2010.Architecture;

namespace Lyrpack2010.Controls.Primitives
{
    /// <summary>
    /// Shared base window: fixed default size, drag anywhere with the left button, Aero frame when
    /// available.
    /// </summary>
    public class WindowBaseControl : Window
    {
        // Boolean value to assist with sizing
        private bool propNeverRendered = true;

        public WindowBaseControl()
            : base()
        {
            // Set a few properties to tweak my custom window
            this.Title = "Lyrpack2010";
            this.Height = 525;
            this.Width = 325;
            this.MinWidth = 300;
            this.MinHeight = 300;

            // Handled on the whole window so a left press anywhere on it moves the window.
            this.MouseDown += OnMouseDown;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        
        /// <summary>
        /// Walks up a UIElements's logical tree to find the root window.
        /// </summary>
        /// <param name="element">The UIElement whose owner window to find</param>
        /// <returns>The root window whose logical tree contains element</returns>
        public static Window FindWindow(FrameworkElement element)
        {
            object elementWindow = null;

            // A window passed in is returned as is; otherwise returns null when no Window ancestor
            // exists in the logical tree.
            if (element is Window)
            {
                elementWindow = element;
            }
            else
            {
                DependencyObject parent = element.Parent;

                while (parent != null)
                {
                    // Only strict subclasses of Window match here, so a plain Window parent is
                    // passed over.
                    if (parent.GetType().IsSubclassOf(typeof(Window)))
                    {
                        elementWindow = parent;
                        break;
                    }

                    // ascend the logical tree
                    parent = LogicalTreeHelper.GetParent(parent);
                }
            }

            return elementWindow as Window;
        }
        
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Without Aero the extended frame has nothing to show through, so a solid white
            // background is used instead.
            if (NativeWrappers.IsAeroEnabled())
            {
                NativeWrappers.ExtendAeroFrame(this, 2, 25, 2, 41);
            }
            else
            {
                this.Background = Brushes.White;
            }

            base.OnRender(drawingContext);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            // Runs once: after the first render the window stops sizing to content and the content
            // stretches with the window.
            if (propNeverRendered)
            {
                // Stop sizing to content and let the content
                // follow the window size
                this.SizeToContent = System.Windows.SizeToContent.Manual;

                FrameworkElement content = this.Content as FrameworkElement;

                if (content != null)
                {
                    // NaN restores automatic sizing so the content follows later window resizes.
                    content.Width = Double.NaN;
                    content.Height = Double.NaN;
                }

                // Never again!
                this.propNeverRendered = false;
            }

            base.OnContentRendered(e);
        }
    }
}
