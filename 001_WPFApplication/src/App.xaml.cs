/*
 * Sets up the WPF application and runs the report window on its own STA thread, with its own
 * dispatcher. The constructor adjusts the culture's number format, starts a helper STA thread,
 * creates the reporting folder and merges the shared resource dictionaries. InitializeReporting
 * then starts the reporting thread, which builds the report view model and its window and stores
 * the static ReportingDispatcher. The report and reportView fields belong to that thread. Most
 * later calls reach them by posting work through ReportingDispatcher, so those calls need
 * InitializeReporting to have run first.
 */
using CodeProject.WPFLocalization;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using WPFApplication.Model;
using WPFApplication.Properties;
using WPFApplication.Utility;
using WPFApplication.View;
using WPFApplication.ViewModel;
using NetUtility;
using NetUtility.Windows.Controls;
using System.Drawing;
using System.Xml.Serialization;
using System.Printing;
using System.Windows.Xps.Packaging;
using DocumentFormat.OpenXml.Packaging;
using Path = System.IO.Path;
using TypeConverter = WPFApplication.Utility.TypeConverter;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace WPFApplication
{
    public class App : Application
    {
        public const string GalbeNorNameSpace = "https://www.galbenor.com";
        /// <summary>
        /// Set on the reporting thread once InitializeReporting's thread starts, and null before
        /// that. Each method that posts to the report goes through this dispatcher.
        /// </summary>
        public static Dispatcher ReportingDispatcher;
        /// <summary>
        /// Created on the reporting thread together with reportView below, and read there through
        /// ReportingDispatcher.
        /// </summary>
        private ViewModel.Report report;
        private View.Report reportView;
        private static readonly Logger Log = new Logger(typeof(App));

        /// <summary>
        /// Assigned asynchronously by the thread that CreateUIHelper starts, so it can still be
        /// null just after the constructor returns.
        /// </summary>
        public static Dispatcher UIHelperDispatcher;
        public static readonly string CynoTiaDirectory = Folders.GetCynoTiaForWindowsFolder();
        /// <summary>
        /// Built by plain concatenation, so CynoTiaDirectory must end with a path separator for the
        /// reporting folder to sit inside it. The file paths below also rely on the trailing
        /// backslash here.
        /// </summary>
        public static readonly string ReportingDirectory = new StringBuilder(CynoTiaDirectory).Append(@"Reporting\").ToString();
        public static readonly string ReportingTemplatesURI = new StringBuilder(ReportingDirectory).Append("test.xml").ToString();
        public static readonly string ReportingHeaderTemplatesURI = new StringBuilder(ReportingDirectory).Append("templates.xml").ToString();
        public static readonly string ReportingConfigurationURI = new StringBuilder(ReportingDirectory).Append("configuration.xml").ToString();
        public static readonly string ReportingLogoDataPath = new StringBuilder(ReportingDirectory).Append("logo.data").ToString();

        /// <summary>
        /// Merged into the application resources in SetResources, together with the other template
        /// dictionaries.
        /// </summary>
        public static readonly Uri ReportItemDataTemplateUri = new Uri("/WPFApplication;component/Template/Resource/ReportItem.xaml", UriKind.Relative);

        /// <summary>
        /// Kept so that both the constructor and UpdateCulture apply the same overrides in
        /// SetCulture. A null or empty separator falls back to the en-US value, and a null or empty
        /// nanSymbol keeps the culture's own symbol.
        /// </summary>
        private string numberDecimalSeparator;
        private string numberGroupSeparator;
        private string nanSymbol;

        static App()
        {
            string buildVersion = ThirdParty.ThirdParty.ClassName;
        }

        /// <summary>
        /// Shows a modal error box over a native parent window. It starts from English texts and
        /// swaps in the resource strings; if the lookup throws, it logs the error and keeps
        /// whatever texts were already set.
        /// </summary>
        public void DisplayUnauthorizedAccessMessage(IntPtr handleToParentWindow)
        {
            string CAPTION = "Unauthorized Access";
            string MESSAGE = "You are not authorized";
            string OK = "OK";

            try
            {
                CAPTION = WPFApplication.Properties.Resources.ResourceManager.GetString("Unauthorize_Access_Caption");
                MESSAGE = WPFApplication.Properties.Resources.ResourceManager.GetString("Unauthorize_Access_Message");
                OK = WPFApplication.Properties.Resources.ResourceManager.GetString("OK");
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }

            NetUtility.Windows.Controls.MessageWindow dlg = new NetUtility.Windows.Controls.MessageWindow(WindowStartupLocation.CenterOwner, MESSAGE, CAPTION, OK, SystemIcons.Error);
            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Setting Owner to the native handle ties the WPF dialog to a non-WPF parent, so
            // CenterOwner centres it on that window. The helper object is not kept after this
            // line.
            new WindowInteropHelper(dlg) { Owner = handleToParentWindow };
            dlg.ShowDialog();
        }

        /// <summary>
        /// SetCulture runs first because it replaces cultureInfo, passed by ref, with the adjusted
        /// clone. That way the helper thread started next gets the custom separators too.
        /// </summary>
        public App(CultureInfo cultureInfo, string numberDecimalSeparator, string numberGroupSeparator, string nanSymbol)
        {
            this.numberDecimalSeparator = numberDecimalSeparator;
            this.numberGroupSeparator = numberGroupSeparator;
            this.nanSymbol = nanSymbol;

            SetCulture(ref cultureInfo);
            CreateUIHelper(cultureInfo);
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            CreateReportingDirectory();
            SetResources();
        }

        /// <summary>
        /// Starts a background STA thread that owns a dispatcher loop. WPF needs STA, and being a
        /// background thread it does not keep the process alive once the main window closes.
        /// </summary>
        private static void CreateUIHelper(CultureInfo cultureInfo)
        {
            Thread appThread = new Thread(new ThreadStart(() =>
            {
                UIHelperDispatcher = Dispatcher.CurrentDispatcher;
                Dispatcher.CurrentDispatcher.Thread.CurrentCulture = cultureInfo;
                Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = cultureInfo;
                Dispatcher.Run();
            }));
            appThread.SetApartmentState(ApartmentState.STA);
            appThread.IsBackground = true;
            appThread.Start();
        }

        /// <summary>
        /// Stops the reporting thread's dispatcher loop first. It then queues Shutdown on the main
        /// dispatcher, so the app shuts down after the current call returns rather than inside it.
        /// </summary>
        public void Close()
        {
            ReportingDispatcher.InvokeShutdown();
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Shutdown();
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Changes the calling thread's culture and TypeConverter.NumberFormat, then gives the
        /// reporting thread the same adjusted culture and re-formats the report's items.
        /// </summary>
        public void UpdateCulture(CultureInfo cultureInfo)
        {
            // After this call cultureInfo is the adjusted clone, and the lambda below captures
            // that clone for the reporting thread.
            SetCulture(ref cultureInfo);
            LocalizationManager.UpdateValues();

            // Queued without waiting: the reporting thread takes the new culture, then every page
            // refreshes its items so their numbers re-format.
            ReportingDispatcher.BeginInvoke(new Action(() =>
            {
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                foreach (var page in report.Document.Pages.Items)
                    page.UpdateInstructions();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// The view model and window are built inside the new thread because WPF objects can only
        /// be used on the thread that created them. Dispatcher.Run keeps that thread alive to serve
        /// later BeginInvoke and Invoke calls.
        /// </summary>
        public void InitializeReporting(IDocument document, CultureInfo cultureInfo, Tuple<int, int, int, int> reportingWindowProperties, bool windowMaximized)
        {
            Thread appThread = new Thread(new ThreadStart(() =>
            {
                ReportingDispatcher = Dispatcher.CurrentDispatcher;
                Dispatcher.CurrentDispatcher.Thread.CurrentCulture = cultureInfo;
                Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = cultureInfo;
                report = new ViewModel.Report(document);
                reportView = new View.Report(reportingWindowProperties.Item1, reportingWindowProperties.Item2, reportingWindowProperties.Item3, reportingWindowProperties.Item4, windowMaximized, report);
                // Closing is cancelled and the window only hidden, so the same window and thread
                // survive and LaunchReportingWindow can show it again.
                reportView.Closing += (s, e) => { e.Cancel = true; reportView.Hide(); };
                reportView.Loaded += (s, e) => { report.UpdateView(); };

                Dispatcher.Run();
            }));
            appThread.SetApartmentState(ApartmentState.STA);
            appThread.IsBackground = true;
            appThread.Start();
        }

        /// <summary>
        /// Works on a clone because the caller's CultureInfo may be read-only, while a clone can be
        /// written. For example, numberDecimalSeparator "," makes 1.5 show as "1,5", and an empty
        /// value gives en-US ".". The result goes to the calling thread and to the static
        /// TypeConverter.NumberFormat.
        /// </summary>
        private void SetCulture(ref CultureInfo cultureInfo)
        {
            CultureInfo DEFAULT_CULTURE = new CultureInfo("en-US");
            cultureInfo = (CultureInfo) cultureInfo.Clone();

            if (!string.IsNullOrEmpty(numberDecimalSeparator))
            {
                cultureInfo.NumberFormat.NumberDecimalSeparator = numberDecimalSeparator;
            }
            else
            {
                cultureInfo.NumberFormat.NumberDecimalSeparator = DEFAULT_CULTURE.NumberFormat.NumberDecimalSeparator;
            }

            if (!string.IsNullOrEmpty(numberGroupSeparator))
            {
                cultureInfo.NumberFormat.NumberGroupSeparator = numberGroupSeparator;
            }
            else
            {
                cultureInfo.NumberFormat.NumberGroupSeparator = DEFAULT_CULTURE.NumberFormat.NumberGroupSeparator;
            }

            if (!string.IsNullOrEmpty(nanSymbol))
            {
                cultureInfo.NumberFormat.NaNSymbol = nanSymbol;
            }

            Dispatcher.CurrentDispatcher.Thread.CurrentCulture = cultureInfo;
            Dispatcher.CurrentDispatcher.Thread.CurrentUICulture = cultureInfo;
            TypeConverter.NumberFormat = cultureInfo.NumberFormat;
        }

        /// <summary>
        /// A minimized window is restored, a visible one is brought to the front, and a hidden one
        /// (after Closing) is shown again. The work runs on the reporting thread without waiting.
        /// </summary>
        public void LaunchReportingWindow()
        {
            ReportingDispatcher.BeginInvoke(new Action(() =>
            {
                if (reportView.WindowState == WindowState.Minimized)
                {
                    reportView.WindowState = WindowState.Normal;
                }
                else if (reportView.Visibility == Visibility.Visible)
                {
                    reportView.Activate();
                }
                else
                {
                    reportView.Show();
                }
            }), DispatcherPriority.Normal);
        }

        public void LaunchCompanyConfigurationWindow(IntPtr handleToParentWindow, User user, Company company)
        {
            // The dialog is created and shown modally on the calling thread, not on the reporting
            // thread.
            CompanyConfiguration dlg = new CompanyConfiguration(new CompanyInfo(user, company));
            new WindowInteropHelper(dlg) { Owner = handleToParentWindow };
            // After OK the reporting thread sets the header again, as choosing a template does, so
            // the report shows the new name, address and logo.
            if (dlg.ShowDialog().GetValueOrDefault())
                ReportingDispatcher.BeginInvoke(new Action(() => report.Document.Header = new ViewModel.Grid((ViewModel.Grid)report.Document.Header, report.Document)), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Invoke blocks until the reporting thread has filled result, so the string is complete
        /// when it is returned. The format is "Top Left Width Height", for example "100 50 800
        /// 600". The numbers are formatted under the reporting thread's culture, so "," as decimal
        /// separator gives "100,5".
        /// </summary>
        public string GetReportingWindowProperties() 
        {
            StringBuilder result = new StringBuilder();
            ReportingDispatcher.Invoke(new Action(() => result.Append(reportView.Top).Append(" ").Append(reportView.Left).Append(" ").Append(reportView.Width).Append(" ").Append(reportView.Height)));
            return result.ToString();
        }

        public bool IsReportingWindowMaximized() 
        {
            bool windowMaximized = false;
            // Waiting on the operation at Send priority blocks the caller until the reporting
            // thread has read WindowState, just as a synchronous Invoke would.
            ReportingDispatcher.BeginInvoke(new Action(() => windowMaximized = reportView.WindowState == WindowState.Maximized), DispatcherPriority.Send).Wait();
            return windowMaximized;
        }

        public bool IsReportingViewOpen() 
        {
            bool viewOpen = false;
            // Returns false until the reporting thread has created the view; the view is read on
            // its own thread, as in IsReportingWindowMaximized.
            if (reportView != null)
                ReportingDispatcher.BeginInvoke(new Action(() => viewOpen = reportView.Visibility == Visibility.Visible), DispatcherPriority.Send).Wait();
            return viewOpen;
        }

        public void EnableButtons(bool value) 
        {
            // Sets the flag from the calling thread, without going through ReportingDispatcher.
            report.ButtonsEnabled = value;
        }

        public void SimMachDisabled(bool disabled)
        {
            // Queued at Input priority, so it returns without waiting for the flag to be set.
            ReportingDispatcher.BeginInvoke(new Action(() => report.SimMachDisabled = disabled), DispatcherPriority.Input);
        }

        public void PrintReport(Tuple<string, PrintTicket> printInfo)
        {
            // Runs the report's print command on the calling thread, passing the target name and
            // print ticket as the command parameter.
            report.PrintCommand.Execute(printInfo);
        }

        /// <summary>
        /// Errors are logged and not rethrown, so the constructor goes on even if the folder cannot
        /// be made. File.Delete does not throw when the file is missing.
        /// </summary>
        private void CreateReportingDirectory()
        {
            try
            {
                if (!Directory.Exists(ReportingDirectory))
                {
                    Directory.CreateDirectory(ReportingDirectory);
                }

                //Always delete the templates.xml.
                File.Delete(ReportingHeaderTemplatesURI);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Only the first dictionary is guarded; if any of the later ones fails to load, the
        /// exception leaves the constructor. For a duplicate key, WPF takes the dictionary merged
        /// last, so this order decides which definition wins.
        /// </summary>
        private void SetResources()
        {
            try
            {
                this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/View/Resource/4.5/classic.xaml", UriKind.Relative) });
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/View/Resource/Buttons.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/Template/Resource/Common.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = ReportItemDataTemplateUri });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/Template/Resource/ToleranceBar.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/Template/Resource/Feature.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/Template/Resource/TextInstruction.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/Template/Resource/FeatureClassic.xaml", UriKind.Relative) });
            this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/WPFApplication;component/Template/Resource/TextInstructionClassic.xaml", UriKind.Relative) });
        }
    }
}
