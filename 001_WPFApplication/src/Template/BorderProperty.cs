/*
 * Holds one report item's grid placement, size, colours, visibility and spacing as serializable
 * fields, and exposes them as typed WPF values that raise PropertyChanged on each set. Brushes and
 * thicknesses are converted between text and WPF types on every get and set, so bindings see WPF
 * types while the data contract sees text. Pages sets each page filler's Height through this class
 * after pagination.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using TypeConverter = NetUtility.Windows.TypeConverter;

namespace WPFApplication.Template
{
    /// <summary>
    /// Placement and border of an item: its grid cell and span, size (NaN = unset), brushes,
    /// visibility and thicknesses. Brushes and thicknesses are stored as strings so they serialize.
    /// </summary>
    [DataContract(Name = "BorderProperty", Namespace = App.GalbeNorNameSpace)]
    public class BorderProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Only fields marked DataMember are saved, so the properties below hold no serialized
        /// state of their own. DataContractSerializer runs no field initializers or constructors,
        /// so a member missing from a saved file reads as 0, null or the enum's zero value, not the
        /// defaults given here.
        /// </summary>
        [DataMember]
        private int row;
        [DataMember]
        private int column;
        [DataMember]
        private int rowSpan = 1;
        [DataMember]
        private int columnSpan = 1;
        [DataMember]
        private double width = double.NaN;
        [DataMember]
        private double height = double.NaN;
        [DataMember]
        private string background = TypeConverter.ToHexString(Brushes.Transparent);
        [DataMember]
        private string borderBrush = TypeConverter.ToHexString(Brushes.Transparent);
        [DataMember]
        private Visibility visibility = Visibility.Visible;
        [DataMember]
        private string margin = new Thickness().ToString();
        [DataMember]
        private string padding = new Thickness().ToString();
        [DataMember]
        private string borderThickness = new Thickness().ToString();

        /// <summary>
        /// Each setter raises PropertyChanged under its own property name, even when the value is
        /// unchanged. The name must match the property for bindings to refresh.
        /// </summary>
        public int Row { get { return row; } set { row = value; RaisePropertyChanged("Row"); } }

        public int Column { get { return column; } set { column = value; RaisePropertyChanged("Column"); } }

        public int RowSpan { get { return rowSpan; } set { rowSpan = value; RaisePropertyChanged("RowSpan"); } }

        public int ColumnSpan { get { return columnSpan; } set { columnSpan = value; RaisePropertyChanged("ColumnSpan"); } }

        public double Width { get { return width; } set { width = value; RaisePropertyChanged("Width"); } }

        public double Height { get { return height; } set { height = value; RaisePropertyChanged("Height"); } }

        public SolidColorBrush Background
        {
            // Only the text form of the brush is stored, and the getter converts it back on each
            // read.
            get { return TypeConverter.ToSolidColorBrush(background); }
            set { background = TypeConverter.ToHexString(value); RaisePropertyChanged("Background"); }
        }

        public SolidColorBrush BorderBrush
        {
            get { return TypeConverter.ToSolidColorBrush(borderBrush); }
            set { borderBrush = TypeConverter.ToHexString(value); RaisePropertyChanged("BorderBrush"); }
        }

        public Visibility Visibility { get { return visibility; } set { visibility = value; RaisePropertyChanged("Visibility"); } }

        /// <summary>
        /// Margin, Padding and BorderThickness round-trip through Thickness.ToString and
        /// TypeConverter.ToThickness. Their default is the text of an all-zero thickness.
        /// </summary>
        public Thickness Margin
        {
            get { return TypeConverter.ToThickness(margin); }
            set { margin = value.ToString(); RaisePropertyChanged("Margin"); }
        }

        public Thickness Padding
        {
            get { return TypeConverter.ToThickness(padding); }
            set { padding = value.ToString(); RaisePropertyChanged("Padding"); }
        }

        public Thickness BorderThickness
        {
            get { return TypeConverter.ToThickness(borderThickness); }
            set { borderThickness = value.ToString(); RaisePropertyChanged("BorderThickness"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no handler attached, nothing happens.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
