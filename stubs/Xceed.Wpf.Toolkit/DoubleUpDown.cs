// Stand-in for the WPF toolkit's DoubleUpDown: a numeric input whose Value and Text follow each other.
using System;
using System.Globalization;
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class DoubleUpDown : InputBase
    {
        private bool syncing_;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(DoubleUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DoubleUpDown)d).SyncText(), (d, v) => ((DoubleUpDown)d).Clamp((double?)v)));

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get; set; } = double.MinValue;
        public double Maximum { get; set; } = double.MaxValue;
        public double? Increment { get; set; } = 1.0;
        public string FormatString { get; set; } = string.Empty;

        /// <summary>
        /// Sets the invariant culture, while the toolkit's own control starts with the current
        /// culture, so text here parses and shows a dot as decimal point unless CultureInfo is
        /// reassigned.
        /// </summary>
        public DoubleUpDown() { CultureInfo = CultureInfo.InvariantCulture; }

        private object Clamp(double? v) => v.HasValue ? (object)Math.Max(Minimum, Math.Min(Maximum, v.Value)) : null;

        private void SyncText()
        {
            if (syncing_) return;
            syncing_ = true;
            Text = Value.HasValue ? Value.Value.ToString(FormatString, CultureInfo) : string.Empty;
            syncing_ = false;
        }

        protected override void OnTextChanged(string oldValue, string newValue)
        {
            if (syncing_) return;
            syncing_ = true;
            Value = double.TryParse(newValue, NumberStyles.Float, CultureInfo, out double v) ? v : (double?)null;
            syncing_ = false;
        }
    }
}
