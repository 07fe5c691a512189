/*
 * Serves as the view model for a report window over one IDocument. Display and filter commands
 * forward to the document, and choosing a template sets the document's header. Print, PDF and XLSX
 * commands render the document's pages. Each print or export that goes ahead sets
 * document.Printing, shows a modal progress window and starts a background STA thread that only
 * queues the real work on App.ReportingDispatcher, which repaginates, writes pages and posts
 * progress back to the progress window's dispatcher. Printing, which ButtonsEnabled and the
 * once-a-second repagination timer read live, is cleared again on completion, cancel or error, and
 * UpdateView then re-announces the button state.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using Managed.Metrology;
using NetUtility;
using NetUtility.Document;
using PdfSharp.Xps;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Page = WPFApplication.ViewModel.Reporting.Page;
using TemplateCreator = WPFApplication.ViewModel.Reporting.TemplateCreator;
using Templates = WPFApplication.ViewModel.Reporting.Templates;
using PageOrientation = System.Printing.PageOrientation;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// Implements INotifyPropertyChanged only to announce ButtonsEnabled changes. The one IDocument
    /// passed in is held for the object's lifetime, and every command works on it.
    /// </summary>
    internal class Report : INotifyPropertyChanged
    {
        /// <summary>
        /// Records resource lookups that threw, plus print failures that are otherwise swallowed.
        /// </summary>
        private static readonly Logger Log = new Logger(typeof(Report));

        #region Public Members

        /// <summary>
        /// The document must be assigned before the timer starts, because the tick handler reads
        /// this.document. A DispatcherTimer belongs to the dispatcher of the constructing thread,
        /// so ticks run on that thread at Input priority.
        /// </summary>
        public Report(IDocument document)
        {
            buttonsEnabled = true;
            this.document = document;
            InitializeCommands();
            dispatcherTimer = new DispatcherTimer(DispatcherPriority.Input);
            dispatcherTimer.Tick += (sender, eventArgs) =>
            {
                // Ticks before ReportViewWindow is assigned, or while the window is hidden, do
                // nothing. Skipping while Printing is set keeps the timer from re-laying-out pages
                // that a print or export pass paginates itself. The returned task is not waited
                // on, so a tick never blocks the UI.
                if (!this.document.Printing && ReportViewWindow != null && ReportViewWindow.Visibility == Visibility.Visible)
                    this.document.Pages.RePaginate();
            };
            // One tick every 1000 ms, which is once per second.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            dispatcherTimer.Start();
        }

        /// <summary>
        /// Window used to display Report
        /// </summary>
        public Window ReportViewWindow { get; set; }

        /// <summary>
        /// Selected CynoTia document used to generate report.
        /// </summary>
        public IDocument Document
        {
            get { return document; }
        }

        /// <summary>
        /// Property/callback called when a template item is selected.
        /// </summary>
        public Item SelectedTemplateItem
        {
            // The property has only a setter, so it works purely as a selection callback. The
            // value must not be null, and any entry other than the add-new one must be a Grid, or
            // the cast throws InvalidCastException.
            set
            {
                // The "add new" entry opens the template creator as a modal dialog over the report
                // window; any other template becomes the document's header, as a copy bound to
                // this document.
                if (value.Name.Equals(Templates.AddNewString))
                {
                    var templateCreator = new TemplateCreator(document);
                    var view = new View.TemplateCreator(templateCreator);
                    templateCreator.View = view;
                    view.Owner = ReportViewWindow;
                    // ShowDialog blocks until the template creator closes. This branch leaves
                    // TemplateName and Header unchanged.
                    view.ShowDialog();
                }
                else
                {
                    document.TemplateName = value.Name;
                    document.Header = new Grid((Grid)value, document);
                }
            }
        }

        /// <summary>
        /// Setting this announces ButtonsEnabled rather than SimMachDisabled, because the combined
        /// flag is what changes.
        /// </summary>
        public bool SimMachDisabled
        {
            get { return simMachDisabled; }
            set
            {
                simMachDisabled = value;
                RaisePropertyChanged("ButtonsEnabled");
                // The combined value is read after the field changes. For example, setting
                // SimMachDisabled to true pushes false to EnableTextInstructions whatever the
                // other two inputs are.
                document.EnableTextInstructions = ButtonsEnabled;
            }
        }

        /// <summary>
        /// Returns true only when all three conditions hold. For example, buttonsEnabled true with
        /// document.Printing true gives false. Printing is read live, so a change to it raises
        /// nothing by itself; UpdateView must be called after it changes.
        /// </summary>
        public bool ButtonsEnabled
        {
            get { return buttonsEnabled && !document.Printing && !simMachDisabled; }
            set
            {
                buttonsEnabled = value;
                RaisePropertyChanged("ButtonsEnabled");
                document.EnableTextInstructions = ButtonsEnabled;
            }
        }

        /// <summary>
        /// Called after document.Printing changes, and queued at Loaded priority at the start of
        /// each export thread, so bindings re-read ButtonsEnabled and the document gets the same
        /// value.
        /// </summary>
        public void UpdateView()
        {
            RaisePropertyChanged("ButtonsEnabled");
            document.EnableTextInstructions = ButtonsEnabled;
        }

        #endregion

        #region Private Members

        #region PropertyChanged

        /// <summary>
        /// Gets fired when a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run on whichever thread calls this, which for UpdateView can be the reporting
        /// dispatcher's thread.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Fields

        /// <summary>
        /// Held in a field so the repagination timer stays referenced for as long as the report
        /// exists.
        /// </summary>
        private readonly DispatcherTimer dispatcherTimer;
        private readonly IDocument document;

        /// <summary>
        /// The print and export commands are stored as plain ICommand, while the four filter
        /// commands stay CommandHandler because EnableDisableFilterCommands calls SetCanExecute on
        /// them.
        /// </summary>
        private ICommand printCommand;
        private ICommand exportPDFCommand;
        private ICommand exportXLSXCommand;
        private bool simMachDisabled;
        private bool buttonsEnabled;

        #endregion

        #region ICommands

        /// <summary>
        /// Print expects a Tuple&lt;string, PrintTicket&gt; or null, and both exports expect a path
        /// string or null. A parameter of any other type fails the cast inside the handler with
        /// InvalidCastException.
        /// </summary>
        private void InitializeCommands()
        {
            displayAllPropertiesCommand = new CommandHandler(obj => DisplayAllProperties(), true);
            displayTolerancedPropertiesCommand = new CommandHandler(obj => DisplayTolerancedProperties(), true);
            displayOutOfTolerancePropertiesCommand = new CommandHandler(obj => DisplayOutOfToleranceProperties(), true);
            displayExportedPropertiesCommand = new CommandHandler(obj => DisplayExportedProperties(), true);
            displayTextInstructionsCommand = new CommandHandler(obj => DisplayTextInstructions(), true);
            displayTextPromptsCommand = new CommandHandler(obj => DisplayTextPrompts(), true);
            sortByNameAscendingCommand = new CommandHandler(obj => SortByNameAscending(), true);
            displaySchematicCommand = new CommandHandler(obj => DisplaySchematic(), true);
            printCommand = new CommandHandler(obj => Print((Tuple<string, PrintTicket>)obj), true);
            exportPDFCommand = new CommandHandler(obj => ExportPDF((string)obj, false), true);
            exportXLSXCommand = new CommandHandler(obj => ExportXLSX((string)obj), true);
        }

        #region DisplayAllProperties
        private CommandHandler displayAllPropertiesCommand;

        public ICommand DisplayAllPropertiesCommand
        {
            get { return displayAllPropertiesCommand; }
        }

        /// <summary>
        /// All four filter handlers do the same two steps. They do not pick a filter themselves;
        /// they read the document's current flags, disable the command whose flag is on, and
        /// rebuild the instruction list with ResetInstructions(true).
        /// </summary>
        private void DisplayAllProperties()
        {
            EnableDisableFilterCommands();
            document.ResetInstructions(true);
        }
        #endregion

        #region DisplayTolerancedProperties
        private CommandHandler displayTolerancedPropertiesCommand;

        public ICommand DisplayTolerancedPropertiesCommand
        {
            get { return displayTolerancedPropertiesCommand; }
        }

        private void DisplayTolerancedProperties()
        {
            EnableDisableFilterCommands();
            document.ResetInstructions(true);
        }
        #endregion

        #region DisplayOutOfToleranceProperties
        private CommandHandler displayOutOfTolerancePropertiesCommand;

        public ICommand DisplayOutOfTolerancePropertiesCommand
        {
            get { return displayOutOfTolerancePropertiesCommand; }
        }

        private void DisplayOutOfToleranceProperties()
        {
            EnableDisableFilterCommands();
            document.ResetInstructions(true);
        }
        #endregion

        #region DisplayExportedProperties
        private CommandHandler displayExportedPropertiesCommand;

        public ICommand DisplayExportedPropertiesCommand
        {
            get { return displayExportedPropertiesCommand; }
        }

        private void DisplayExportedProperties()
        {
            EnableDisableFilterCommands();
            document.ResetInstructions(true);
        }
        #endregion

        #region DisplayTextInstructions
        private CommandHandler displayTextInstructionsCommand;

        public ICommand DisplayTextInstructionsCommand
        {
            get { return displayTextInstructionsCommand; }
        }

        /// <summary>
        /// The handler reads the document flag as it is when the command runs. True adds the text
        /// instructions; false removes them from the pages.
        /// </summary>
        private void DisplayTextInstructions()
        {
            if (document.DisplayTextInstructions)
                document.AddTextInstructions();
            else
                document.Pages.RemoveTextInstructions();
        }
        #endregion

        #region DisplayTextPrompts
        private CommandHandler displayTextPromptsCommand;

        public ICommand DisplayTextPromptsCommand
        {
            get { return displayTextPromptsCommand; }
        }

        /// <summary>
        /// Works the same way as DisplayTextInstructions, but for text prompts.
        /// </summary>
        private void DisplayTextPrompts()
        {
            if (document.DisplayTextPrompts)
                document.AddTextPrompts();
            else
                document.Pages.RemoveTextPrompts();
        }
        #endregion

        #region EnableDisableFilterCommands

        /// <summary>
        /// Each command is enabled only when its flag is off. For example, if
        /// DisplayTolerancedProperties is true and the other three are false, the toleranced
        /// command is disabled and the other three are enabled.
        /// </summary>
        private void EnableDisableFilterCommands()
        {
            displayAllPropertiesCommand.SetCanExecute(!document.DisplayAllProperties);
            displayTolerancedPropertiesCommand.SetCanExecute(!document.DisplayTolerancedProperties);
            displayOutOfTolerancePropertiesCommand.SetCanExecute(!document.DisplayOutOfToleranceProperties);
            displayExportedPropertiesCommand.SetCanExecute(!document.DisplayExportedProperties);
        }

        #endregion

        #region DisplaySchematic
        private CommandHandler displaySchematicCommand;

        public ICommand DisplaySchematicCommand
        {
            get { return displaySchematicCommand; }
        }

        /// <summary>
        /// The schematic's render height is recomputed first, then page items are shifted down when
        /// the schematic is shown and up when it is hidden.
        /// </summary>
        private void DisplaySchematic()
        {
            document.Schematic.SetRenderHeight();
            if (document.DisplaySchematic)
                document.Pages.MoveItemsDown();
            else
                document.Pages.MoveItemsUp();
        }
        #endregion

        #region SortByNameAscending
        private CommandHandler sortByNameAscendingCommand;

        public ICommand SortByNameAscendingCommand
        {
            get { return sortByNameAscendingCommand; }
        }

        /// <summary>
        /// Only rebuilds the instructions. Unlike the filter handlers, it leaves the filter
        /// commands' can-execute states as they are.
        /// </summary>
        private void SortByNameAscending()
        {
            document.ResetInstructions(true);
        }
        #endregion

        #region Print
        /// <summary>
        /// The parameter names a printer and its ticket. A null or empty printer name opens the
        /// print dialog instead.
        /// </summary>
        public ICommand PrintCommand
        {
            get { return printCommand; }
        }

        /// <summary>
        /// The work is queued with BeginInvoke on the application dispatcher, so executing the
        /// command returns before any dialog appears.
        /// </summary>
        private void Print(Tuple<string, PrintTicket> printInfo)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
            {
                var printerName = printInfo == null ? string.Empty : printInfo.Item1;
                var printDialog = new PrintDialog();
                if (!string.IsNullOrEmpty(printerName))
                {
                    var printQueue = printDialog.PrintQueue;
                    // The supplied ticket is merged and validated against the dialog's default
                    // queue's default ticket, and the job is then sent to the named printer with
                    // the validated result.
                    var result = printQueue.MergeAndValidatePrintTicket(printQueue.DefaultPrintTicket, printInfo.Item2);
                    var validatedTicket = result.ValidatedPrintTicket;
                    PrintDocument(printerName, validatedTicket);
                }
                else
                {
                    printDialog.PageRangeSelection = PageRangeSelection.AllPages;
                    var result = printDialog.ShowDialog();
                    // GetValueOrDefault already implies HasValue, so this branch runs only when
                    // the user confirmed the dialog. The queue and ticket the user chose are used.
                    if (result.GetValueOrDefault() && result.HasValue)
                        PrintDocument(printDialog.PrintQueue.Name, printDialog.PrintTicket);
                }
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// First builds a job description, then routes the printer name "PDF" to the PDF export and
        /// any other name to a real print job.
        /// </summary>
        private void PrintDocument(string printerName, PrintTicket printTicket)
        {
            var description = document.PartName;
            if (string.IsNullOrEmpty(description))
            {
                // ResourceManager.GetString returns null for a missing key rather than throwing,
                // so the literal fallback applies only when the lookup itself throws. A null
                // result skips the extension trimming below.
                try { description = WPFApplication.Properties.Resources.ResourceManager.GetString("CynoTia_Report"); }
                catch (Exception ex) { description = "CynoTia Report"; Log.Error(ex.Message); }
            }
            if (!string.IsNullOrEmpty(description))
            {
                // Removes text after the last dot unless the dot is the first character. For
                // example, "Bracket.v2.prt" becomes "Bracket.v2", while ".prt" stays as it is.
                var index = description.LastIndexOf('.');
                if (index > 0)
                    description = description.Substring(0, index);
            }
            try
            {
                // The match is exact and case-sensitive. Exceptions raised in either branch and
                // passed back through Invoke are logged by the outer catch.
                if (printerName.Equals("PDF"))
                    App.UIHelperDispatcher.Invoke((Action)(() =>
                    {
                        // When AppendDateAndTime is set, the run start time in local time is
                        // inserted before the extension. The "s" pattern yyyy-MM-ddTHH:mm:ss has
                        // every '-' and ':' stripped by the regex, so "report.pdf" becomes
                        // "report__yyyyMMddTHHmmss.pdf". A name with no dot gets no timestamp.
                        var uri = document.FileName;
                        if (document.AppendDateAndTime)
                        {
                            var index = uri.LastIndexOf('.');
                            if (index >= 0)
                                uri = uri.Insert(index, "__" + Regex.Replace(document.TimeRunStarted.ToLocalTime().ToString("s"), @"\-*:*", string.Empty));
                        }
                        // A non-empty path makes ExportPDF skip its save dialog. An empty FileName
                        // still opens the dialog.
                        ExportPDF(uri);
                    }), DispatcherPriority.Normal);
                else
                    Dispatcher.CurrentDispatcher.Invoke((Action)(() =>
                    {
                        var caption = string.Empty;
                        try { caption = WPFApplication.Properties.Resources.ResourceManager.GetString("Print_Progress_Caption"); }
                        catch (Exception ex) { caption = "Sending documents to printer..."; Log.Error(ex.Message); }
                        App.UIHelperDispatcher.Invoke(new Action(() =>
                        {
                            // Printing is set before the progress window exists, so the
                            // repagination timer stops at once. ButtonsEnabled is re-announced
                            // later, when the export thread queues UpdateView.
                            document.Printing = true;                            
                            var printProgress = new View.Progress(caption) {WindowStartupLocation = WindowStartupLocation.CenterOwner};
                            printProgress.ProgressBar.Minimum = 0;
                            printProgress.ProgressBar.Value = 0;
                            // The helper is created only for its side effect: the native owner handle
                            // lets CenterOwner place the progress window over the main window.
                            new WindowInteropHelper(printProgress) {Owner = document.CynoTiaWindowHandle};

                            // This call does not return until the progress window closes, because
                            // the overload ends in ShowDialog.
                            PrintDocument(printerName, printTicket, description, printProgress);

                        }), DispatcherPriority.Normal);
                    }), DispatcherPriority.Input);

            }
            catch(Exception ex) { Log.Error(ex.Message); }
        }
        #endregion

        #region ExportPDF

        /// <summary>
        /// The parameter is a target path. A null or empty path asks for one through a save dialog.
        /// </summary>
        public ICommand ExportPDFCommand
        {
            get { return exportPDFCommand; }
        }

        /// <summary>
        /// Printing is set before the dialog so the timer stops repaginating while the user chooses
        /// a file. On cancel it is cleared again; without that, the timer would stay paused.
        /// </summary>
        private void ExportPDF(string uri, bool auto = false)
        {
            document.Printing = true;
            if (string.IsNullOrEmpty(uri))
            {
                var partName = document.PartName;
                if (!string.IsNullOrEmpty(partName))
                {
                    var index = partName.LastIndexOf('.');
                    if (index > 0)
                        partName = partName.Substring(0, index);
                }
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog {FileName = partName};
                var portableDocumentFormat = string.Empty;
                try { portableDocumentFormat = WPFApplication.Properties.Resources.ResourceManager.GetString("Portable_Document_Format"); }
                catch (Exception ex) { portableDocumentFormat = "Portable Document Format"; Log.Error(ex.Message); }
                // Produces, for example, "Portable Document Format (*.pdf)|*.pdf". A missing
                // resource key gives null, which concatenates as an empty label.
                saveFileDialog.Filter = portableDocumentFormat + " (*.pdf)|*.pdf";
                saveFileDialog.DefaultExt = ".pdf"; 
                saveFileDialog.AddExtension = true;
                var result = saveFileDialog.ShowDialog();
                if (result.GetValueOrDefault() && result.HasValue)
                    uri = saveFileDialog.FileName;
                else
                {
                    document.Printing = false;
                    return;
                }
            }

            CreatePDF(uri);
        }

        /// <summary>
        /// Queued at Normal priority on the current thread's dispatcher, so the caller returns at
        /// once. The queued item then blocks inside WriteDocument's modal progress window.
        /// </summary>
        private void CreatePDF(string fileName)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
            {
                var caption = string.Empty;
                try { caption = WPFApplication.Properties.Resources.ResourceManager.GetString("PDF_Progress_Caption"); }
                catch (Exception ex) { caption = "Generating PDF..."; Log.Error(ex.Message); }
                var printProgress = new View.Progress(caption) { WindowStartupLocation = WindowStartupLocation.CenterOwner };
                printProgress.ProgressBar.Minimum = 0;
                printProgress.ProgressBar.Value = 0;
                new WindowInteropHelper(printProgress) {Owner = document.CynoTiaWindowHandle};
                WriteDocument(fileName, printProgress);
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// The background thread only queues items. UpdateView runs at Loaded priority, which is
        /// higher than Input, so it runs before the Input-priority work queued on the same
        /// dispatcher. Rendering and XPS writing run on App.ReportingDispatcher, and every
        /// progress-bar change is sent to progressWindow.Dispatcher. The caller stays in ShowDialog
        /// until a queued Close ends it.
        /// </summary>
        private void WriteDocument(string fileName, View.Progress progressWindow)
        {
            var thread = new Thread(() =>
            {
                App.ReportingDispatcher.BeginInvoke((Action)(UpdateView), DispatcherPriority.Loaded);

                progressWindow.Dispatcher.BeginInvoke((Action)(() =>
                {
                    progressWindow.ProgressBar.IsIndeterminate = true;
                }), DispatcherPriority.Input);

                App.ReportingDispatcher.BeginInvoke(((Action)(() =>
                {
                    // Render heights are set before pagination so the page layout uses current
                    // heights. Wait blocks the reporting thread until pagination finishes.
                    document.Schematic.SetRenderHeight();
                    foreach (var page in document.Pages.Items)
                        page.SetContentsRenderHeight();

                    document.Pages.RePaginate().Wait();

                    // Plain concatenation, so ReportingDirectory must end with a path separator
                    // for the file to land inside it.
                    var randomFileName = App.ReportingDirectory + Path.GetRandomFileName();

                    // The count is taken after pagination and becomes the bar's maximum. For
                    // example, with 12 pages the bar runs from 0 to 12.
                    var numberOfPages = document.Pages.Items.Count;
                    progressWindow.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        progressWindow.ProgressBar.IsIndeterminate = false;
                        progressWindow.ProgressBar.Maximum = numberOfPages;
                    }), DispatcherPriority.Input);

                    XpsDocument xpsDocument = null;
                    VisualsToXpsDocument visualToXpsDocument;
                    try
                    {
                        xpsDocument = new XpsDocument(randomFileName, FileAccess.ReadWrite);
                        var writer = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
                        visualToXpsDocument = (VisualsToXpsDocument)writer.CreateVisualsCollator();
                        // Each page is fetched, its Visual is written to the collator, and the
                        // page is disposed in finally even if Write throws.
                        for (var i = 0; i < numberOfPages; i++)
                        {
                            var page = i;
                            var documentPage = this.document.Pages.GetPage(page);
                            try { visualToXpsDocument.Write(documentPage.Visual); }
                            finally { if (documentPage != null) documentPage.Dispose(); }
                            // The loop index is copied so each queued update shows its own page
                            // number. Index 0 shows 1 and the last page shows the count.
                            progressWindow.Dispatcher.BeginInvoke((Action)(() => { progressWindow.ProgressBar.Value = page + 1; }), DispatcherPriority.Input);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A temporary file that cannot be written closes the progress window and
                        // clears Printing, so the modal dialog does not wait forever.
                        if (xpsDocument != null) xpsDocument.Close();
                        // Removes the partly written temporary file so a failed run leaves nothing
                        // in the reporting directory.
                        if (File.Exists(randomFileName))
                            File.Delete(randomFileName);
                        progressWindow.Dispatcher.BeginInvoke((Action)(() => { progressWindow.Close(); }), DispatcherPriority.Input);
                        this.document.Printing = false;
                        UpdateView();
                        // "Error" stays as the caption only if the lookup throws; a missing key
                        // yields null.
                        var error = "Error";
                        try { error = WPFApplication.Properties.Resources.ResourceManager.GetString("Error"); }
                        catch (Exception e) { Log.Error(e.Message); }
                        DisplayFileErrorMessage(ex.Message, error);
                        return;
                    }

                    // EndBatchWrite and Close are queued as a separate item, so they run after
                    // this loop's work item returns. Conversion and opening the file happen on the
                    // progress window's dispatcher after the window closes.
                    App.ReportingDispatcher.BeginInvoke((Action)(() =>
                    {
                        visualToXpsDocument.EndBatchWrite();
                        xpsDocument.Close();
                        progressWindow.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            progressWindow.Close();
                            try
                            {
                                try
                                {
                                    // PdfSharp's XpsConverter reads the closed temporary XPS file
                                    // and writes the PDF to the chosen path. The new PDF is opened
                                    // with Process.Start only if it exists.
                                    XpsConverter.Convert(randomFileName, fileName, 0);
                                    if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                                        System.Diagnostics.Process.Start(fileName);
                                }
                                catch (IOException)
                                {
                                    var fileInUse = "File in Use.";
                                    var fileNotAccessible = "File Not Accessible.";
                                    try
                                    {
                                        fileInUse = WPFApplication.Properties.Resources.ResourceManager.GetString("File_In_Use");
                                        fileNotAccessible = WPFApplication.Properties.Resources.ResourceManager.GetString("File_Not_Accessible");
                                    }
                                    catch(Exception ex) { Log.Error(ex.Message); }
                                    DisplayFileErrorMessage(fileInUse, fileNotAccessible);
                                }
                                catch (Exception ex)
                                {
                                    var error = "Error";
                                    try { error = WPFApplication.Properties.Resources.ResourceManager.GetString("Error"); }
                                    catch (Exception e) { Log.Error(e.Message); }
                                    DisplayFileErrorMessage(ex.Message, error);
                                }
                            }
                            finally
                            {
                                // The temporary XPS file is deleted whether or not conversion
                                // succeeded.
                                if (File.Exists(randomFileName))
                                    File.Delete(randomFileName);
                            }
                        }),DispatcherPriority.Input);
                        // Printing is cleared right after the collator closes, without waiting for
                        // the conversion queued on the progress dispatcher.
                        this.document.Printing = false;
                        UpdateView();
                    }), DispatcherPriority.Input);
                })), DispatcherPriority.Input);
            });

            // The thread is marked background so it cannot keep the process alive; it ends as soon
            // as its items are queued.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // The modal loop pumps messages while the queued work runs; the queued Close ends it.
            progressWindow.ShowDialog();
        }

        /// <summary>
        /// Uses the same threading pattern as WriteDocument. Here the collator comes from the
        /// selected printer's queue, and the caller's ticket supplies the page size and orientation
        /// used for layout.
        /// </summary>
        private void PrintDocument(string printerName, PrintTicket printTicket, string description, View.Progress progressWindow)
        {
            var thread = new Thread(() =>
            {
                App.ReportingDispatcher.BeginInvoke((Action)(UpdateView), DispatcherPriority.Loaded);
                
                progressWindow.Dispatcher.BeginInvoke((Action)(() =>
                {
                    progressWindow.ProgressBar.IsIndeterminate = true;
                }), DispatcherPriority.Input);

                App.ReportingDispatcher.BeginInvoke(((Action)(() =>
                {
                    document.PrintSize = printTicket.PageMediaSize;
                    // A ticket with no orientation falls back to portrait.
                    document.PageOrientation = printTicket.PageOrientation.HasValue ? (PageOrientation)printTicket.PageOrientation.Value : PageOrientation.Portrait;

                    document.Schematic.SetRenderHeight();

                    foreach (var page in document.Pages.Items)
                        page.SetContentsRenderHeight();

                    // Pages are laid out here, after the printer's size and orientation are
                    // assigned above.
                    document.Pages.RePaginate().Wait();

                    var randomFileName = App.ReportingDirectory + Path.GetRandomFileName();

                    var numberOfPages = document.Pages.Items.Count;
                    progressWindow.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        progressWindow.ProgressBar.IsIndeterminate = false;
                        progressWindow.ProgressBar.Maximum = numberOfPages;
                    }), DispatcherPriority.Input);

                    // Searches local and connected queues. Either the full name or the short name
                    // may match, and the first match wins.
                    var localServer = new LocalPrintServer();
                    var localPrintQueues = localServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections });
                    var selectedPrinter = localPrintQueues.Where(pq => pq.FullName.Equals(printerName) || pq.Name.Equals(printerName)).FirstOrDefault();

                    if (selectedPrinter != null)
                    {
                        XpsDocument xpsDocument = null;
                        try
                        {
                            // The job description is set before the writer is created, so the
                            // spooled job carries the trimmed part name.
                            selectedPrinter.CurrentJobSettings.Description = description;
                            xpsDocument = new XpsDocument(randomFileName, FileAccess.ReadWrite);
                            var writer = PrintQueue.CreateXpsDocumentWriter(selectedPrinter);
                            // Every print-ticket request the writer raises receives the caller's
                            // ticket unchanged.
                            writer.WritingPrintTicketRequired += (obj, args) => { args.CurrentPrintTicket = printTicket; };

                            var visualToXpsDocument = (VisualsToXpsDocument)writer.CreateVisualsCollator();
                            for (var i = 0; i < numberOfPages; i++)
                            {
                                var page = i;
                                var documentPage = this.document.Pages.GetPage(page);
                                visualToXpsDocument.Write(documentPage.Visual);
                                documentPage.Dispose();
                                progressWindow.Dispatcher.BeginInvoke((Action)(() => { progressWindow.ProgressBar.Value = page + 1; }), DispatcherPriority.Input);
                            }

                            // Closing the batch is queued as its own item. Printing is cleared and
                            // the temporary file removed only after the batch ends.
                            App.ReportingDispatcher.BeginInvoke((Action)(() =>
                            {
                                visualToXpsDocument.EndBatchWrite();
                                xpsDocument.Close();
                                this.document.Printing = false;
                                UpdateView();
                                if (File.Exists(randomFileName))
                                    File.Delete(randomFileName);
                            }), DispatcherPriority.Input);
                        }
                        catch (Exception ex)
                        {
                            // A temporary file or page that cannot be written clears Printing and
                            // shows the error; the progress window is closed below.
                            if (xpsDocument != null) xpsDocument.Close();
                            App.ReportingDispatcher.BeginInvoke((Action)(() =>
                            {
                                this.document.Printing = false;
                                UpdateView();
                                if (File.Exists(randomFileName))
                                    File.Delete(randomFileName);
                                DisplayFileErrorMessage(ex.Message, WPFApplication.Properties.Resources.ResourceManager.GetString("Error"));
                            }), DispatcherPriority.Input);
                        }
                    }
                    else
                        App.ReportingDispatcher.BeginInvoke((Action)(() =>
                        {
                            this.document.Printing = false;
                            UpdateView();
                            if (File.Exists(randomFileName))
                                File.Delete(randomFileName);
                            DisplayFileErrorMessage(WPFApplication.Properties.Resources.ResourceManager.GetString("Printer_Not_Found"),WPFApplication.Properties.Resources.ResourceManager.GetString("Error"));
                        }), DispatcherPriority.Input);

                    // The print server and its queues are released after the work queued above.
                    App.ReportingDispatcher.BeginInvoke((Action)(() => { localPrintQueues.Dispose(); localServer.Dispose(); }), DispatcherPriority.Input);

                    // The progress window is closed on every branch, which ends the ShowDialog
                    // below.
                    progressWindow.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            progressWindow.Close();
                        }), DispatcherPriority.Input);
                })), DispatcherPriority.Input);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // Blocks the calling dispatcher item until the queued Close runs.
            progressWindow.ShowDialog();
        }

        #endregion

        #region ExportXLSX
        /// <summary>
        /// The parameter is a target path. A null or empty path asks for one through a save dialog.
        /// </summary>
        public ICommand ExportXLSXCommand
        {
            get { return exportXLSXCommand; }
        }

        /// <summary>
        /// Follows the same path and cancel rules as ExportPDF. A chosen or supplied path goes
        /// straight to CreateXLSX.
        /// </summary>
        private void ExportXLSX(string uri)
        {
            document.Printing = true;
            if (string.IsNullOrEmpty(uri))
            {
                var partName = document.PartName;
                if (!string.IsNullOrEmpty(partName))
                {
                    var index = partName.LastIndexOf('.');
                    if (index > 0)
                        partName = partName.Substring(0, index);
                }
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog { FileName = partName };
                var xlsxDocumentFormat = string.Empty;
                try { xlsxDocumentFormat = WPFApplication.Properties.Resources.ResourceManager.GetString("XLSX_Document_Format"); }
                catch (Exception ex) { xlsxDocumentFormat = "XLSX Document Format"; Log.Error(ex.Message); }
                saveFileDialog.Filter = xlsxDocumentFormat + " (*.xlsx)|*.xlsx";
                saveFileDialog.DefaultExt = ".xlsx";
                saveFileDialog.AddExtension = true;
                var result = saveFileDialog.ShowDialog();
                if (result.GetValueOrDefault() && result.HasValue)
                    CreateXLSX(saveFileDialog.FileName);
                else
                    document.Printing = false;
            }
            else
                CreateXLSX(uri);       
        }

        /// <summary>
        /// UpdateView is queued at Loaded priority first. The progress window is built on the
        /// current dispatcher, and the thread queues the workbook build on App.ReportingDispatcher.
        /// </summary>
        private void CreateXLSX(string uri)
        {
            App.ReportingDispatcher.BeginInvoke((Action)(UpdateView), DispatcherPriority.Loaded);
            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
            {
                var caption = string.Empty;
                try { caption = WPFApplication.Properties.Resources.ResourceManager.GetString("XLSX_Progress_Caption"); }
                catch (Exception ex) { caption = "Generating XLSX document..."; Log.Error(ex.Message); }
                var printProgress = new View.Progress(caption)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                printProgress.ProgressBar.Minimum = 0;
                printProgress.ProgressBar.Value = 0;
                printProgress.ProgressBar.IsIndeterminate = true;
                new WindowInteropHelper(printProgress) {
                    Owner = document.CynoTiaWindowHandle
                };

                var thread = new Thread(() => {
                    App.ReportingDispatcher.BeginInvoke((Action)(() =>
                    {
                        // Unlike the PDF and print paths, only page content heights are reset here
                        // before pagination, not the schematic height.
                        foreach (var page in document.Pages.Items)
                            page.SetContentsRenderHeight();

                        document.Pages.RePaginate().Wait();

                        // Inside this work item, Dispatcher.CurrentDispatcher is the dispatcher
                        // running the item, not the thread that owns the progress window.
                        Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                        {
                            printProgress.ProgressBar.IsIndeterminate = false;
                            printProgress.ProgressBar.Maximum = document.Pages.Items.Count;
                        }), DispatcherPriority.Input);

                        try
                        {
                            // The using block disposes the workbook before the file is opened
                            // further below.
                            using (var xlsxDocument = new XLSX(uri))
                            {
                                var tabName = string.Empty;
                                try { tabName = WPFApplication.Properties.Resources.ResourceManager.GetString("Data"); }
                                catch (Exception ex) { tabName = "Data"; Log.Error(ex.Message); }
                                var worksheet = xlsxDocument.InsertWorksheet(tabName);
                                // Rows are 1-based and always pre-incremented. The header goes on
                                // row 1 and the first instruction on row 2. A feature with one
                                // bilateral tolerance and one form tolerance fills rows 3 and 4,
                                // and its properties follow.
                                uint row = 0;
                                InsertFeatureHeader(xlsxDocument, worksheet, ++row);

                                for (var i = 0; i < document.Pages.Items.Count; i++)
                                {
                                    var page = document.Pages.Items[i];
                                    
                                    foreach (var instruction in page.GetInstructions())
                                    {
                                        // Columns: A holds the name or label and B the type or
                                        // value. C holds the system name or nominal, D the upper
                                        // limit or tolerance zone, E the lower limit or reference
                                        // feature, F the deviation or angle, and G the
                                        // out-of-tolerance amount.
                                        xlsxDocument.Insert(worksheet, "A", ++row, instruction.Name);
                                        xlsxDocument.Insert(worksheet, "B", row, instruction.Type);
                                        // Only features get a system name and tolerance rows;
                                        // plain instructions go straight to their properties.
                                        if (instruction is IFeature)
                                        {
                                            var feature = (IFeature) instruction;
                                            xlsxDocument.Insert(worksheet, "C", row, feature.SystemName);

                                            // The typed foreach casts each element, so an element
                                            // of another type throws InvalidCastException and the
                                            // error path is taken.
                                            foreach (BilateralTolerance bilateralTolerance in feature.BilateralTolerances)
                                            {
                                                xlsxDocument.Insert(worksheet, "A", ++row, bilateralTolerance.Label);
                                                xlsxDocument.Insert(worksheet, "B", row, FormatProperty(bilateralTolerance.Value, bilateralTolerance.Type));
                                                xlsxDocument.Insert(worksheet, "C", row, FormatProperty(bilateralTolerance.Nominal, bilateralTolerance.Type));
                                                xlsxDocument.Insert(worksheet, "D", row, FormatProperty(bilateralTolerance.Upper, bilateralTolerance.Type));
                                                xlsxDocument.Insert(worksheet, "E", row, FormatProperty(bilateralTolerance.Lower, bilateralTolerance.Type));
                                                xlsxDocument.Insert(worksheet, "F", row, FormatProperty(bilateralTolerance.DevNom, bilateralTolerance.Type));
                                                xlsxDocument.Insert(worksheet, "G", row, FormatProperty(bilateralTolerance.OutTol, bilateralTolerance.Type));
                                            }

                                            foreach (FormTolerance tolerance in feature.Tolerances)
                                            {
                                                xlsxDocument.Insert(worksheet, "A", ++row, tolerance.Label);
                                                xlsxDocument.Insert(worksheet, "B", row, FormatProperty(tolerance.Value, tolerance.Type));
                                                xlsxDocument.Insert(worksheet, "D", row, FormatProperty(tolerance.ToleranceZone, tolerance.Type));
                                                xlsxDocument.Insert(worksheet, "G", row, FormatProperty(tolerance.OutTol, tolerance.Type));
                                                if (tolerance is ReferenceTolerance)
                                                {
                                                    xlsxDocument.Insert(worksheet, "E", row, ((ReferenceTolerance)tolerance).ReferenceFeatureName);
                                                    // The GetType check matches AngularityTolerance
                                                    // exactly, so derived types get no angle column.
                                                    if (tolerance.GetType() == typeof(AngularityTolerance))
                                                        xlsxDocument.Insert(worksheet, "F", row, FormatProperty(((AngularityTolerance)tolerance).Angle, tolerance.Type));
                                                }
                                            }
                                        }
                                       
                                        foreach (InstructionProperty instructionProperty in instruction.Properties)
                                        {
                                            xlsxDocument.Insert(worksheet, "A", ++row, instructionProperty.Label);

                                            // Exact type matches only. A property of any other
                                            // type writes its label and leaves column B empty.
                                            // Dates are shown in local time in the current
                                            // culture's default format.
                                            if (instructionProperty.GetType() == typeof(InstructionPropertyString))
                                                xlsxDocument.Insert(worksheet, "B", row, ((InstructionPropertyString)instructionProperty).Value);
                                            else if (instructionProperty.GetType() == typeof(InstructionPropertyDouble))
                                                xlsxDocument.Insert(worksheet, "B", row, FormatProperty(((InstructionPropertyDouble)instructionProperty).Value, instructionProperty.Type));
                                            else if (instructionProperty.GetType() == typeof(InstructionPropertyDateTime))
                                                xlsxDocument.Insert(worksheet, "B", row, ((InstructionPropertyDateTime)instructionProperty).Value.ToLocalTime().ToString());
                                        }
                                    }

                                    // Copied, as the queued lambda runs after the loop has moved on.
                                    var pagesWritten = i + 1;
                                    Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                                    {
                                        printProgress.ProgressBar.Value = pagesWritten;
                                    }), DispatcherPriority.Input);
                                }
                            }

                            // Both items run only after the workbook has been disposed at the end
                            // of the using block.
                            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                            {
                                printProgress.Close();
                            }), DispatcherPriority.Input);

                            App.ReportingDispatcher.BeginInvoke((Action)(() =>
                            {
                                if (!string.IsNullOrEmpty(uri))
                                    System.Diagnostics.Process.Start(uri);
                            }), DispatcherPriority.Input);
                        }
                        catch (IOException)
                        {
                            Dispatcher.CurrentDispatcher.BeginInvoke((Action) (() => { printProgress.Close(); }), DispatcherPriority.Input);
                            App.ReportingDispatcher.BeginInvoke(((Action)(() =>
                            {
                                var fileInUse = "File in Use.";
                                var fileNotAccessible = "File Not Accessible.";
                                try
                                {
                                    fileInUse = WPFApplication.Properties.Resources.ResourceManager.GetString("File_In_Use");
                                    fileNotAccessible = WPFApplication.Properties.Resources.ResourceManager.GetString("File_Not_Accessible");
                                }
                                catch (Exception ex) { Log.Error(ex.Message); }
                                DisplayFileErrorMessage(fileInUse, fileNotAccessible);
                            })), DispatcherPriority.Input);
                        }
                        catch (Exception e)
                        {
                            Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() => { printProgress.Close(); }), DispatcherPriority.Input);

                            App.ReportingDispatcher.BeginInvoke(((Action)(() =>
                            {
                                var error = string.Empty;
                                try { error = WPFApplication.Properties.Resources.ResourceManager.GetString("Error"); }
                                catch (Exception ex) { error = "Error"; Log.Error(ex.Message); }
                                DisplayFileErrorMessage(e.Message, error);
                            })), DispatcherPriority.Input);
                        }
                        finally
                        {
                            // Runs on every outcome of the work item, so the timer resumes and the
                            // buttons re-enable even after an error.
                            document.Printing = false;
                            UpdateView();
                        }

                    }), DispatcherPriority.Input);
                });

                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                printProgress.ShowDialog();
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// English defaults apply only when a lookup throws. Lookups run in order, so a throw on
        /// the third key keeps the first two localized and the rest in English, while a missing key
        /// yields null.
        /// </summary>
        private void InsertFeatureHeader(XLSX xlsxDocument, Worksheet worksheet, uint row)
        {
            var feature = "Feature";
            var actual = "Actual";
            var nominal = "Nominal";
            var upper = "Upper";
            var lower = "Lower";
            var devNom = "Dev/Nom";
            var outOfTol = "Out/Tol";
            try
            {
                feature = WPFApplication.Properties.Resources.ResourceManager.GetString("Feature");
                actual = WPFApplication.Properties.Resources.ResourceManager.GetString("Actual");
                nominal = WPFApplication.Properties.Resources.ResourceManager.GetString("Nominal");
                upper = WPFApplication.Properties.Resources.ResourceManager.GetString("Upper");
                lower = WPFApplication.Properties.Resources.ResourceManager.GetString("Lower");
                devNom = WPFApplication.Properties.Resources.ResourceManager.GetString("DevNom");
                outOfTol = WPFApplication.Properties.Resources.ResourceManager.GetString("OutTol");
            }
            catch(Exception ex) { Log.Error(ex.Message); }
            xlsxDocument.Insert(worksheet, "A", row, feature);
            xlsxDocument.Insert(worksheet, "B", row, actual);
            xlsxDocument.Insert(worksheet, "C", row, nominal);
            xlsxDocument.Insert(worksheet, "D", row, upper);
            xlsxDocument.Insert(worksheet, "E", row, lower);
            xlsxDocument.Insert(worksheet, "F", row, devNom);
            xlsxDocument.Insert(worksheet, "G", row, outOfTol);
        }

        /// <summary>
        /// Formats through the shared converter with the document as context and unboxes the
        /// result. A converter result that is not a double throws InvalidCastException.
        /// </summary>
        private double FormatProperty(double value, PROPERTY_TYPE property_type)
        {
            return (double)Converter.InstructionPropertyFormatConverter.FormatProperty(value, property_type, document, typeof(double));
        }

        /// <summary>
        /// Shows a modal warning owned by the document's window handle. The calling dispatcher
        /// thread waits until the user dismisses it.
        /// </summary>
        private void DisplayFileErrorMessage(string message, string caption)
        {
            var ok = "OK";
            try { ok = WPFApplication.Properties.Resources.ResourceManager.GetString("OK"); }
            catch (Exception ex) { Log.Error(ex.Message); }
            var messageWindow = new NetUtility.Windows.Controls.MessageWindow(WindowStartupLocation.CenterOwner, message, caption, ok, System.Drawing.SystemIcons.Warning)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            new WindowInteropHelper(messageWindow) { Owner = document.CynoTiaWindowHandle };
            messageWindow.ShowDialog();
        }

        #endregion

        #endregion

        #endregion
    }
}
