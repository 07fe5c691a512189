// Part of the stand-in for the host program (a native Windows program, not in this repository): it
// does the host's part and no more.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using WPFApplication;

namespace Host
{
    /// <summary>
    /// The start: creates the component the way the host does, then runs the host window.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The report window's "Top Left Width Height", whether it is maximized and whether it is
        /// open, kept on closing for the next start.
        /// </summary>
        public static readonly string ReportingWindowURI = App.ReportingDirectory + "host.txt";

        [STAThread]
        public static void Main()
        {
            CultureInfo culture = new CultureInfo("en-US");

            // App comes first: pages and templates look up their data templates in
            // Application.Current.
            App app = new App(culture, ".", ",", string.Empty);
            SampleDocument document = new SampleDocument();

            // Window placement: top, left, width, height, maximized, open; these values until the
            // window is first closed. App wrote the numbers in this thread's culture.
            string[] window = File.Exists(ReportingWindowURI) ? File.ReadAllLines(ReportingWindowURI) : new[] { "40 40 900 1000", bool.FalseString, bool.FalseString };
            int[] place = window[0].Split(' ').Select(value => (int)double.Parse(value, CultureInfo.CurrentCulture)).ToArray();
            app.InitializeReporting(document, culture, Tuple.Create(place[0], place[1], place[2], place[3]), bool.Parse(window[1]));
            while (App.ReportingDispatcher == null)
            {
                Thread.Sleep(10);
            }
            // Returns once the reporting thread runs its dispatcher, that is once the report and
            // its window exist.
            App.ReportingDispatcher.Invoke(new Action(() => { }));
            if (bool.Parse(window[2]))
            {
                app.LaunchReportingWindow();
            }

            app.Run(new HostWindow(app, document));
        }
    }
}
