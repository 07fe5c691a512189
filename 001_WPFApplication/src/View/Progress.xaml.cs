using System.Windows;

namespace WPFApplication.View
{
    /// <summary>
    /// A progress window for printing and exporting; the caller drives its ProgressBar.
    /// </summary>
    public partial class Progress : Window
    {
        public Progress(string caption)
        {
            InitializeComponent();
            Title = caption;
        }
    }
}
