/*
 * Window for the template designer: after loading its XAML it uses the given designer view model
 * as its DataContext.
 */
using System.Windows;
using WPFApplication.ViewModel.Reporting;

namespace WPFApplication.View
{
    public partial class TemplateCreator : Window
    {
        public TemplateCreator(ViewModel.Reporting.TemplateCreator templateCreator)
        {
            InitializeComponent();
            DataContext = templateCreator;
        } //end TemplateCreator
    } //end TemplateCreator
} //end WPFApplication.View
