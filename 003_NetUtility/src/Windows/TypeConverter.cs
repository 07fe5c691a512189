/*
 * Converts between strings and WPF brushes, thicknesses, grid lengths, font weights and font
 * families, and back to strings. On unparseable text the parsers fall back instead of throwing:
 * Purple for brushes, zero thickness, dropped grid tokens, Normal weight and Arial. Grid lengths
 * written with a space or comma delimiter can be read back by ToGridLengthList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NetUtility.Windows
{
    public static class TypeConverter
    {
        public static SolidColorBrush ToSolidColorBrush(string hexString)
        {
            try
            {
                // BrushConverter accepts color names and hex forms such as "#FF0000" or
                // "#80FF0000".
                return (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom(hexString);
            }
            catch (System.Exception)
            {
                // Null, empty or unrecognized text, and any other conversion failure, return the
                // shared Brushes.Purple instance.
                return Brushes.Purple;
            }
        }

        public static string ToHexString(SolidColorBrush brush)
        {
            // Color.ToString yields the #AARRGGBB form, so opaque red gives "#FFFF0000", which
            // ToSolidColorBrush can parse back.
            return brush.Color.ToString();
        }

        /// <summary>
        /// The delimiter may be commas or spaces, may be any combination of commas and spaces.
        /// </summary>
        public static Thickness ToThickness(string value)
        {
            // Stays all zeros unless there are exactly one or exactly four parseable tokens. For
            // example, "1, 2 3,4" gives left 1, top 2, right 3 and bottom 4, while "1 2" or "1 x 3
            // 4" gives zero. The value must not be null, because it is split directly.
            Thickness margin = default(Thickness);
            var marginValues = value.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (marginValues.Count() == 1)
            {
                double unifiedThickness;
                if (double.TryParse(marginValues[0], out unifiedThickness))
                {
                    margin = new Thickness(unifiedThickness);
                }
            }
            else
            {
                double left, top, right, bottom;
                if (marginValues.Count() == 4
                    && double.TryParse(marginValues[0], out left)
                    && double.TryParse(marginValues[1], out top)
                    && double.TryParse(marginValues[2], out right)
                    && double.TryParse(marginValues[3], out bottom)
                    )
                {
                    margin = new Thickness(left, top, right, bottom);
                }
            }
            return margin;
        }

        public static IList<GridLength> ToGridLengthList(string value)
        {
            IList<GridLength> gridLengths = new List<GridLength>();
            // Spaces and commas both separate tokens, and repeated separators leave no empty
            // entries, so "Auto, 2* 100" yields three tokens.
            var rowHeights = value.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var rowHeight in rowHeights)
            {
                var rowHeightValue = rowHeight.Trim();
                // Matching is case-sensitive. "auto" fails every branch and is dropped, like any
                // other unparseable token, so the list can be shorter than the input.
                if (rowHeightValue.Equals("*"))
                {
                    gridLengths.Add(new GridLength(1.0, GridUnitType.Star));
                }
                else if (rowHeightValue.Equals("Auto"))
                {
                    gridLengths.Add(GridLength.Auto);
                }
                else
                {
                    double lengthValue;
                    if (double.TryParse(rowHeightValue, out lengthValue))
                    {
                        gridLengths.Add(new GridLength(lengthValue));
                    }
                    else if (rowHeightValue.Contains('*'))
                    {
                        // Stars are trimmed from both ends, so "2*" becomes 2 star units, and "*2"
                        // is accepted with the same value.
                        if (double.TryParse(rowHeightValue.Trim(new char[] { '*' }), out lengthValue))
                        {
                            gridLengths.Add(new GridLength(lengthValue, GridUnitType.Star));
                        }
                    }
                }
            }
            return gridLengths;
        }

        public static string ToGridLengthString(RowDefinitionCollection rowDefinitionCollection, string delimeter)
        {
            // Appends each height's string form, such as Auto, *, 2* or 100, with the delimiter
            // between them. An empty collection gives an empty string.
            StringBuilder rowHeights = new StringBuilder();
            foreach (RowDefinition rowDefinition in rowDefinitionCollection)
            {
                rowHeights.Append(rowDefinition.Height);
                if (rowDefinition != rowDefinitionCollection.Last())
                {
                    rowHeights.Append(delimeter);
                }
            }
            return rowHeights.ToString();
        }

        public static string ToGridLengthString(IList<RowDefinition> rowDefinitionCollection, string delimeter)
        {
            StringBuilder rowHeights = new StringBuilder();
            foreach (RowDefinition rowDefinition in rowDefinitionCollection)
            {
                rowHeights.Append(rowDefinition.Height);
                // Rows are compared by reference, so if the same RowDefinition object appears more
                // than once in the list, every occurrence omits the delimiter after it.
                if (rowDefinition != rowDefinitionCollection.Last())
                {
                    rowHeights.Append(delimeter);
                }
            }
            return rowHeights.ToString();
        }

        public static string ToString(ColumnDefinitionCollection columnDefinitionCollection, string delimeter)
        {
            StringBuilder columnWidths = new StringBuilder();
            foreach (ColumnDefinition columnDefinition in columnDefinitionCollection)
            {
                columnWidths.Append(columnDefinition.Width);
                // Column widths are joined the same way as the row heights above.
                if (columnDefinition != columnDefinitionCollection.Last())
                {
                    columnWidths.Append(delimeter);
                }
            }
            return columnWidths.ToString();
        }

        public static string ToString(IList<ColumnDefinition> columnDefinitionCollection, string delimeter)
        {
            StringBuilder columnWidths = new StringBuilder();
            foreach (ColumnDefinition columnDefinition in columnDefinitionCollection)
            {
                columnWidths.Append(columnDefinition.Width);
                if (columnDefinition != columnDefinitionCollection.Last())
                {
                    columnWidths.Append(delimeter);
                }
            }
            return columnWidths.ToString();
        }

        public static string ToString(IList<GridLength> gridLengths)
        {
            // Always joins with single spaces, so the output round-trips through ToGridLengthList:
            // [Auto, 2*, 100] gives "Auto 2* 100".
            return string.Join(" ", gridLengths);
        }

        public static FontWeight ToFontWeight(string value)
        {
            try
            {
                return (FontWeight)new System.Windows.FontWeightConverter().ConvertFromString(value);
            }
            catch (System.Exception)
            {
                // A null or unknown weight name, or any other conversion failure, falls back to
                // FontWeights.Normal.
                return FontWeights.Normal;
            }
        }

        public static System.Windows.Media.FontFamily ToFontFamily(string fontName)
        {
            try
            {
                return new System.Windows.Media.FontFamily(fontName);
            }
            catch (System.Exception)
            {
                // Only a failure to construct the family, such as from a null name, falls back to
                // Arial. The name is not checked here against installed fonts.
                return new System.Windows.Media.FontFamily("Arial");
            }
        }

        public static string ToString(System.Windows.Media.FontFamily fontFamily)
        {
            return fontFamily.ToString();
        }
    }
}
