// Part of the stand-in for the host program (a native Windows program, not in this repository): it
// does the host's part and no more.
using System;
using System.Globalization;
using System.Threading;
using WPFApplication;

namespace Host
{
    /// <summary>
    /// The start: creates the component the way the host does, then runs the host window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            CultureInfo culture = new CultureInfo("en-US");

            // App comes first: pages and templates look up their data templates in
            // Application.Current.
            App app = new App(culture, ".", ",", string.Empty);
            SampleDocument document = new SampleDocument();

            // Window placement: top, left, width, height; not maximized.
            app.InitializeReporting(document, culture, Tuple.Create(40, 40, 900, 1000), false);
            while (App.ReportingDispatcher == null)
            {
                Thread.Sleep(10);
            }
            // Returns once the reporting thread runs its dispatcher, that is once the report and
            // its window exist.
            App.ReportingDispatcher.Invoke(new Action(() => { }));

            app.Run(new HostWindow(app, document));
        }
    }
}
