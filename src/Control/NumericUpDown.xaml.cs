using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IXVEVO.SCCM.DeviceGroup.Control
{
    /// <summary>
    /// A number box with up and down buttons. Value binds two-way by default; IsEmpty is true while
    /// the box is empty, since an empty box has no number to give Value.
    /// </summary>
    public partial class NumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty IsEmptyProperty = DependencyProperty.Register("IsEmpty", typeof(bool), typeof(NumericUpDown),
            new PropertyMetadata(false));

        public NumericUpDown()
        {
            InitializeComponent();
            ui_Text.Text = Value.ToString();
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            set { SetValue(IsEmptyProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The text is rewritten only when it shows another number, so typing is not disturbed.
            NumericUpDown control = (NumericUpDown)d;
            int shown;
            if (!int.TryParse(control.ui_Text.Text, out shown) || shown != (int)e.NewValue)
            {
                control.ui_Text.Text = e.NewValue.ToString();
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsEmpty = ui_Text.Text.Length == 0;
            int value;
            if (int.TryParse(ui_Text.Text, out value))
            {
                Value = value;
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.All(char.IsDigit);
        }

        private void OnUpClicked(object sender, RoutedEventArgs e)
        {
            Value++;
        }

        private void OnDownClicked(object sender, RoutedEventArgs e)
        {
            Value--;
        }
    }
}
