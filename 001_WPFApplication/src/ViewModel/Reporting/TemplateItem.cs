/*
 * Represents one cell of the template designer table and holds the content placed in it.
 * TemplateCreator builds the cell's BorderProperty with its row and column, and that
 * BorderProperty is passed to every content item the cell creates. When the template is saved, the
 * content is copied into the saved Grid with that border. Each insert command replaces the content
 * with a new Item or Text that has a fixed template key. Every replacement goes through SetItem,
 * which raises the change that lets the view redraw the cell. FormatCell opens a dialog on the
 * cell, owned by the designer window.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WPFApplication.Template;
using WPFApplication.Utility;
using WPFApplication.View;

namespace WPFApplication.ViewModel.Reporting
{
    public class TemplateItem : Item
    {
        /// <summary>
        /// Used only to give the format dialog its owner window.
        /// </summary>
        private TemplateCreator templateCreator;
        /// <summary>
        /// The cell's content; it starts as a placeholder with template key Item and is replaced,
        /// not edited, by the commands.
        /// </summary>
        private Item item;
        private CommandHandler insertLogoCommand, insertProgramNameCommand,
            insertDateCommand, insertTimeCommand, insertUnitsCommand,
            insertOperatorCommand, insertUserCommand, insertCompanyInfoCommand, insertProgramInfoCommand,
            insertMachineInfoCommand, insertComputerInfoCommand, insertTimeRunStartedCommand,
            insertDateProgramModifiedCommand, insertSerialNumberCommand, insertCynoTiaVersionCommand,
            formatCellCommand, removeItemCommand;
        
        /// <summary>
        /// The wrapper uses template key TemplateItem while its content starts as a plain Item, and
        /// both are given the same BorderProperty.
        /// </summary>
        public TemplateItem(TemplateCreator templateCreator, IDocument document, BorderProperty borderProperty) : 
            base(document, "TemplateItem", borderProperty)
        {
            this.templateCreator = templateCreator;
            item = new Item(document, "Item", borderProperty);
            InitializeCommands();
        } //end TemplateItem

        public Item Item
        {
            get
            {
                return item;
            }
            set
            {
                // Routed through SetItem so bindings to Item are notified.
                SetItem(value);
            }
        }

        public string Margin
        {
            // Shows the margin as text for editing; the setter parses the text with
            // TypeConverter.ToThickness and raises no change notification of its own.
            get { return BorderProperty.Margin.ToString(); }
            set { BorderProperty.Margin = TypeConverter.ToThickness(value); }
        } //end Margin

        public string Padding
        {
            // Same text round trip as Margin, applied to the padding.
            get { return BorderProperty.Padding.ToString(); }
            set { BorderProperty.Padding = TypeConverter.ToThickness(value); }
        } //end Padding

        public string BorderThickness
        {
            // Same text round trip as Margin, applied to the border thickness.
            get { return BorderProperty.BorderThickness.ToString(); }
            set { BorderProperty.BorderThickness = TypeConverter.ToThickness(value); }
        } //end BorderThickness

        private void InitializeCommands()
        {
            // Each command is created once per cell and calls its matching method, ignoring the
            // command parameter.
            insertLogoCommand = new CommandHandler(obj => InsertLogo(), true);
            insertProgramNameCommand = new CommandHandler(obj => InsertProgramName(), true);
            insertDateCommand = new CommandHandler(obj => InsertDate(), true);
            insertTimeCommand = new CommandHandler(obj => InsertTime(), true);
            insertUnitsCommand = new CommandHandler(obj => InsertUnits(), true);
            insertOperatorCommand = new CommandHandler(obj => InsertOperator(), true);
            insertUserCommand = new CommandHandler(obj => InsertUser(), true);
            insertCompanyInfoCommand = new CommandHandler(obj => InsertCompanyInfo(), true);
            insertProgramInfoCommand = new CommandHandler(obj => InsertProgramInfo(), true);
            insertMachineInfoCommand = new CommandHandler(obj => InsertMachineInfo(), true);
            insertComputerInfoCommand = new CommandHandler(obj => InsertComputerInfo(), true);
            insertTimeRunStartedCommand = new CommandHandler(obj => InsertTimeRunStarted(), true);
            insertDateProgramModifiedCommand = new CommandHandler(obj => InsertDateProgramModified(), true);
            insertSerialNumberCommand = new CommandHandler(obj => InsertSerialNumber(), true);
            insertCynoTiaVersionCommand = new CommandHandler(obj => InsertCynoTiaVersion(), true);
            formatCellCommand = new CommandHandler(obj => FormatCell(), true);
            removeItemCommand = new CommandHandler(obj => RemoveItem(), true);
        } //end InitializeCommands

        public ICommand InsertLogoCommand { get { return insertLogoCommand; } }
        
        private void InsertLogo()
        {
            // The logo is a plain Item with template key Logo and no text settings.
            SetItem(new Item(document, "Logo", BorderProperty));
        } //end InsertLogo

        public ICommand InsertProgramNameCommand { get { return insertProgramNameCommand; } }

        private void InsertProgramName()
        {
            // Text inserts start with empty text in 11-point Arial and pass this cell's border, so
            // the content keeps the cell's position.
            SetItem(new Text(document, "ProgramName", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial")}));
        } //end InsertProgramName

        public ICommand InsertDateCommand { get { return insertDateCommand; } }

        private void InsertDate()
        {
            // Same pattern as the program name insert; only the template key, Date, differs.
            SetItem(new Text(document, "Date", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertDate

        public ICommand InsertTimeCommand { get { return insertTimeCommand; } }

        private void InsertTime()
        {
            SetItem(new Text(document, "Time", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertTime

        public ICommand InsertUnitsCommand { get { return insertUnitsCommand; } }

        private void InsertUnits()
        {
            SetItem(new Text(document, "Units", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertUnits

        public ICommand InsertOperatorCommand { get { return insertOperatorCommand; } }

        private void InsertOperator()
        {
            // Like the other text inserts, only the key Operator sets this one apart.
            SetItem(new Text(document, "Operator", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertOperator

        public ICommand InsertUserCommand { get { return insertUserCommand; } }

        private void InsertUser()
        {
            SetItem(new Text(document, "User", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertUser

        public ICommand InsertCompanyInfoCommand { get { return insertCompanyInfoCommand; } }

        private void InsertCompanyInfo()
        {
            // Uses template key CompanyInfo with the same empty text and font as the other text
            // inserts.
            SetItem(new Text(document, "CompanyInfo", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertCompanyInfo

        public ICommand InsertProgramInfoCommand { get { return insertProgramInfoCommand; } }

        private void InsertProgramInfo()
        {
            SetItem(new Text(document, "ProgramInfo", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial")}));
        } //end InsertProgramInfo

        public ICommand InsertMachineInfoCommand { get { return insertMachineInfoCommand; } }

        private void InsertMachineInfo()
        {
            SetItem(new Text(document, "MachineInfo", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertMachineInfo

        public ICommand InsertComputerInfoCommand { get { return insertComputerInfoCommand; } }

        private void InsertComputerInfo()
        {
            // Uses template key ComputerInfo with the shared text settings.
            SetItem(new Text(document, "ComputerInfo", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertComputerInfo

        public ICommand InsertTimeRunStartedCommand { get { return insertTimeRunStartedCommand; } }

        private void InsertTimeRunStarted()
        {
            SetItem(new Text(document, "TimeRunStarted", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertTimeRunStarted

        public ICommand InsertDateProgramModifiedCommand { get { return insertDateProgramModifiedCommand; } }

        private void InsertDateProgramModified()
        {
            // The template key here is DateLastModifiedProgram, not the method's wording.
            SetItem(new Text(document, "DateLastModifiedProgram", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertDateProgramModified

        public ICommand InsertSerialNumberCommand { get { return insertSerialNumberCommand; } }

        private void InsertSerialNumber()
        {
            SetItem(new Text(document, "SerialNumber", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertSerialNumber

        public ICommand InsertCynoTiaVersionCommand { get { return insertCynoTiaVersionCommand; } }

        private void InsertCynoTiaVersion()
        {
            // The last text insert, keyed CynoTiaVersion, with the same text settings as the
            // others.
            SetItem(new Text(document, "CynoTiaVersion", BorderProperty, string.Empty,
                    new TextBlockProperty() { FontSize = 11, FontFamily = new FontFamily("Arial") }));
        } //end InsertCynoTiaVersion

        public ICommand FormatCellCommand { get { return formatCellCommand; } }

        /// <summary>
        /// Opens the modal format dialog on this cell, owned by the designer window.
        /// </summary>
        private void FormatCell()
        {
            // The dialog receives the cell itself, and ShowDialog blocks until it closes; the
            // owner is null if the designer's View was never assigned.
            CellFormat cellFormat = new CellFormat(this) { Owner = templateCreator.View };
            cellFormat.ShowDialog();
        } //end FormatCell

        public ICommand RemoveItemCommand { get { return removeItemCommand; } }

        private void RemoveItem()
        {
            // Resets the content to the same placeholder the constructor creates, keeping the
            // cell's border.
            SetItem(new Item(document, "Item", BorderProperty));
        } //end RemoveItem

        private void SetItem(Item item)
        {
            // Only the reference is replaced and notified; the previous content object is simply
            // dropped.
            this.item = item;
            RaisePropertyChanged("Item");
        } //end SetItem
    } //end TemplateItem
} //end WPFApplication.ViewModel.Reporting
