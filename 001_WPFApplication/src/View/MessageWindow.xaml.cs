/*
 * Builds a message window from caller-supplied text, caption, button label and optional icon, and
 * closes itself when OK is clicked. A null button label or caption falls back to a fixed default.
 */
namespace WPFApplication.View
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using WPFApplication.ViewModel;
    using NetUtility.Imaging;

    public partial class MessageWindow : Window
    {
        public MessageWindow(Window owner, WindowStartupLocation location, string message, string caption, string okButtonText, System.Drawing.Icon icon)
        {
            InitializeComponent();

            // set window properties
            this.Owner = owner;
            this.WindowStartupLocation = location;
            
            // set window contents
            Message.Text = message;
            OKButton.Content = okButtonText ?? "OK";
            Title = caption ?? "Message Window";
            // C# allows a using block on a null value, so when icon is null no bitmap is created
            // or disposed and the image stays empty.
            using (var tempBitmap = icon != null ? icon.ToBitmap() : null)
            {
                Image.Source = icon != null ? Bitmap.GetBitmapImage(tempBitmap) : null;
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
