/*
 * Measures the space that content would take when rendered through a data template, and lists a
 * dependency object's attached properties. Each measuring method builds a throwaway
 * ContentPresenter, measures it, reads DesiredSize, and then detaches the content and template.
 * Lookups by resource key need Application.Current. Every exception is turned into an empty Size,
 * a zero height or an empty DataTemplate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace NetUtility.Windows
{
    public static class FrameworkElement
    {
        public static Size GetDesiredSize(object content, string dataTemplateKey)
        {
            try
            {
                var contentPresenter = new ContentPresenter
                {
                    Content = content,
                    ContentTemplate = (DataTemplate)System.Windows.Application.Current.FindResource(dataTemplateKey),
                };
                // Infinite bounds let the template report its natural, unconstrained size.
                contentPresenter.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                Size size = contentPresenter.DesiredSize;
                // Do not remove these two lines
                contentPresenter.ContentTemplate = null;
                contentPresenter.Content = null;
                contentPresenter.UpdateLayout();
                return size;
            }
            catch (System.Exception)
            {
                // Any failure, such as an unknown resource key or no current Application, yields a
                // 0x0 size instead of an exception.
                return new Size();
            }
        }

        public static DataTemplate GetDataTemplate(string dataTemplateKey)
        {
            try
            {
                return (DataTemplate)System.Windows.Application.Current.FindResource(dataTemplateKey);
            }
            catch (System.Exception)
            {
                // A missing key returns a new empty DataTemplate instead of throwing, so callers
                // always get a non-null template.
                return new DataTemplate();
            }
        }

        public static double GetDesiredHeight(object content, DataTemplate dataTemplate)
        {
            try
            {
                var contentPresenter = new ContentPresenter
                {
                    Content = content,
                    ContentTemplate = dataTemplate,
                };
                contentPresenter.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                double desiredHeight = contentPresenter.DesiredSize.Height;
                // Do not remove these two lines
                contentPresenter.ContentTemplate = null;
                contentPresenter.Content = null;
                contentPresenter.UpdateLayout();
                return desiredHeight;
            }
            catch (System.Exception)
            {
                return 0.0;
            }
        }

        public static double GetDesiredHeight(object content, DataTemplate dataTemplate, double pageWidth)
        {
            try
            {
                var contentPresenter = new ContentPresenter
                {
                    Content = content,
                    ContentTemplate = dataTemplate,
                };
                // A NaN width means no width limit. A finite width such as 400 makes wrapping
                // content grow taller, so the returned height depends on it.
                contentPresenter.Measure(new Size((Double.IsNaN(pageWidth)) ? Double.PositiveInfinity : pageWidth, Double.PositiveInfinity));
                double desiredHeight = contentPresenter.DesiredSize.Height;
                // Do not remove these two lines
                contentPresenter.ContentTemplate = null;
                contentPresenter.Content = null;
                contentPresenter.UpdateLayout();
                return desiredHeight;
            }
            catch (System.Exception)
            {
                return 0.0;
            }
        }

        public static IList<DependencyProperty> GetAttachedProperties(DependencyObject obj)
        {
            List<DependencyProperty> list = new List<DependencyProperty>();

            // PropertyFilterOptions.All includes properties whether or not a value is set, so the
            // result is not limited to assigned attached properties.
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(obj, new Attribute[] { new PropertyFilterAttribute(PropertyFilterOptions.All) }))
            {
                var dpd = DependencyPropertyDescriptor.FromProperty(pd);
                // Plain CLR properties give a null descriptor and are skipped.
                if (dpd != null && dpd.IsAttached)
                {
                    list.Add(dpd.DependencyProperty);
                }
            }
            return list;
        }
    }
}
