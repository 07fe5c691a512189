/*
 * Lets the user lay out a report template as a table of cells, then adds it to the document's
 * templates as a new Grid. Setting Rows or Columns rewrites the stored sizes and sets a refresh
 * flag. A background DispatcherTimer polls the flag every second and rebuilds the cell items and
 * GridSplitters in the view's Table, but only once View has been assigned. Closing the view stops
 * the timer. SaveTable reads the sizes the user dragged in the view, closes it, and queues the new
 * Grid into the document on the reporting dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using NetUtility.Windows;
using WPFApplication.View;
using WPFApplication.Properties;

namespace WPFApplication.ViewModel.Reporting
{
    public class TemplateCreator : Grid
    {
        /// <summary>
        /// Both the timer tick and SaveTable work on this view's Table, so View must be assigned
        /// before either can do anything.
        /// </summary>
        private View.TemplateCreator view;
        /// <summary>
        /// Set by the Rows and Columns setters and cleared by the next tick, so several changes
        /// within one interval cause a single rebuild.
        /// </summary>
        private bool refresh;
        private DispatcherTimer dispatcherTimer;
        private CommandHandler saveCommand;
        private bool showGridLines = true;
        /// <summary>
        /// Height shared by the fixed rows when the tick caps each row; integer division gives, for
        /// example, 320 / 4 = 80 per row, or 320 / 3 = 106.
        /// </summary>
        private static readonly int MaximumHeight = 320;
        /// <summary>
        /// Upper limits applied in the Rows and Columns setters; larger values become 8, while
        /// smaller or negative values are left as given.
        /// </summary>
        private static readonly int MaximumNumberOfRows = 8;
        private static readonly int MaximumNumberOfColumns = 8;

        public TemplateCreator(IDocument document)
            : base(document, new Template.BorderProperty())
        {
            // Four fixed rows and eight columns set the flag, so the first tick builds 4 × 8 = 32
            // cells if View is set by then.
            Rows = 4;
            Columns = 8;
            InitializeName();
            InitializeCommands();
            // Background priority lets ticks run only after higher-priority dispatcher work such
            // as layout and input.
            dispatcherTimer = new DispatcherTimer(DispatcherPriority.Background);
            dispatcherTimer.Tick += 
                (sender, eventArgs) => 
                    {
                        if (refresh)
                        {
                            // With no columns or no view nothing is built, yet the flag is still
                            // cleared below, so another Rows or Columns change is then needed to
                            // rebuild.
                            if (RowDefinitions.Count > 0 &&
                                ColumnDefinitions.Count > 0 &&
                                view != null)
                            {
                                // Replaces the whole collection, which drops content chosen in
                                // earlier cells. It makes one TemplateItem per fixed row and
                                // column; the last row is the star filler and gets no cells.
                                items = new ObservableCollection<Item>();
                                for (int rows = 0; rows < RowDefinitions.Count - 1; rows++)
                                {
                                    for (int columns = 0; columns < ColumnDefinitions.Count; columns++)
                                    {
                                        items.Add(new TemplateItem(this, document,
                                                  new Template.BorderProperty()
                                                  {
                                                      Row = rows,
                                                      Column = columns,
                                                      BorderBrush = Brushes.Black
                                                  }));
                                    }
                                }
                                // The collection object was replaced rather than changed, so the
                                // binding must be told to read it again.
                                RaisePropertyChanged("Items");

                                for (int columns = 0; columns < ColumnDefinitions.Count; columns++)
                                {
                                    // One vertical splitter per column sits on its right edge and
                                    // spans every row, the filler included, so dragging it resizes
                                    // column widths.
                                    GridSplitter gridSplitter = new GridSplitter()
                                            {
                                                Background = Brushes.Transparent,
                                                Margin = new Thickness(0, 0, -3, 0),
                                                Width = 5,
                                                HorizontalAlignment = HorizontalAlignment.Right,
                                                VerticalAlignment = VerticalAlignment.Stretch
                                            };
                                    gridSplitter.SetValue(System.Windows.Controls.Grid.ColumnProperty, columns);
                                    gridSplitter.SetValue(System.Windows.Controls.Grid.RowSpanProperty, RowDefinitions.Count);
                                    view.Table.Children.Add(gridSplitter);
                                }
                                // Only the fixed rows get a horizontal splitter and size limits;
                                // the filler row keeps its star height.
                                int children = RowDefinitions.Count - 1;
                                for (int rows = 0; rows < children; rows++)
                                {
                                    // A splitter can shrink a row to 10 and grow it to its share
                                    // of MaximumHeight; with four rows that is 320 / 4 = 80.
                                    view.Table.RowDefinitions[rows].MinHeight = 10;
                                    view.Table.RowDefinitions[rows].MaxHeight = MaximumHeight / children;
                                    GridSplitter gridSplitter = new GridSplitter()
                                    {
                                        Background = Brushes.Transparent,
                                        Margin = new Thickness(0, 0, 0, -3),
                                        Height = 5,
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        VerticalAlignment = VerticalAlignment.Bottom
                                    };
                                    gridSplitter.SetValue(System.Windows.Controls.Grid.RowProperty, rows);
                                    gridSplitter.SetValue(System.Windows.Controls.Grid.ColumnSpanProperty, ColumnDefinitions.Count);
                                    view.Table.Children.Add(gridSplitter);
                                }
                            }
                            // Raised on every refresh, even when nothing was built, because
                            // Visible depends on the current definitions.
                            RaisePropertyChanged("Visible");
                            refresh = false;
                        }
                    };
            // With a 1000 ms interval, a change to Rows or Columns appears in the view within
            // about a second.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            dispatcherTimer.Start();
        } //end TemplateCreator

        /// <summary>
        /// The timer stops when the view closes, on save or cancel, so it no longer holds either.
        /// </summary>
        public View.TemplateCreator View { get { return view; } set { view = value; view.Closed += (sender, e) => dispatcherTimer.Stop(); } }

        /// <summary>
        /// Picks the first free name from Template, Template1, Template2 and so on. For example,
        /// with Template and Template1 taken it sets Template2. The Name setter's checks then pass
        /// because the name is unused.
        /// </summary>
        private void InitializeName()
        {
            string name = "Template", number;
            IList<string> templates = document.Templates.GetNames();
            if (templates.Contains(name))
            {
                int index = 0;
                number = (++index).ToString();
                while (templates.Contains(name + number))
                    number = (++index).ToString();
                name += number;
            }
            Name = name;
        } //end InitializeName

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // An empty or existing name is refused with a message box and the current name
                // stays. Only a new, non-empty value reaches base.Name, and the match against
                // existing names is exact and case-sensitive.
                if (string.IsNullOrEmpty(value))
                    MessageBox.Show(Resources.ResourceManager.GetString("Name_Is_Required"));
                else if (document.Templates.GetNames().Contains(value))
                    MessageBox.Show(new StringBuilder(value).Append(" ").
                        Append(Resources.ResourceManager.GetString("Exists")).Append(".").ToString());
                else
                    base.Name = value;
            }
        } //end Name

        public double Width { get { return document.PageContentWidth; } }

        public int Rows
        {
            get
            {
                // RowDefinitions holds the fixed rows plus one star filler, so the user's row
                // count is one less; with nothing stored it returns 0.
                if (RowDefinitions.Count > 0)
                    return RowDefinitions.Count - 1;
                return RowDefinitions.Count;
            }
            set
            {
                // With nothing stored the comparison is against -1, so any value, 0 included,
                // builds definitions.
                if (value != RowDefinitions.Count - 1)
                {
                    if (value > MaximumNumberOfRows) value = MaximumNumberOfRows;
                    List<RowDefinition> rowDefinitions = new List<RowDefinition>();
                    for (int rows = 0; rows < value; rows++)
                    {
                        // Fixed rows start 20 high with limits of 20 to 40, but only Height
                        // survives storage; the tick later sets the limits on the view's rows.
                        rowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(20),
                            MinHeight = 20, MaxHeight = 40
                        });
                    }
                    // The trailing star row fills the remaining height and never holds cells;
                    // SaveTable removes it before saving.
                    rowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    RowDefinitions = rowDefinitions;
                    refresh = true;
                }
            }
        } //end Rows

        public int Columns
        {
            get
            {
                return ColumnDefinitions.Count;
            }
            set
            {
                if (value != ColumnDefinitions.Count)
                {
                    // An unchanged count skips the rebuild; a larger value is clamped to 8
                    // columns.
                    if (value > MaximumNumberOfColumns) value = MaximumNumberOfColumns;
                    List<ColumnDefinition> columnDefinitions = new List<ColumnDefinition>();
                    for (int columns = 0; columns < value; columns++)
                    {
                        // Equal star weights give each column the same share of the width; with 8
                        // columns each gets one eighth.
                        columnDefinitions.Add(new ColumnDefinition()
                        {
                            Width = new GridLength(100, GridUnitType.Star)
                        });
                    }
                    ColumnDefinitions = columnDefinitions;
                    refresh = true;
                }
            }
        } //end Columns

        public override bool Visible
        {
            get
            {
                // After any Rows assignment the filler row exists, so this then turns on whether
                // Columns is above zero.
                if (RowDefinitions.Count > 0 && ColumnDefinitions.Count > 0)
                    return true;
                return false;
            }
        } //end Visible

        public bool ShowGridLines 
        { 
            get 
            {
                return showGridLines; 
            } 
            set 
            {
                // Starts true and notifies so the bound table can show or hide its grid lines.
                showGridLines = value;
                RaisePropertyChanged("ShowGridLines");
            } 
        } //end ShowGridLines

        private void InitializeCommands()
        {
            saveCommand = new CommandHandler(obj => SaveTable(), true);
        } //end InitializeCommands

        public ICommand SaveCommand { get { return saveCommand; } }

        private void SaveTable()
        {
            // Drops the star filler from the view's table first, so only the fixed rows, at the
            // heights the user dragged, are written.
            if (view.Table.RowDefinitions.Count > 0)
            {
                view.Table.RowDefinitions.Remove(view.Table.RowDefinitions.Last());
            }
            // The sizes come from the view rather than the stored strings, so splitter drags are
            // kept; values are joined with comma and space.
            string rowDefinitions = TypeConverter.ToGridLengthString(view.Table.RowDefinitions, ", "),
                   columnDefinitions = TypeConverter.ToString(view.Table.ColumnDefinitions, ", ");
            // Closing runs the handler set in View, which stops the timer.
            view.Close();
            // The saved Grid takes this designer's name and border, and uses Grid as its template
            // key.
            Grid grid = new Grid(Name, "Grid", BorderProperty, rowDefinitions, columnDefinitions);
            // The foreach casts each entry to TemplateItem and throws on any other type. Each
            // cell's content goes in with the cell's border, which carries its Row and Column.
            foreach (TemplateItem item in items)
            {
                Item newItem = item.Item;
                newItem.BorderProperty = item.BorderProperty;
                grid.Items.Add(newItem);
            }
            // Runs later on the reporting dispatcher at Loaded priority and places the grid before
            // the last existing template, or at 0 when there are none. With 3 templates it lands
            // at index 2.
            App.ReportingDispatcher.BeginInvoke(new Action(() =>
                {
                    int count = document.Templates.Items.Count;
                    document.Templates.Items.Insert(count > 0 ? count - 1 : 0, grid);
                }), DispatcherPriority.Loaded);
        } //end SaveTable
    } //end TemplateCreator
} //end WPFApplication.ViewModel.Reporting
