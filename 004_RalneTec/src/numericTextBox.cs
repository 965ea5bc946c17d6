using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalneTec.numericTextBox
{
    public enum MaskType
    {
        Integer,
        Decimal
    }

    /// <summary>
    /// Keeps a TextBox to an integer or decimal number (in the current culture) within
    /// MinimumValue..MaximumValue. Typing or pasting that makes no number, or a number already
    /// past a bound, is refused; leaving the box pulls a number below the minimum up to it.
    /// An empty box stays empty. The mask defaults to Decimal, so bounds alone make a decimal box.
    /// </summary>
    public static class TextBoxMaskBehavior
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.RegisterAttached("Mask",
            typeof(MaskType), typeof(TextBoxMaskBehavior), new FrameworkPropertyMetadata(MaskType.Decimal, Attach));

        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.RegisterAttached("MinimumValue",
            typeof(double), typeof(TextBoxMaskBehavior), new FrameworkPropertyMetadata(double.MinValue, Attach));

        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.RegisterAttached("MaximumValue",
            typeof(double), typeof(TextBoxMaskBehavior), new FrameworkPropertyMetadata(double.MaxValue, Attach));

        public static MaskType GetMask(DependencyObject obj) => (MaskType)obj.GetValue(MaskProperty);
        public static void SetMask(DependencyObject obj, MaskType value) => obj.SetValue(MaskProperty, value);
        public static double GetMinimumValue(DependencyObject obj) => (double)obj.GetValue(MinimumValueProperty);
        public static void SetMinimumValue(DependencyObject obj, double value) => obj.SetValue(MinimumValueProperty, value);
        public static double GetMaximumValue(DependencyObject obj) => (double)obj.GetValue(MaximumValueProperty);
        public static void SetMaximumValue(DependencyObject obj, double value) => obj.SetValue(MaximumValueProperty, value);

        // Any of the three properties hooks the box up once (removing first keeps one handler).
        static void Attach(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBox box)) return;
            box.PreviewTextInput -= Box_PreviewTextInput;
            box.PreviewTextInput += Box_PreviewTextInput;
            box.PreviewKeyDown -= Box_PreviewKeyDown;
            box.PreviewKeyDown += Box_PreviewKeyDown;
            box.LostFocus -= Box_LostFocus;
            box.LostFocus += Box_LostFocus;
            DataObject.RemovePastingHandler(box, Box_Pasting);
            DataObject.AddPastingHandler(box, Box_Pasting);
        }

        static void Box_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var box = (TextBox)sender;
            e.Handled = !IsAllowed(box, Proposed(box, e.Text));
        }

        // A TextBox handles the space key without raising TextInput.
        static void Box_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space) e.Handled = true;
        }

        static void Box_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var box = (TextBox)sender;
            var text = e.DataObject.GetData(typeof(string)) as string;
            if (text == null || !IsAllowed(box, Proposed(box, text.Trim()))) e.CancelCommand();
        }

        static void Box_LostFocus(object sender, RoutedEventArgs e)
        {
            var box = (TextBox)sender;
            if (!double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value)) return;
            double min = GetMinimumValue(box), max = GetMaximumValue(box);
            if (value < min) box.Text = min.ToString(CultureInfo.CurrentCulture);
            else if (value > max) box.Text = max.ToString(CultureInfo.CurrentCulture);
        }

        static string Proposed(TextBox box, string input) =>
            box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, input);

        /// <summary>
        /// True for a number, or the start of one, of the box's mask. A number past a bound on its
        /// own side of zero is refused, since more digits only take it further.
        /// </summary>
        static bool IsAllowed(TextBox box, string text)
        {
            double min = GetMinimumValue(box), max = GetMaximumValue(box);
            string minus = min < 0 ? "-?" : "";
            string fraction = GetMask(box) == MaskType.Decimal
                ? "(" + Regex.Escape(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) + @"\d*)?" : "";
            if (!Regex.IsMatch(text, "^" + minus + @"\d*" + fraction + "$")) return false;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value)) return true;
            return !(value > max && value > 0) && !(value < min && value < 0);
        }
    }
}
