/*
 * Keeps a double Value and the text of a TextBox in step in both directions. CoerceValue holds
 * Value inside MinValue..MaxValue and allows NaN, shown as empty text, only when AllowNullInput is
 * set. Typing parses the text into Value but leaves the text alone; losing focus, Up/Down keys and
 * the template's up/down buttons rewrite the text from Value. The _isUpdatingText flag is the
 * shared state that stops each direction of this sync from triggering the other. Mask limits the
 * text length and decides whether a decimal point may be typed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace taltanor.myThemes
{
    /// <summary>
    /// 文本输入框
    /// </summary>
    public class TextEditor : TextBox
    {
    }

    /// <summary>
    /// 数字输入框：Value 为 NaN 表示空值（仅 AllowNullInput 时允许）
    /// </summary>
    public class NumberEditor : TextEditor
    {
        /// <summary>
        /// True while UpdateText or OnTextChanged is writing, so the other side skips its sync.
        /// Without it, typing "5" with MinValue 10 would set Value to 10 and at once rewrite the
        /// text to "10", so the user could never go on to type "50".
        /// </summary>
        private bool _isUpdatingText;

        #region 依赖属性
        /// <summary>
        /// Defaults to NaN, binds two-way by default, and passes every value through CoerceValue
        /// before OnValueChanged sees it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumberEditor), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
        /// <summary>
        /// 数值
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(double), typeof(NumberEditor), new PropertyMetadata(double.MinValue, OnRangeChanged));
        /// <summary>
        /// 最小值
        /// </summary>
        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(double), typeof(NumberEditor), new PropertyMetadata(double.MaxValue, OnRangeChanged));
        /// <summary>
        /// 最大值
        /// </summary>
        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register("Mask", typeof(string), typeof(NumberEditor), new PropertyMetadata(null, OnMaskChanged));
        /// <summary>
        /// 输入掩码：每个 # 为一位数字，含 . 时可输入小数
        /// </summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public static readonly DependencyProperty AllowNullInputProperty =
            DependencyProperty.Register("AllowNullInput", typeof(bool), typeof(NumberEditor), new PropertyMetadata(false, OnRangeChanged));
        /// <summary>
        /// 是否允许空值
        /// </summary>
        public bool AllowNullInput
        {
            get { return (bool)GetValue(AllowNullInputProperty); }
            set { SetValue(AllowNullInputProperty, value); }
        }

        public static readonly DependencyProperty UpDownButtonVisibilityProperty =
            DependencyProperty.Register("UpDownButtonVisibility", typeof(Visibility), typeof(NumberEditor), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// 增减按钮是否显示
        /// </summary>
        public Visibility UpDownButtonVisibility
        {
            get { return (Visibility)GetValue(UpDownButtonVisibilityProperty); }
            set { SetValue(UpDownButtonVisibilityProperty, value); }
        }
        #endregion

        static NumberEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumberEditor), new FrameworkPropertyMetadata(typeof(NumberEditor)));
        }

        public NumberEditor()
        {
            // The default NaN is coerced at once, because AllowNullInput starts false. With the
            // default range, max(double.MinValue, min(double.MaxValue, 0)) gives 0, so a new
            // editor shows "0" rather than an empty box.
            CoerceValue(ValueProperty);
            UpdateText();
        }

        #region 属性响应
        private static object CoerceValue(DependencyObject s, object value)
        {
            NumberEditor editor = s as NumberEditor;
            double v = (double)value;
            // A disallowed empty value becomes 0 pulled into range. For example, MinValue 5 and
            // MaxValue 10 give max(5, min(10, 0)) = 5. If MinValue exceeds MaxValue, MinValue
            // wins.
            if (double.IsNaN(v)) return editor.AllowNullInput ? v : Math.Max(editor.MinValue, Math.Min(editor.MaxValue, 0.0));
            return Math.Max(editor.MinValue, Math.Min(editor.MaxValue, v));
        }

        private static void OnValueChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            NumberEditor editor = s as NumberEditor;
            // Skips the rewrite when the change came from typing, so partial input such as an
            // out-of-range number stays as typed.
            if (!editor._isUpdatingText) editor.UpdateText();
        }

        private static void OnRangeChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            // Also registered for AllowNullInput, so switching that off turns a NaN Value into a
            // clamped 0. WPF re-coerces from the value last set, not from the coerced one, so
            // widening the range can bring back a value that was clipped earlier.
            s.CoerceValue(ValueProperty);
        }

        private static void OnMaskChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            NumberEditor editor = s as NumberEditor;
            // A null or empty mask gives 0, which TextBox treats as no length limit. A mask such
            // as "#.##" allows 4 characters.
            editor.MaxLength = string.IsNullOrEmpty(editor.Mask) ? 0 : editor.Mask.Length;
        }
        #endregion

        /// <summary>
        /// 按 Value 显示文本
        /// </summary>
        private void UpdateText()
        {
            _isUpdatingText = true;
            // Formats with the current culture, the same culture OnTextChanged parses with, so the
            // written text parses back to the same Value.
            Text = double.IsNaN(Value) ? "" : Value.ToString(CultureInfo.CurrentCulture);
            _isUpdatingText = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_isUpdatingText) return;
            // Typing updates Value, kept within MinValue/MaxValue, without rewriting the text;
            // LostFocus shows the accepted value.
            double v;
            _isUpdatingText = true;
            // Blank text without AllowNullInput leaves Value unchanged, as does text that fails to
            // parse, such as a lone "-". LostFocus then puts the last accepted value back into the
            // box.
            if (string.IsNullOrWhiteSpace(Text))
            {
                if (AllowNullInput) Value = double.NaN;
            }
            else if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out v))
            {
                Value = Math.Max(MinValue, Math.Min(MaxValue, v));
            }
            _isUpdatingText = false;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Only digits, a decimal point when the mask holds one, and a minus sign when negative
            // values are allowed.
            foreach (char c in e.Text)
            {
                // Each character is checked on its own, not by position or count, so text such as
                // "1-2" can be typed. It fails to parse and leaves Value as it was. A single
                // disallowed character rejects the whole input.
                if (!char.IsDigit(c) && !(c == '.' && (string.IsNullOrEmpty(Mask) || Mask.Contains("."))) && !(c == '-' && MinValue < 0))
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Replaces whatever was typed with the accepted Value. For example, "5" typed with
            // MinValue 10 is shown as "10" once focus leaves.
            UpdateText();
            base.OnLostFocus(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Up) Step(1);
            else if (e.Key == Key.Down) Step(-1);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both buttons are optional. A template without them leaves stepping to the Up and
            // Down keys.
            var button = GetTemplateChild("PART_UpButton") as ButtonBase;
            if (button != null) button.Click += (s, e) => Step(1);
            button = GetTemplateChild("PART_DownButton") as ButtonBase;
            if (button != null) button.Click += (s, e) => Step(-1);
        }

        /// <summary>
        /// 数值加减 1（空值从 0 开始）
        /// </summary>
        private void Step(double delta)
        {
            // An empty value steps from 0. For example, with MinValue 0, Step(-1) gives max(0, -1)
            // = 0. When Value is already at a bound it does not change, so OnValueChanged never
            // fires; the explicit UpdateText that follows still replaces any out-of-range text in
            // the box.
            Value = Math.Max(MinValue, Math.Min(MaxValue, (double.IsNaN(Value) ? 0 : Value) + delta));
            UpdateText();
        }
    }
}
