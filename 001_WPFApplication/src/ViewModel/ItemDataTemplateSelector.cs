using System.Windows;
using System.Windows.Controls;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// Shows each item with the data template whose resource key is the item's DataTemplateKey.
    /// </summary>
    public class ItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Item reportItem = item as Item;
            if (reportItem == null)
                return base.SelectTemplate(item, container);
            return NetUtility.Windows.FrameworkElement.GetDataTemplate(reportItem.DataTemplateKey);
        }
    }
}
