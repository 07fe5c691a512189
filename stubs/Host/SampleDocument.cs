// Part of the stand-in for the host program (a native Windows program, not in this repository): the
// document the host hands the component, with a few sample instructions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Media.Imaging;
using Managed.Metrology;
using WPFApplication.Model;
using WPFApplication.Template;
using WPFApplication.ViewModel;
using WPFApplication.ViewModel.Reporting;
using static CynoTia.Utility.Managed;

namespace Host
{
    /// <summary>
    /// A Letter page in WPF units (1/96 inch), metric units, and six instructions in program order:
    /// four features and a text instruction and prompt. Lengths are in metres, angles in radians.
    /// </summary>
    public class SampleDocument : IDocument, INotifyPropertyChanged
    {
        private readonly List<Instruction> instructions = new List<Instruction>();
        private readonly Item columnTitles;
        private Item header;

        public SampleDocument()
        {
            PrintSize = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter, PageWidth, PageHeight);
            PageOrientation = PageOrientation.Portrait;
            PointsViewScale = 1.0;
            // The host restores the name saved last session; the stand-in takes the name the
            // template creator gives a first template.
            TemplateName = "Template";
            DisplayAllProperties = true;
            DisplayTextInstructions = true;
            DisplayTextPrompts = true;
            EnableTextInstructions = true;
            DateTime = DateTime.Now;
            TimeRunStarted = DateTime.Now;
            CompanyInfo = new CompanyInfo(new User { Name = "Operator" }, new Company { Name = "Sample Company", Address = "1 Sample Street, Sample City" });
            Machine = new Machine { Name = "Sample Machine", SerialNumber = "SN-0001" };
            FileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Sample Part.pdf");

            // The header, the feature header and the column titles every page shows are measured
            // before the first page, which sizes its filler from PageContentHeight.
            Templates = new Templates(this);
            Grid saved = Templates.Items.OfType<Grid>().FirstOrDefault(grid => grid.Name == TemplateName);
            Header = saved != null ? new Grid(saved, this) : new Grid(this);
            FeatureHeader = new Item(this, new BorderProperty { Height = 8 });
            FeatureHeader.SetRenderHeight();
            columnTitles = new Item(this, "InstructionsHeaderClassic");
            columnTitles.SetRenderHeight();
            Pages = new Pages(this);
            Schematic = new Item(this, new BorderProperty { Height = 200 });

            AddSampleInstructions();
            ResetInstructions(true);
            // Paginated now, on this thread, before the report window binds to the pages on the
            // reporting thread.
            Pages.RePaginate().Wait();
        }

        /// <summary>
        /// Set by the host window once it has a handle.
        /// </summary>
        public IntPtr CynoTiaWindowHandle { get; set; }

        #region Pages and templates
        public PageMediaSize PrintSize { get; set; }
        public PageOrientation PageOrientation { get; set; }
        public BitmapSource PrintIcon { get { return null; } }
        public Templates Templates { get; private set; }
        public Pages Pages { get; private set; }
        /// <summary>
        /// Measured when it is set, for the room each page keeps; tells the pages when the report
        /// picks another header template.
        /// </summary>
        public Item Header
        {
            get { return header; }
            set
            {
                header = value;
                header.SetRenderHeight();
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Header"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public Item FeatureHeader { get; private set; }
        public Item Schematic { get; private set; }
        public double PointsViewScale { get; set; }
        public bool VirtualizingPages { get; set; }
        public bool Printing { get; set; }

        /// <summary>
        /// A saved template goes before the last one, the "add new" placeholder.
        /// </summary>
        public void AddTemplate(Grid grid)
        {
            Templates.Items.Insert(Templates.Items.Count - 1, grid);
        }

        public bool ClassicReporting { get { return false; } }
        public double PageWidth { get { return 816; } }
        public double PageHeight { get { return 1056; } }
        public Thickness Margin { get { return new Thickness(48); } }
        public double FooterHeight { get { return 24; } }
        public double PageContentWidth { get { return PageWidth - Margin.Left - Margin.Right; } }
        public double PageContentHeight { get { return PageHeight - Margin.Top - Margin.Bottom - HeaderHeight - FooterHeight; } }

        /// <summary>
        /// Room kept on each page for the header shown, the feature header and the column titles.
        /// </summary>
        private double HeaderHeight { get { return Header.RenderHeight + FeatureHeader.RenderHeight + columnTitles.RenderHeight; } }
        #endregion

        #region Part, company and machine
        public string PartName { get { return "Sample Part.prt"; } }
        public string PartNumber { get { return "SP-100"; } }
        public string PartDescription { get { return "Bracket, sample"; } }
        public string PartStatus { get { return "Released"; } }
        public DateTime PartDateLastModified { get { return new DateTime(2024, 3, 1, 9, 30, 0); } }
        public DateTime DateTime { get; private set; }
        public DateTime TimeRunStarted { get; private set; }
        public CompanyInfo CompanyInfo { get; private set; }
        public Machine Machine { get; set; }
        public bool DemoVersion { get { return false; } }
        public Report_Type ReportType { get { return Report_Type.RT_all_features; } }
        #endregion

        #region Units and precisions
        public LengthUnits LengthUnits { get { return LengthUnits.Metric; } }
        public AngleUnits AngleUnits { get { return AngleUnits.DecDeg; } }
        public Coordinates Coordinates { get { return Coordinates.Cartesian; } }
        public TemperatureUnits TemperatureUnits { get { return TemperatureUnits.Celsius; } }
        public object Units { get { return LengthUnits; } }
        public string UnitsStringFormat { get { return "Millimeters, Decimal Degrees"; } }
        public string AngleStringFormat { get { return "Decimal Degrees"; } }
        public bool RoundingStatus { get { return false; } }
        public int PrecisionLinear { get { return 3; } }
        public int MillimeterPrecision { get { return 3; } }
        public int InchPrecision { get { return 4; } }
        public int DecDegPrecision { get { return 3; } }
        public int DegMinSecPrecision { get { return 0; } }
        #endregion

        #region Flags
        public bool DisplayAllProperties { get; set; }
        public bool DisplayTolerancedProperties { get; set; }
        public bool DisplayOutOfToleranceProperties { get; set; }
        public bool DisplayExportedProperties { get; set; }
        public bool DisplayTextInstructions { get; set; }
        public bool DisplayTextPrompts { get; set; }
        public bool EnableTextInstructions { get; set; }
        public bool DisplaySchematic { get; set; }
        public bool SortByNameAscending { get; set; }
        public string PrinterName { get { return string.Empty; } }
        public string FileName { get; private set; }
        public string TemplateName { get; set; }
        public bool AppendDateAndTime { get { return false; } }
        public bool AutoReporting { get { return false; } }
        public bool AutoReportingSchematic { get { return false; } }
        public bool AutoExportingCameraSnapshots { get { return false; } }
        #endregion

        #region Instructions
        /// <summary>
        /// The host would select the instruction in its own view; the stand-in has none.
        /// </summary>
        public void SelectInstruction(string name)
        {
        }

        /// <summary>
        /// The stand-in has no native instructions, so no pointer maps to one.
        /// </summary>
        public int GetInstructionIndex(IntPtr instructionPointer)
        {
            return -1;
        }

        public string GetToleranceName(uint type)
        {
            return ((PROPERTY_TYPE)type).ToString();
        }

        /// <summary>
        /// Empties the pages and puts the instructions the Display* flags let through on the first
        /// page, in program order or by name, then repaginates. The stand-in has no snapshots to
        /// keep.
        /// </summary>
        public void ResetInstructions(bool saveSnapshots)
        {
            foreach (Page page in Pages.Items)
            {
                page.Instructions.Items.Clear();
            }
            List<Instruction> shown = instructions.Where(IsShown).ToList();
            if (SortByNameAscending)
            {
                shown.Sort((first, second) => first.CompareTo(second));
            }
            foreach (Instruction instruction in shown)
            {
                instruction.SetRenderHeight();
                Pages.Items[0].AddInstruction(instruction);
            }
            Pages.RePaginate();
        }

        public void AddTextInstructions()
        {
            ResetInstructions(true);
        }

        public void AddTextPrompts()
        {
            ResetInstructions(true);
        }

        /// <summary>
        /// Text items follow their flags; a feature is shown when the property filter leaves it a
        /// row.
        /// </summary>
        private bool IsShown(Instruction instruction)
        {
            if (instruction.ClassType == Instruction_Class_Type.IC_TextInstruction)
            {
                return DisplayTextInstructions;
            }
            if (instruction.ClassType == Instruction_Class_Type.IC_TextPrompt)
            {
                return DisplayTextPrompts;
            }
            Feature feature = (Feature)instruction;
            return feature.BilateralTolerances.Count + feature.Tolerances.Count + feature.Properties.Count > 0;
        }

        /// <summary>
        /// Bilateral tolerances in and out of tolerance, one with no lower limit, form tolerances
        /// in and out, and double, text and time properties; the rows added with true are the
        /// exported ones.
        /// </summary>
        private void AddSampleInstructions()
        {
            string featureKey = ClassicReporting ? "FeatureClassic" : "Feature";
            string textKey = ClassicReporting ? "TextInstructionClassic" : "TextInstruction";
            const string system = "PCS";

            Instruction text = new Instruction(this, textKey, "Text 1", Instruction_Class_Type.IC_TextInstruction, "Text Instruction", 1);
            text.Properties.Add(new InstructionPropertyString(this, PROPERTY_TYPE.PROP_TEXT, "Text", "Clean the part before measuring."));

            Feature circle = new Feature(this, featureKey, "Circle 1", Instruction_Class_Type.IC_Circle, "Circle", 2, system);
            circle.Add(new BilateralTolerance(circle, this, PROPERTY_TYPE.PROP_DIAMETER, "Diameter", 0.02003, 0.02, 0.00005, -0.00005), true);
            circle.Add(new BilateralTolerance(circle, this, PROPERTY_TYPE.PROP_POS_X, "X", 0.01002, 0.01, 0.00001, -0.00001), false);
            circle.Add(new FormTolerance(circle, this, PROPERTY_TYPE.PROP_CIRCULARITY, "Circularity", 0.000004, 0.00001), false);
            circle.Add(new InstructionPropertyDouble(this, PROPERTY_TYPE.PROP_POS_Y, "Y", 0.015), true);
            circle.Add(new InstructionPropertyString(this, PROPERTY_TYPE.PROP_STATION_NAME, "Station", "Station 1"), false);
            circle.Add(new InstructionPropertyDateTime(this, PROPERTY_TYPE.PROP_TIME, "Measured", TimeRunStarted), false);

            Feature plane = new Feature(this, featureKey, "Plane 1", Instruction_Class_Type.IC_Plane, "Plane", 3, system);
            plane.Add(new FormTolerance(plane, this, PROPERTY_TYPE.PROP_FLATNESS, "Flatness", 0.000012, 0.00001), true);
            plane.Add(new InstructionPropertyDouble(this, PROPERTY_TYPE.PROP_POS_Z, "Z", 0.0), false);

            Instruction prompt = new Instruction(this, textKey, "Prompt 1", Instruction_Class_Type.IC_TextPrompt, "Text Prompt", 4);
            prompt.Properties.Add(new InstructionPropertyString(this, PROPERTY_TYPE.PROP_TEXT, "Text", "Clamp the part on the fixture."));

            Feature line = new Feature(this, featureKey, "Line 1", Instruction_Class_Type.IC_Line, "Line", 5, system);
            line.Add(new InstructionPropertyDouble(this, PROPERTY_TYPE.PROP_LENGTH, "Length", 0.05), true);
            line.Add(new InstructionPropertyDouble(this, PROPERTY_TYPE.PROP_ANGLE_2D, "Angle", 30 * radians_per_degree), false);
            line.Add(new InstructionPropertyString(this, PROPERTY_TYPE.PROP_TEXT, "Comment", "Edge of the top face"), false);

            Feature hole = new Feature(this, featureKey, "Circle 2", Instruction_Class_Type.IC_Circle, "Circle", 6, system);
            hole.Add(new BilateralTolerance(hole, this, PROPERTY_TYPE.PROP_DIAMETER, "Diameter", 0.00799, 0.008, 0.00002, double.NaN), false);
            hole.Add(new InstructionPropertyDouble(this, PROPERTY_TYPE.PROP_RADIUS, "Radius", 0.003995), false);

            instructions.AddRange(new[] { text, circle, plane, prompt, line, hole });
        }
        #endregion
    }
}
