/*
 * Code-behind for a one-button message dialog: after InitializeComponent has created the named
 * elements, the constructor sets the start position, text, caption, button label and optional
 * icon, and clicking OK closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using NetUtility.Imaging;

namespace NetUtility.Windows.Controls
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow(WindowStartupLocation location, string message, string caption, string okButtonText, System.Drawing.Icon icon)
        {
            InitializeComponent();

            WindowStartupLocation = location;

            Message.Text = message;
            // Null button text and a null caption are shown as empty, and a null icon leaves the
            // image without a source.
            OKButton.Content = okButtonText ?? string.Empty;
            Title = caption ?? string.Empty;
            Image.Source = (icon != null) ? Bitmap.GetBitmapImage(icon.ToBitmap()) : null;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
