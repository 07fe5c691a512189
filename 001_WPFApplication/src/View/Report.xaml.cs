/*
 * Holds the report window and a DocumentViewer subclass that keeps a print command. The window
 * takes the saved bounds only when they overlap a screen. Maximizing or activating waits until
 * Loaded. It binds to the report view model and registers itself on it. The template combo box
 * will not keep its add-new entry selected.
 */
namespace WPFApplication.View
{
    using System;
    using System.Drawing;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using WPFApplication.ViewModel.Reporting;
    using WPFApplication.ViewModel;

    #region ReportDocumentViewer
    public class ReportDocumentViewer : DocumentViewer
    {
        private ICommand printCommand;
        
        public ReportDocumentViewer(ICommand command) : base()
        {
            this.printCommand = command;
        }

        protected override void OnPrintCommand()
        {
            base.OnPrintCommand();
        }
    }
    #endregion

    /// <summary>
    /// Interaction logic for Report.xaml
    /// </summary>
    public partial class Report : Window
    {
        /// <summary>
        /// When false, the next SelectionChanged is skipped and the flag is set back to true. This
        /// stops the handler's own reset of SelectedItem from being handled as a fresh user choice.
        /// </summary>
        private bool handleTemplateSelection;

        internal Report(int top, int left, int width, int height, bool windowMaximized, ViewModel.Report report)
        {
            this.handleTemplateSelection = true;
            // Gives the saved bounds only if they overlap a screen. For example, left 3000, top
            // 100, width 800 on a single screen 1920 wide has no overlap, so the default placement
            // is kept.
            if (IsWindowPropertyGood(left, top, width, height))
            {
                this.Top = top;
                this.Left = left;
                this.Width = width;
                this.Height = height;
            }
            // Runs once the window has loaded, so maximizing applies on top of the restored
            // bounds. A window that is not maximized is brought forward instead.
            this.Loaded += (sender, e) =>
            {
                if (windowMaximized)
                {
                    WindowState = WindowState.Maximized;
                }
                else
                {
                    Activate();
                }
            };
            InitializeComponent();
            
            this.DataContext = report;
            // Gives the view model a reference back to this window.
            report.ReportViewWindow = this;
        }

        /// <summary>
        /// Callers pass left as x and top as y, matching the Rectangle constructor order.
        /// </summary>
        private bool IsWindowPropertyGood(int x, int y, int width, int height)
        {
            var screens = System.Windows.Forms.Screen.AllScreens;
            foreach(var screen in screens)
            {
                if (screen.Bounds.IntersectsWith(new System.Drawing.Rectangle(x, y, width, height)))
                {
                    return true;
                }
            }
            return false;
        }
        
        private void Templates_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!handleTemplateSelection)
            {
                handleTemplateSelection = true;
            }
            else
            {
                var comboBox = (ComboBox)sender;
                // Picking the add-new entry never stays selected: the previous item is restored,
                // and the flag is cleared first so that change is ignored.
                if (((Item)comboBox.SelectedItem).Name.Equals(WPFApplication.ViewModel.Reporting.Templates.AddNewString))
                {
                    handleTemplateSelection = false;
                    // When nothing was selected before, RemovedItems is empty and the selection
                    // goes back to nothing.
                    comboBox.SelectedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                }
            }
        }
    }
}
