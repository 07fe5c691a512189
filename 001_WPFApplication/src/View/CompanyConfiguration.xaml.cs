using System.IO;
using System.Windows;
using WPFApplication.Model;

namespace WPFApplication.View
{
    /// <summary>
    /// Edits the company's name and address and picks the logo shown in report headers. Nothing
    /// changes until OK: the logo is then copied to App.ReportingLogoDataPath.
    /// </summary>
    public partial class CompanyConfiguration : Window
    {
        private readonly CompanyInfo companyInfo;

        public CompanyConfiguration(CompanyInfo companyInfo)
        {
            InitializeComponent();
            this.companyInfo = companyInfo;
            CompanyName.Text = companyInfo.Company.Name;
            CompanyAddress.Text = companyInfo.Company.Address;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog { Filter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif" };
            if (openFileDialog.ShowDialog(this).GetValueOrDefault())
                LogoFileName.Text = openFileDialog.FileName;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            companyInfo.Company.Name = CompanyName.Text;
            companyInfo.Company.Address = CompanyAddress.Text;
            if (!string.IsNullOrEmpty(LogoFileName.Text))
                File.Copy(LogoFileName.Text, App.ReportingLogoDataPath, true);
            DialogResult = true;
        }
    }
}
