/*
 * Adds attached properties that let a binding supply a WPF Grid's rows, columns and children as
 * lists. Each change callback does nothing unless the target is a Grid and the new value is not
 * null; otherwise it clears the matching Grid collection and rebuilds it from the list.
 * Definitions are rebuilt as copies, and each Item is wrapped in a ContentPresenter whose template
 * comes from ItemDataTemplateSelector. The presenter's place in the grid is bound to the item's
 * BorderProperty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WPFApplication.ViewModel;

namespace WPFApplication.AttachedProperty
{
    public class Grid
    {
        /// <summary>
        /// The default is one empty list shared by every object, and the callback runs only when a
        /// value is actually set. A Grid with no binding therefore keeps its own definitions.
        /// </summary>
        public static readonly DependencyProperty RowDefinitionsProperty = DependencyProperty.RegisterAttached("RowDefinitions", typeof(IList<RowDefinition>), typeof(Grid), new PropertyMetadata(new List<RowDefinition>(), new PropertyChangedCallback(SetRowDefinitions)));
        public static readonly DependencyProperty ColumnDefinitionsProperty = DependencyProperty.RegisterAttached("ColumnDefinitions", typeof(IList<ColumnDefinition>), typeof(Grid), new PropertyMetadata(new List<ColumnDefinition>(), new PropertyChangedCallback(SetColumnDefinitions)));
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.RegisterAttached("Items", typeof(IList<Item>), typeof(Grid), new PropertyMetadata(new List<Item>(), new PropertyChangedCallback(SetItems)));

        public static void SetRowDefinitions(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is System.Windows.Controls.Grid && args.NewValue != null)
            {
                System.Windows.Controls.Grid grid = obj as System.Windows.Controls.Grid;
                // Cleared first so that setting a new list replaces the rows instead of adding to
                // them.
                grid.RowDefinitions.Clear();

                IList<RowDefinition> rowDefinitions = (IList<RowDefinition>)args.NewValue;
                foreach (RowDefinition row in rowDefinitions)
                {
                    // A new definition is built from the copied sizes because a RowDefinition can
                    // belong to only one Grid's collection. This lets the same list feed several
                    // grids.
                    grid.RowDefinitions.Add(new RowDefinition() { Height = row.Height, MinHeight = row.MinHeight, MaxHeight = row.MaxHeight });
                }
            }
        }

        public static void SetColumnDefinitions(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is System.Windows.Controls.Grid && args.NewValue != null)
            {
                System.Windows.Controls.Grid grid = obj as System.Windows.Controls.Grid;
                grid.ColumnDefinitions.Clear();

                IList<ColumnDefinition> columnDefinitions = (IList<ColumnDefinition>)args.NewValue;
                foreach (ColumnDefinition columns in columnDefinitions)
                {
                    // Copied for the same reason as rows: a ColumnDefinition cannot sit in two
                    // grids.
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = columns.Width, MinWidth = columns.MinWidth, MaxWidth = columns.MaxWidth });
                }
            }
        }

        public static void SetItems(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is System.Windows.Controls.Grid && args.NewValue != null)
            {
                System.Windows.Controls.Grid grid = obj as System.Windows.Controls.Grid;
                // Removes every existing child, including any declared in XAML, before the items
                // are added.
                grid.Children.Clear();

                IList<Item> items = (IList<Item>)args.NewValue;
                foreach(Item item in items) 
                {
                    ContentPresenter contentPresenter = new ContentPresenter()
                    {
                        ContentTemplateSelector = new ItemDataTemplateSelector()
                    };
                    // A binding with a Source and no Path makes the item itself the content, and
                    // the template selector then picks its template.
                    contentPresenter.SetBinding(ContentPresenter.ContentProperty, new Binding() { Source = item });
                    // The source is the BorderProperty object read at this moment. The presenter
                    // follows changes to that object's Row, Column and spans, but a later
                    // replacement of item.BorderProperty is not picked up.
                    contentPresenter.SetBinding(System.Windows.Controls.Grid.RowProperty, new Binding() { Source = item.BorderProperty, Path = new PropertyPath("Row") });
                    contentPresenter.SetBinding(System.Windows.Controls.Grid.ColumnProperty, new Binding() { Source = item.BorderProperty, Path = new PropertyPath("Column") });
                    contentPresenter.SetBinding(System.Windows.Controls.Grid.RowSpanProperty, new Binding() { Source = item.BorderProperty, Path = new PropertyPath("RowSpan") });
                    contentPresenter.SetBinding(System.Windows.Controls.Grid.ColumnSpanProperty, new Binding() { Source = item.BorderProperty, Path = new PropertyPath("ColumnSpan") });
                    grid.Children.Add(contentPresenter);
                }
            }
        }
    }
}
