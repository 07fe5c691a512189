/*
 * Stores a grid's row and column sizes as delimited strings, which are its serialized
 * data-contract members. Each read of RowDefinitions or ColumnDefinitions builds new WPF
 * definition objects from those strings. Each assignment turns the list back into a string joined
 * by comma and space and raises a change notification. Update re-raises both notifications so
 * bound views rebuild from the stored strings. The child items and the constructors' other
 * arguments are handled by Group.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using NetUtility.Windows;
using WPFApplication.Template;

namespace WPFApplication.ViewModel
{
    [DataContract(Name = "Grid", Namespace = App.GalbeNorNameSpace)]
    public class Grid : Group
    {
        /// <summary>
        /// Row heights kept as text so they serialize with the data contract; they are only read
        /// and written through TypeConverter.
        /// </summary>
        [DataMember]
        private string rowDefinitions;
        [DataMember]
        private string columnDefinitions;

        public Grid(string name, string dataTemplateKey, BorderProperty borderProperty, 
            string rowDefinitions, string columnDefinitions) : base(name, dataTemplateKey, borderProperty)
        {
            this.rowDefinitions = rowDefinitions;
            this.columnDefinitions = columnDefinitions;
        }
        /// <summary>
        /// Strings are immutable, so sharing them with the source grid is safe; the base
        /// constructor copies the children for the new document.
        /// </summary>
        public Grid(Grid grid, IDocument document) : base(grid, document)
        {
            rowDefinitions = grid.rowDefinitions;
            columnDefinitions = grid.columnDefinitions;
        }
        public Grid(IDocument document) : base(document, typeof(Grid).Name)
        {
            // Passes the type name as the template key, and starts with no stored sizes.
            rowDefinitions = string.Empty; columnDefinitions = string.Empty;
        }
        public Grid(IDocument document, BorderProperty borderProperty) : 
            base(document, typeof(Grid).Name, borderProperty)
        {
            rowDefinitions = string.Empty; columnDefinitions = string.Empty;
        }
        public Grid(IDocument document, string dataTemplateKey, BorderProperty borderProperty, 
            IList<RowDefinition> rowDefinitions, IList<ColumnDefinition> columnDefintions) : 
            base(document, dataTemplateKey, borderProperty)
        {
            this.rowDefinitions = string.Empty; columnDefinitions = string.Empty;
        }
        public IList<RowDefinition> RowDefinitions
        {
            get 
            {
                // A new list is built on every read, so editing a returned RowDefinition does not
                // change the stored string; assign the property to keep a change.
                List<RowDefinition> rowDefinitions = new List<RowDefinition>();
                foreach (GridLength gridLength in TypeConverter.ToGridLengthList(this.rowDefinitions))
                {
                    rowDefinitions.Add(new RowDefinition() { Height = gridLength });
                }
                return rowDefinitions;
            }
            set
            {
                // A later read gives back rows with only Height set, so MinHeight and MaxHeight on
                // the assigned rows are not kept.
                rowDefinitions = TypeConverter.ToGridLengthString(value, ", ");
                RaisePropertyChanged("RowDefinitions");
            }
        }
        public IList<ColumnDefinition> ColumnDefinitions
        {
            get
            {
                List<ColumnDefinition> columnDefinitions = new List<ColumnDefinition>();
                // Like RowDefinitions, each read builds fresh ColumnDefinition objects holding
                // only Width.
                foreach (GridLength gridLength in TypeConverter.ToGridLengthList(this.columnDefinitions))
                {
                    columnDefinitions.Add(new ColumnDefinition() { Width = gridLength });
                }
                return columnDefinitions;
            }
            set
            {
                // Only the widths come back on the next read; other column settings are not kept.
                columnDefinitions = TypeConverter.ToString(value, ", ");
                RaisePropertyChanged("ColumnDefinitions");
            }
        }
        public override void Update()
        {
            // Notifies both layout properties after the base update so views re-read the sizes.
            base.Update();
            RaisePropertyChanged("RowDefinitions");
            RaisePropertyChanged("ColumnDefinitions");
        }
    }
}
