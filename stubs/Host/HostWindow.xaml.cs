// Part of the stand-in for the host program (a native Windows program, not in this repository):
// each button makes one of the host's calls to App.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WPFApplication;

namespace Host
{
    /// <summary>
    /// The host's main window. Its handle is the parent the component's dialogs are given.
    /// </summary>
    public partial class HostWindow : Window
    {
        private readonly App app;
        private readonly SampleDocument document;
        private string cultureName = "en-US";

        public HostWindow(App app, SampleDocument document)
        {
            this.app = app;
            this.document = document;
            InitializeComponent();
            SourceInitialized += (sender, e) => { document.CynoTiaWindowHandle = Handle; };
        }

        private IntPtr Handle
        {
            get { return new WindowInteropHelper(this).Handle; }
        }

        private void ShowReport(object sender, RoutedEventArgs e)
        {
            app.LaunchReportingWindow();
        }

        /// <summary>
        /// No printer name, so the component shows the print dialog.
        /// </summary>
        private void Print(object sender, RoutedEventArgs e)
        {
            app.PrintReport(null);
        }

        /// <summary>
        /// The printer name "PDF" exports to the document's FileName; the empty ticket changes
        /// nothing in the default one it is merged with.
        /// </summary>
        private void Pdf(object sender, RoutedEventArgs e)
        {
            app.PrintReport(Tuple.Create("PDF", new PrintTicket()));
        }

        private void CompanyConfiguration(object sender, RoutedEventArgs e)
        {
            app.LaunchCompanyConfigurationWindow(Handle, document.CompanyInfo.User, document.CompanyInfo.Company);
        }

        private void UnauthorizedMessage(object sender, RoutedEventArgs e)
        {
            app.DisplayUnauthorizedAccessMessage(Handle);
        }

        /// <summary>
        /// Switches between en-US and de-DE. App keeps the separators it was created with.
        /// </summary>
        private void ChangeCulture(object sender, RoutedEventArgs e)
        {
            string previous = cultureName;
            cultureName = previous == "en-US" ? "de-DE" : "en-US";
            app.UpdateCulture(new CultureInfo(cultureName));
            CultureButton.Content = "Change culture to " + previous;
        }

        /// <summary>
        /// While the host runs a program, the report's buttons are off.
        /// </summary>
        private void ProgramRunning(object sender, RoutedEventArgs e)
        {
            app.EnableButtons(!((CheckBox)sender).IsChecked.GetValueOrDefault());
        }

        private void SimulatedMachineDisabled(object sender, RoutedEventArgs e)
        {
            app.SimMachDisabled(((CheckBox)sender).IsChecked.GetValueOrDefault());
        }

        private void CloseHost(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// However the window closes, the host keeps the report window's place and state for the
        /// next start and closes the component with it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                File.WriteAllLines(Program.ReportingWindowURI, new[] { app.GetReportingWindowProperties(), app.IsReportingWindowMaximized().ToString(), app.IsReportingViewOpen().ToString() });
                app.Close();
            }
        }
    }
}
