/*
 * Draws a vertical colour legend in WPF from a sorted map of values to colours. The legend is
 * either a smooth gradient or stacked solid bands, with numeric or percentage labels beside it.
 * Callers fill the colours, optional range, extra marks and aliases, then call Update. Update
 * clears and rebuilds all three canvases and routes to UpdateGradient or UpdateDiscret; both of
 * those finish in UpdateMarks. Label texts come from CreateMarkTextblock. Their horizontal offsets
 * are set only in OnRender, once column widths are known. SaveAsImage rasterises whatever is
 * currently shown into PNG bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Alviria.WPF
{
    public class ColorScaleControl : Grid
    {
        /// <summary>
        /// Canvas holding the main value labels, placed in grid column 2 to the right of the scale.
        /// </summary>
        protected Canvas marksPanel_;
        /// <summary>
        /// Canvas holding the preassigned extra labels, placed in grid column 0 to the left of the
        /// scale.
        /// </summary>
        protected Canvas extraMarksPanel_;
        protected Canvas scalePanel_;
        protected Grid marksGrid_;
        /// <summary>
        /// Item1 is the value a key of 0 maps to and Item2 the value a key of 1 maps to; absolute
        /// labels are interpolated between them.
        /// </summary>
        protected Tuple<double, double> range_;
        protected List<double> extraMarks_;
        /// <summary>
        /// Keeps keys in ascending order, which Update relies on when it copies them out as the
        /// drawing order.
        /// </summary>
        protected SortedDictionary<double, Color> colors_;
        /// <summary>
        /// Keys are compared exactly against the range value passed to CreateMarkTextblock: the
        /// position for uniform marks, the key for discrete marks and the stored value for extra
        /// marks.
        /// </summary>
        protected Dictionary<double, string> markAliases_;
        private TextBlock titleBlock_;

        public string Title { get; set; }
        public int MarksCount { get; set; }
        public int MarksPrecision { get; set; }
        public double ScaleWidth { get; set; }
        /// <summary>
        /// The getter reads the scale canvas, while the setter also resizes the control and both
        /// label canvases, so those heights stay equal.
        /// </summary>
        public double ScaleHeight
        {
            get
            {
                return scalePanel_.Height;
            }
            set
            {
                Height = value;
                marksPanel_.Height = value;
                scalePanel_.Height = value;
                extraMarksPanel_.Height = value;
            }
        }
        public ColorScaleType ScaleType { get; set; }
        public ColorScaleMarksDisplayStyle MarksStyle { get; set; }
        public ColorScaleMarksType MarksType { get; set; }
        public ColorScaleDirection ScaleDirection { get; set; }

        //---------------------------------------------------------------------
        public ColorScaleControl()
        {
            marksPanel_ = null;
            extraMarksPanel_ = null;
            scalePanel_ = null;
            marksGrid_ = null;
            range_ = null;
            extraMarks_ = null;
            colors_ = null;
            markAliases_ = null;

            Title = string.Empty;
            MarksPrecision = 1;
            MarksCount = 5;
            ScaleWidth = 30;
            ScaleType = ColorScaleType.CST_GRADIENT;
            MarksStyle = ColorScaleMarksDisplayStyle.CSMDS_ABSOLUTE;
            MarksType = ColorScaleMarksType.CSMT_UNIFORM;
            ScaleDirection = ColorScaleDirection.CSD_MAX_TO_MIN;

            markAliases_ = new Dictionary<double, string>();

            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Center;

            extraMarks_ = new List<double>();
            colors_ = new SortedDictionary<double, Color>();

            // Row 0 is sized to content and reserved for the title; row 1 takes the rest and holds
            // the three canvases.
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });

            marksPanel_ = new Canvas() { Width = 30 };
            Grid.SetRow(marksPanel_, 1);
            Grid.SetColumn(marksPanel_, 2);
            Children.Add(marksPanel_);

            extraMarksPanel_ = new Canvas() { Width = 40 };
            Grid.SetRow(extraMarksPanel_, 1);
            Grid.SetColumn(extraMarksPanel_, 0);
            Children.Add(extraMarksPanel_);

            scalePanel_ = new Canvas() { Width = 40 };

            // This runs only after all three canvases exist, because the ScaleHeight setter writes
            // to each of them.
            ScaleHeight = 200;

            Grid.SetRow(scalePanel_, 1);
            Grid.SetColumn(scalePanel_, 1);
            Children.Add(scalePanel_);

            Margin = new Thickness(10, 10, 10, 10);
        }

        //---------------------------------------------------------------------
        public void SetMarksPrecision(int precision)
        {
        }

        //---------------------------------------------------------------------
        public void SetRange(double minValue, double maxValue)
        {
            range_ = new Tuple<double, double>(minValue, maxValue);
        }

        //---------------------------------------------------------------------
        public void AddColor(double value, Color color)
        {
            // Inserts the value or replaces its colour, so each value keeps only its latest
            // colour.
            if (!colors_.ContainsKey(value))
            {
                colors_.Add(value, color);
            }
            else
            {
                colors_[value] = color;
            }
        }

        //---------------------------------------------------------------------
        protected void AddExtraMark(double mark, double pos, double rangeValue)
        {
            // The canvas from CreateMarkTextblock holds exactly one TextBlock, which the cast
            // below relies on.
            var panel = CreateMarkTextblock(mark, rangeValue);

            if (!markAliases_.ContainsKey(rangeValue))
            {
                // Aliased labels are left alone; a numeric label such as "-2.5" is rewritten as
                // "2.5-" before the canvas is switched to right-to-left flow.
                if (mark < 0)
                {
                    var tb = (TextBlock)panel.Children[0];
                    var txt = tb.Text.Substring(1);

                    tb.Text = string.Format("{0}-", txt);
                }
            }


            panel.FlowDirection = FlowDirection.RightToLeft;
            // Moves the label 9 units above its fractional position on the canvas; OnRender
            // replaces this Left value later.
            Canvas.SetTop(panel, extraMarksPanel_.Height * pos - 9);
            Canvas.SetLeft(panel, extraMarksPanel_.Width);
            extraMarksPanel_.Children.Add(panel);
        }

        //---------------------------------------------------------------------
        public void AddExtraMark(double value)
        {
            // Values are compared exactly; duplicates are dropped and the list stays ascending
            // after each insert.
            if (!extraMarks_.Contains(value))
            {
                extraMarks_.Add(value);
                extraMarks_.Sort();
            }
        }

        //---------------------------------------------------------------------
        public void SetMarkAlias(double value, string alias)
        {
            if (markAliases_.ContainsKey(value))
            {
                markAliases_[value] = alias;
            }
            else
            {
                markAliases_.Add(value, alias);
            }
        }

        //---------------------------------------------------------------------
        public void Update()
        {
            // Everything is rebuilt from scratch on each call, so repeated calls do not pile up
            // labels or bands.
            marksPanel_.Children.Clear();
            extraMarksPanel_.Children.Clear();
            scalePanel_.Children.Clear();

            // Any title from an earlier Update is removed first, so turning Title empty drops it
            // from the layout.
            if (titleBlock_ != null)
            {
                Children.Remove(titleBlock_);
                titleBlock_ = null;
            }

            if (!string.IsNullOrEmpty(Title))
            {
                var tb = new TextBlock();
                titleBlock_ = tb;
                tb.Text = Title;
                tb.Margin = new Thickness(0, 0, 0, 10);
                tb.VerticalAlignment = VerticalAlignment.Stretch;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                Grid.SetRow(tb, 0);
                Grid.SetColumn(tb, 0);
                Grid.SetColumnSpan(tb, 3);
                Children.Add(tb);

                // The title line is counted as 4/3 of the font size. With FontSize 12 and
                // ScaleHeight 200, the height becomes 200 + 16 + 10 = 226.
                var size = 4.0 / 3.0 * tb.FontSize;
                var height = ScaleHeight + size;

                Height = height + tb.Margin.Bottom;
            }

            var keys = new double[colors_.Keys.Count];
            // Copied out of the sorted dictionary, so keys start ascending; reversing them below
            // lists the largest first.
            colors_.Keys.CopyTo(keys, 0);

            if (ScaleDirection == ColorScaleDirection.CSD_MIN_TO_MAX)
            {
                Array.Reverse(keys);
            }

            // Whatever the names say, max is lowered to the smallest key and min raised to the
            // largest. Passed in this order, they arrive as minValue and maxValue in the update
            // methods. With no colours they keep their starting extremes.
            double max = System.Double.MaxValue;
            double min = System.Double.MinValue;

            foreach (var col in colors_)
            {
                if (max > col.Key) max = col.Key;
                if (min < col.Key) min = col.Key;
            }

            // The fallback range is computed only while range_ is still null, so later colour
            // changes do not move a range set earlier or by SetRange.
            if (range_ == null)
            {
                range_ = new Tuple<double, double>(max, min);
            }

            // Any scale type other than gradient takes the banded path, which then picks begin,
            // end or averaged colours.
            if (ScaleType == ColorScaleType.CST_GRADIENT)
            {
                UpdateGradient(max, min, keys);
            }
            else
            {
                UpdateDiscret(max, min, keys);
            }
        }

        //---------------------------------------------------------------------
        public void SaveAsImage(double dpiX, double dpiY, string path)
        {
            // Nothing is written when the rendering returns null.
            var data = SaveAsImage(dpiX, dpiY);

            if (null != data)
            {
                File.WriteAllBytes(path, data);
            }
        }

        //---------------------------------------------------------------------
        public byte[] SaveAsImage(double dpiX, double dpiY)
        {
            var target = new DrawingVisual();

            var dc = target.RenderOpen();
            {
                var bounds = VisualTreeHelper.GetDescendantBounds(this);
                var brush = new VisualBrush(this);
                // Dividing the pixel bounds by the target DPI and scaling by 96 sizes the
                // rectangle in device-independent units. It then fills the bitmap exactly: 100
                // pixels at 192 dpi gives 50 units.
                var height = bounds.Height / dpiY * 96.0;
                var width = bounds.Width / dpiX * 96.0;

                Rect rect = new Rect(new System.Windows.Point(0, 0), new System.Windows.Size(width, height));
                dc.DrawRectangle(brush, null, rect);
            }
            dc.Close();


            PixelFormat pf = PixelFormats.Pbgra32;


            var bounds2 = VisualTreeHelper.GetDescendantBounds(this);
            // The bitmap's pixel size is the control's bounds truncated to whole numbers, rendered
            // at the requested DPI.
            var rtb = new RenderTargetBitmap((int)bounds2.Width, (int)bounds2.Height, dpiX, dpiY, pf);

            rtb.Render(target);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(rtb));

            var stream = new MemoryStream();

            encoder.Save(stream);

            stream.Close();

            // ToArray still returns the buffer after the MemoryStream is closed.
            return stream.ToArray();
        }

        //---------------------------------------------------------------------
        protected void UpdateGradient(double minValue, double maxValue, double[] keys)
        {
            scalePanel_.Width = ScaleWidth;

            var brush = new LinearGradientBrush();

            // For min-to-max the gradient runs bottom to top, putting the smallest key at the
            // bottom; otherwise the smallest key is at the top.
            brush.StartPoint = ScaleDirection == ColorScaleDirection.CSD_MIN_TO_MAX
              ? new System.Windows.Point(0.5, 1)
              : new System.Windows.Point(0.5, 0);

            brush.EndPoint = ScaleDirection == ColorScaleDirection.CSD_MIN_TO_MAX
              ? new System.Windows.Point(0.5, 0)
              : new System.Windows.Point(0.5, 1);

            for (int i = 0; i < keys.Length; ++i)
            {
                var value = keys[i];
                var color = colors_[value];

                // Each key becomes an offset from 0 to 1 across the key span; keys 0, 50 and 100
                // give stops at 0, 0.5 and 1.
                brush.GradientStops.Add(new GradientStop(color, (value - minValue) / (maxValue - minValue)));
            }

            scalePanel_.Background = brush;

            UpdateMarks(minValue, maxValue, keys);
        }

        //---------------------------------------------------------------------
        protected void UpdateDiscret(double minValue, double maxValue, double[] keys)
        {
            scalePanel_.Width = ScaleWidth;

            var scaleGrid = new Grid();

            scaleGrid.ColumnDefinitions.Add(new ColumnDefinition());

            // A band is made for each pair of neighbouring keys, so n keys give n - 1 bands
            // stacked from the top down.
            for (int i = 0; i < keys.Length - 1; ++i)
            {
                var val1 = keys[i];
                var val2 = keys[i + 1];
                var col1 = colors_[val1];
                var col2 = colors_[val2];
                double percent;

                // Keys ascend for max-to-min and descend otherwise, so subtracting in the matching
                // order always gives a positive share. Keys 0, 25 and 100 give 0.25 and 0.75, or
                // 50 and 150 units at height 200.
                if (ScaleDirection == ColorScaleDirection.CSD_MAX_TO_MIN)
                {
                    percent = (val2 - val1) / (maxValue - minValue);
                }
                else
                {
                    percent = (val1 - val2) / (maxValue - minValue);
                }

                var bkBrush = new SolidColorBrush();

                if (ScaleType == ColorScaleType.CST_DISCRET_BEGIN)
                {
                    bkBrush.Color = col1;
                }
                else if (ScaleType == ColorScaleType.CST_DISCRET_END)
                {
                    bkBrush.Color = col2;
                }
                else
                {
                    // Each channel is averaged with integer division, so 255 and 0 give 127;
                    // FromRgb makes the result fully opaque whatever the source alphas were.
                    var b = (byte)((col1.B + col2.B) / 2);
                    var g = (byte)((col1.G + col2.G) / 2);
                    var r = (byte)((col1.R + col2.R) / 2);
                    var col = Color.FromRgb(r, g, b);
                    bkBrush.Color = col;
                }

                var panel = new Canvas();
                panel.Width = ScaleWidth;
                panel.Height = ScaleHeight * percent;
                panel.Background = bkBrush;

                scaleGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(panel.Height) });

                Grid.SetRow(panel, scaleGrid.RowDefinitions.Count - 1);
                Grid.SetColumn(panel, 0);
                scaleGrid.Children.Add(panel);
            }

            scalePanel_.Children.Add(scaleGrid);

            UpdateMarks(minValue, maxValue, keys);
        }

        //---------------------------------------------------------------------
        protected void UpdateMarks(double minValue, double maxValue, double[] keys)
        {
            if (ScaleType == ColorScaleType.CST_GRADIENT)
            {
                if (MarksType == ColorScaleMarksType.CSMT_UNIFORM ||
                    MarksType == ColorScaleMarksType.CSMT_COMBINED)
                {
                    // The step is the key span divided into MarksCount - 1 intervals, so the first
                    // and last marks land on the two ends.
                    var step = (maxValue - minValue) / (MarksCount - 1);

                    for (int i = 0; i < MarksCount; ++i)
                    {
                        double mark;
                        double pos;

                        if (MarksStyle == ColorScaleMarksDisplayStyle.CSMDS_ABSOLUTE)
                        {
                            var range = (double)i;
                            // Multiplies the range span by the key-space offset i * step. With
                            // keys 0 and 1, range (10, 20) and five marks, mark 2 is 10 + 10 * 0.5
                            // = 15.
                            var delta = (range_.Item2 - range_.Item1) * (range * step);
                            var value = range_.Item1 + delta;
                            mark = value;
                        }
                        else
                        {
                            var value = (double)i;
                            // Relative marks ignore the values: five marks read 0, 25, 50, 75 and
                            // 100 percent.
                            mark = value / (double)(MarksCount - 1) * 100;
                        }

                        if (ScaleDirection == ColorScaleDirection.CSD_MAX_TO_MIN)
                        {
                            pos = (double)i / (double)(MarksCount - 1);
                        }
                        else
                        {
                            // For min-to-max the first mark goes to the bottom, at position 1, and
                            // the last to the top.
                            pos = 1.0 - (double)i / (double)(MarksCount - 1);
                        }

                        // The position doubles as the alias key, so aliases for uniform marks must
                        // be set on fractions such as 0.25.
                        AddMark(mark, pos, pos);
                    }
                }

                if (MarksType == ColorScaleMarksType.CSMT_PREASSIGNED ||
                    MarksType == ColorScaleMarksType.CSMT_COMBINED)
                {
                    for (int i = 0; i < extraMarks_.Count; ++i)
                    {
                        var value = extraMarks_[i];
                        double mark;

                        if (MarksStyle == ColorScaleMarksDisplayStyle.CSMDS_ABSOLUTE)
                        {
                            // Extra marks and discrete keys are read as fractions from 0 to 1 of
                            // range_, and the same fraction is used as the vertical position.
                            var delta = (range_.Item2 - range_.Item1) * value;
                            var r = range_.Item1 + delta;
                            mark = r;
                        }
                        else
                        {
                            mark = value * 100;
                        }

                        double pos;

                        if (ScaleDirection == ColorScaleDirection.CSD_MAX_TO_MIN)
                        {
                            pos = value;
                        }
                        else
                        {
                            pos = 1.0 - value;
                        }

                        AddExtraMark(mark, pos, value);
                    }
                }
            }
            else
            {
                // Discrete scales label every key, including both ends, in the order the keys were
                // drawn.
                for (int i = 0; i < keys.Length; ++i)
                {
                    var value = keys[i];
                    double mark;

                    if (MarksStyle == ColorScaleMarksDisplayStyle.CSMDS_ABSOLUTE)
                    {
                        var delta = (range_.Item2 - range_.Item1) * value;
                        var r = range_.Item1 + delta;
                        mark = r;
                    }
                    else
                    {
                        // Percentages are spread evenly by index, not by value; four keys read 0,
                        // 33.3, 66.7 and 100 percent.
                        mark = (double)i / (double)(keys.Length - 1) * 100;
                    }

                    double pos;

                    if (ScaleDirection == ColorScaleDirection.CSD_MAX_TO_MIN)
                    {
                        pos = value;
                    }
                    else
                    {
                        pos = 1.0 - value;
                    }

                    AddMark(mark, pos, value);
                }
            }
        }

        //---------------------------------------------------------------------
        protected static void AddGridChild(Grid target, int row, int col, UIElement child)
        {
            Grid.SetRow(child, row);
            Grid.SetColumn(child, col);

            target.Children.Add(child);
        }

        //---------------------------------------------------------------------
        protected string GetMarksFormatString()
        {
            // Zero or negative precision leaves the default number formatting. Otherwise,
            // precision 2 gives "{0:0.00}", with "%" appended in relative style.
            if (MarksPrecision <= 0)
            {
                return MarksStyle == ColorScaleMarksDisplayStyle.CSMDS_RELATIVE ? "{0}%" : "{0}";
            }

            var format = "{0:0.";

            for (int i = 0; i < MarksPrecision; ++i)
            {
                format += "0";
            }

            format += "}";

            if (MarksStyle == ColorScaleMarksDisplayStyle.CSMDS_RELATIVE)
            {
                format += "%";
            }

            return format;
        }

        //---------------------------------------------------------------------
        protected Canvas CreateMarkTextblock(double value, double rangeValue)
        {
            var panel = new Canvas();

            {
                var tb = new TextBlock();

                if (!markAliases_.ContainsKey(rangeValue))
                {
                    // The en-US culture fixes the decimal separator as a point, whatever the
                    // machine's settings.
                    tb.Text = string.Format(CultureInfo.CreateSpecificCulture("en-US"), GetMarksFormatString(), value);
                }
                else
                {
                    var alias = markAliases_[rangeValue];
                    // A string ignores the numeric format specifier, so the alias is shown as
                    // given, with "%" added in relative style.
                    tb.Text = string.Format(CultureInfo.CreateSpecificCulture("en-US"), GetMarksFormatString(), alias);
                }

                panel.Children.Add(tb);
            }

            return panel;
        }

        protected void AddMarksGridRow()
        {
            var rowDef = new RowDefinition();
            rowDef.Height = new GridLength(1, GridUnitType.Star);
        }

        protected void AddExtraMarksGridRow()
        {
            var rowDef = new RowDefinition();
            rowDef.Height = new GridLength(1, GridUnitType.Star);
        }

        //---------------------------------------------------------------------
        protected void AddMark(double mark, int index, double rangeValue)
        {
            var panel = CreateMarkTextblock(mark, rangeValue);

            // The top is the fraction of the index among MarksCount - 1 steps; index 2 of 5 on
            // height 200 gives 100 - 9 = 91.
            Canvas.SetTop(panel, marksPanel_.Height * ((double)index / (double)(MarksCount - 1)) - 9);
            marksPanel_.Children.Add(panel);
        }

        //---------------------------------------------------------------------
        protected void AddMark(double mark, double pos, double rangeValue)
        {
            var panel = CreateMarkTextblock(mark, rangeValue);

            Canvas.SetTop(panel, marksPanel_.Height * pos - 9);
            marksPanel_.Children.Add(panel);
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            // Actual column widths exist only after layout, which is why label offsets are set
            // here rather than when the labels are created.
            var colDef0 = ColumnDefinitions[0].ActualWidth;
            var colDef1 = ColumnDefinitions[1].ActualWidth;
            var colDef2 = ColumnDefinitions[2].ActualWidth;

            // Every child of both label canvases comes from CreateMarkTextblock, so the Canvas
            // casts hold.
            foreach (Canvas c in marksPanel_.Children)
            {
                var x = ScaleWidth - colDef2;
                Canvas.SetLeft(c, x);
            }

            foreach (Canvas c in extraMarksPanel_.Children)
            {
                Canvas.SetLeft(c, colDef0);
            }
        }
    }
}
