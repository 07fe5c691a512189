/*
 * Draws a small tolerance gauge for a measured value in a Canvas. For a BilateralTolerance,
 * nominal plus its limits is mapped across the canvas width, and a filled rectangle runs from the
 * middle of that band to the value. For a FormTolerance, the rectangle grows from the left edge in
 * step with the share of the tolerance zone used. Both kinds then get a black diamond marker at
 * the value and evenly spaced ticks. The fill is red when out of tolerance, yellow at half or
 * more, transparent when only one bilateral limit exists, and green otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WPFApplication.ViewModel;

namespace WPFApplication.AttachedProperty
{
    /// <summary>
    /// Draws a tolerance bar into a Canvas whenever the Measurement value changes. The canvas is
    /// cleared first, so each change replaces the bar drawn before.
    /// </summary>
    public class ToleranceBar
    {
        /// <summary>
        /// The default is null, and the callback below draws only for non-null values.
        /// </summary>
        public static readonly DependencyProperty MeasurementProperty = DependencyProperty.RegisterAttached("Measurement", typeof(InstructionPropertyDouble), typeof(ToleranceBar), new PropertyMetadata(null, new PropertyChangedCallback(SetMeasurement)));

        public static void SetMeasurement(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is Canvas && args.NewValue != null)
            {
                Canvas canvas = (Canvas)obj;
                canvas.Children.Clear();
                // A NaN Width or Height means no size was set; the defaults are then 80 by 12. The
                // sizes are written back to the canvas, so later drawing uses fixed values.
                canvas.Width = !double.IsNaN(canvas.Width) ? canvas.Width : 80;
                canvas.Height = !double.IsNaN(canvas.Height) ? canvas.Height : 12;

                // With 11 ticks the gap is a tenth of the width, so an 80-wide canvas has a gap of
                // 8. AddTicks draws the nine inner lines, from x=8 to x=72.
                uint ticks = 11;
                double gap = canvas.Width / 10;

                // This is an exact type comparison, so a subclass of BilateralTolerance is not
                // drawn here, while the FormTolerance branch uses is and also accepts subclasses.
                if (args.NewValue.GetType() == typeof(BilateralTolerance))
                {
                    BilateralTolerance tolerance = (BilateralTolerance)args.NewValue;
                    // At least one limit must exist. When both are NaN the canvas is left empty,
                    // because it was already cleared above.
                    if (!double.IsNaN(tolerance.Upper) || !double.IsNaN(tolerance.Lower))
                    {
                        SetBilateralToleranceBar(canvas, tolerance);

                        AddTicks(canvas, ticks, gap);
                    }

                }
                else if (args.NewValue is FormTolerance)
                {
                    FormTolerance tolerance = (FormTolerance)args.NewValue;
                    if (!double.IsNaN(tolerance.ToleranceZone)) 
                    {
                        SetFormToleranceBar(canvas, tolerance);

                        AddTicks(canvas, ticks, gap);
                    }
                }
            }
        }

        private static void SetBilateralToleranceBar(Canvas canvas, BilateralTolerance tolerance)
        {
            bool hasLower = !double.IsNaN(tolerance.Lower);
            bool hasUpper = !double.IsNaN(tolerance.Upper);
            // A missing limit shrinks that side to the nominal. For example, nominal 10, Lower
            // -0.2 and Upper 0.4 give min 9.8, max 10.4 and midpoint 10.1.
            double min = hasLower ? tolerance.Nominal + tolerance.Lower : tolerance.Nominal;
            double max = hasUpper ? tolerance.Nominal + tolerance.Upper : tolerance.Nominal;
            double midPoint = (min + max) / 2;
            double midPointPosition = GetMidPointPosition(canvas, midPoint, min, max);
            double nominalPosition = GetNominalPosition(canvas, tolerance.Nominal, min, max);
            double actualPosition = GetActualPosition(canvas, tolerance.Value, min, max);

            double percent = 0;
            // percent is the distance from the midpoint as a share of that side's half of the
            // canvas, from 0 at the midpoint to 1 at the edge. With the numbers above on an
            // 80-wide canvas, the midpoint sits at 40; a value of 10.25 sits at 60, which gives
            // (60-40)/(80-40) = 0.5, so the fill is yellow.
            if (actualPosition > midPointPosition)
            {
                percent = (actualPosition - midPointPosition) / (canvas.Width - midPointPosition);
            }
            else
            {
                percent = (midPointPosition - actualPosition) / midPointPosition;
            }

            //Color
            SolidColorBrush brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#dd00ff00");
            // True when exactly one limit exists. In that case the bar is drawn with a default
            // SolidColorBrush, whose colour is transparent, unless the value is out of tolerance.
            bool oneLimitOnly = hasUpper ^ hasLower;
            if (tolerance.IsOutOfTolerance)
            {
                brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#ddff0000");
            }
            else if (oneLimitOnly)
            {
                brush = new SolidColorBrush();
            }
            else if (percent >= 0.5)
            {
                brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#ddffff00");
            }

            //Create main rectangle
            Rectangle rect = new Rectangle()
            {
                Width = Math.Abs(actualPosition - midPointPosition),
                Height = canvas.Height,
                Fill = brush
            };
            // The rectangle always starts at the lower of the two positions, so its width stays
            // positive on either side of the midpoint.
            Canvas.SetLeft(rect, actualPosition > midPointPosition ? midPointPosition : actualPosition);
            Canvas.SetTop(rect, 0);
            canvas.Children.Add(rect);

            //Actual Indicator
            Polygon actualIndicator = CreateActualIndicator(canvas);
            // Out of tolerance, one side point of the diamond is removed, leaving a triangle that
            // points outward. The marker is then moved 3 pixels further out. A value above the
            // band points right, and one below points left.
            if (tolerance.IsOutOfTolerance && actualIndicator.Points.Count == 4)
            {
                if (actualPosition > midPointPosition)
                {
                    actualIndicator.Points.RemoveAt(1);
                    actualPosition += 3;
                }
                else
                {
                    actualIndicator.Points.RemoveAt(3);
                    actualPosition -= 3;
                }
            }
            else if (oneLimitOnly)
            {
                // With a single limit, a value on the side that has no limit is clamped to the
                // canvas edge, then nudged 5 pixels past it.
                if (!hasUpper && tolerance.Value > tolerance.Nominal)
                {
                    actualPosition += 5;
                }
                else if (!hasLower && tolerance.Value < tolerance.Nominal) 
                {
                    actualPosition -= 5;
                }
            }
            Canvas.SetLeft(actualIndicator, actualPosition);
            Canvas.SetTop(actualIndicator, 0);
            canvas.Children.Add(actualIndicator);
        }

        private static void SetFormToleranceBar(Canvas canvas, FormTolerance tolerance)
        {
            // Out of tolerance, the share is forced to 1 so the rectangle fills the whole width.
            // Otherwise 0.3 on an 80-wide canvas gives a bar 24 wide, with the marker at x=24.
            double percentage = tolerance.PercentOfToleranceZone;

            //Color
            SolidColorBrush brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#dd00ff00");
            if (tolerance.IsOutOfTolerance)
            {
                percentage = 1;
                brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#ddff0000");
            }
            else if (percentage >= 0.5)
            {
                brush = (SolidColorBrush)new BrushConverter().ConvertFrom("#ddffff00");
            }

            //Create main rectangle
            Rectangle rect = new Rectangle()
            {
                Width = percentage * canvas.Width,
                Height = canvas.Height,
                Fill = brush
            };
            Canvas.SetLeft(rect, 0);
            Canvas.SetTop(rect, 0);
            canvas.Children.Add(rect);

            //Actual Indicator
            double position = rect.Width;
            Polygon actualIndicator = CreateActualIndicator(canvas);
            if (tolerance.IsOutOfTolerance && actualIndicator.Points.Count == 4)
            {
                actualIndicator.Points.RemoveAt(1);
                position += 3;
            }
            Canvas.SetLeft(actualIndicator, position);
            Canvas.SetTop(actualIndicator, 0);
            canvas.Children.Add(actualIndicator);
        }

        /// <summary>
        /// The diamond is 8 pixels wide, as tall as the canvas and centred on x=0, so
        /// Canvas.SetLeft puts its tip column right at the given position. Point 1 is the left
        /// vertex and point 3 the right one.
        /// </summary>
        private static Polygon CreateActualIndicator(Canvas canvas)
        {
            double width = 4;
            double height = canvas.Height / 2;
            Polygon indicator = new Polygon()
            {
                Fill = Brushes.Black,
                Points = new PointCollection() 
                { 
                    new Point(0, canvas.Height),
                    new Point(-width, height),
                    new Point(0, 0),
                    new Point( width, height)
                }
            };
            return indicator;
        }

        /// <summary>
        /// Clamped to the canvas: values at or below min give 0, values at or above max give the
        /// full width, and values in between are placed linearly.
        /// </summary>
        public static double GetActualPosition(Canvas canvas, double actual, double min, double max)
        {
            double position = 0;
            if (actual <= min)
            {
                position = 0;
            }
            else if (actual >= max)
            {
                position = canvas.Width;
            }
            else
            {
                position = ((actual - min) / (max - min)) * canvas.Width;
            }

            return position;
        }

        public static double GetNominalPosition(Canvas canvas, double nominal, double min, double max)
        {

            double position = 0;
            if (nominal <= min)
            {
                position = 0;
            }
            else if (nominal >= max)
            {
                position = canvas.Width;
            }
            else
            {
                position = ((nominal - min) / (max - min)) * canvas.Width;
            }

            return position;
        }

        /// <summary>
        /// When min equals max, for example when both limits are zero, the division is 0/0 and
        /// gives NaN. The midpoint then falls back to the centre of the canvas.
        /// </summary>
        private static double GetMidPointPosition(Canvas canvas, double midPoint, double min, double max)
        {
            double midPointPosition = ((midPoint - min) / (max - min)) * canvas.Width;
            midPointPosition = double.IsNaN(midPointPosition) ? canvas.Width / 2 : midPointPosition;

            return midPointPosition;
        }

        /// <summary>
        /// Draws ticks-2 lines at i*gap, for i from 1 to ticks-2. Each line rises from the bottom
        /// edge to 60% of the height.
        /// </summary>
        private static void AddTicks(Canvas canvas, uint ticks, double gap)
        {
            for (uint i = 1; i < ticks - 1; i++)
            {
                Line line = new Line()
                {
                    Stroke = Brushes.Black,
                    X1 = i * gap,
                    Y1 = canvas.Height,
                    X2 = i * gap,
                    Y2 = canvas.Height * 0.6
                };
                canvas.Children.Add(line);
            }
        }
    }
}
