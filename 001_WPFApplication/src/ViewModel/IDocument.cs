/*
 * Declares the contract a report view model gives to its views and windows. It covers print size
 * and orientation, page geometry and margin, part details, units and precisions, and display and
 * sorting flags. It also holds user selections kept between sessions, templates, and instruction
 * and tolerance lookups. Most members are read-only; the writable ones are print settings, scale,
 * paging, printing, header, machine, template name and the display flags. Views read these values,
 * and the methods add templates or text items and reset instructions.
 */
namespace WPFApplication.ViewModel
{
    using System;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using WPFApplication.Model;   
    using WPFApplication.ViewModel.Reporting;
    using WPFApplication.View;
    using System.Windows.Media.Imaging;
    using Managed;
    using Managed.Metrology;
    using static CynoTia.Utility.Managed;
    using NetUtility.Imaging;

    public interface IDocument
    {
        // used for saving and restoring the state of a report upon its closing
        // and reopening

        System.Printing.PageMediaSize PrintSize { get; set; }
        /// <summary>
        /// Settable together with PrintSize, so a reopened report can take back the paper size and
        /// orientation it closed with.
        /// </summary>
        System.Printing.PageOrientation PageOrientation { get; set; }
        
        BitmapSource PrintIcon { get; } // used by CustomPrintWindow
        bool RoundingStatus { get; } // used the status of the "Round" button
        string UnitsStringFormat { get; } // used for the global length/angle units severals lines above
        string AngleStringFormat { get; }
        WPFApplication.ViewModel.Reporting.Templates Templates { get; }
        /// <summary>
        /// Templates are added from a WPF Grid element, not from a name.
        /// </summary>
        void AddTemplate(Grid grid);

        double PointsViewScale { get; set; }
        bool DemoVersion { get; }
        /// <summary>
        /// Both flags are writable, so the views can turn page virtualization and the printing
        /// state on and off.
        /// </summary>
        bool VirtualizingPages { get; set; }
        bool Printing { get; set; }
        IntPtr CynoTiaWindowHandle { get; }

        void SelectInstruction(string name);
        /// <summary>
        /// Instructions are found by a native pointer rather than by name, and the result is an
        /// index.
        /// </summary>
        int GetInstructionIndex(IntPtr instructionPointer);
        /// <summary>
        /// The tolerance name is looked up from an unsigned numeric type code.
        /// </summary>
        string GetToleranceName(uint type);
        Pages Pages { get; }
        Item Header { get; set; } // will not be binding Header so will have to access it directly
        Item FeatureHeader { get; }
        Item Schematic { get; }
        double FooterHeight { get; }
        DateTime DateTime { get; }
        CompanyInfo CompanyInfo { get; }

        Machine Machine { get; set; }

        #region Properties (accessed within custom views)
        bool ClassicReporting { get; }

        double PageWidth { get; }
        double PageHeight { get; }
        double PageContentWidth { get; }
        double PageContentHeight { get; }
        Thickness Margin { get; }

        // part info, show in header
        string PartName { get; }
        string PartNumber { get; }
        string PartDescription { get; }
        string PartStatus { get; }
        DateTime PartDateLastModified { get; }
        
        LengthUnits LengthUnits { get; }
        AngleUnits AngleUnits { get; }
        Coordinates Coordinates { get; }
        TemperatureUnits TemperatureUnits { get; }
        /// <summary>
        /// Exposed as object, so callers must cast it to whatever unit type the implementation
        /// returns.
        /// </summary>
        object Units { get; }

        int PrecisionLinear { get; }
        /// <summary>
        /// Precision is given per unit system as well as the general PrecisionLinear value.
        /// </summary>
        int MillimeterPrecision { get; }
        int InchPrecision { get; }
        int DecDegPrecision { get; }
        int DegMinSecPrecision { get; }

        #endregion Properties
        
        #region Flags
        /// <summary>
        /// Every display flag can be both read and written, so views can change which properties
        /// and text items the report shows.
        /// </summary>
        bool DisplayAllProperties { get; set; }
        bool DisplayTolerancedProperties { get; set; }
        bool DisplayOutOfToleranceProperties { get; set; }
        bool DisplayExportedProperties { get; set; }
        bool DisplayTextInstructions { get; set; }
        bool DisplayTextPrompts { get; set; }
        bool EnableTextInstructions { get; set; }
        bool DisplaySchematic { get; set; }
        bool SortByNameAscending { get; set; }

        // used for saving and restoring user selections only
        string PrinterName { get; }
        string FileName { get; }
        string TemplateName { get; set; }
        bool AppendDateAndTime { get; }
        bool AutoReporting { get; }
        bool AutoReportingSchematic { get; }
        bool AutoExportingCameraSnapshots { get; }
        #endregion Flags

        Report_Type ReportType { get; }
        DateTime TimeRunStarted { get; }
        /// <summary>
        /// The flag decides whether snapshots are kept during the reset.
        /// </summary>
        void ResetInstructions(bool saveSnapshots);

        void AddTextInstructions();
        void AddTextPrompts();
    }
}
