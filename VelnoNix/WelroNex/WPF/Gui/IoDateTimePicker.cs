/*
 * Hosts a Windows Forms DateTimePicker inside this WPF control through a WindowsFormsHost, and
 * re-raises each change of its value as SelectionChanged.
 */
using System;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// Logica di interazione per IoDateTimePicker.xaml
    /// </summary>
    public partial class IoDateTimePicker
    {
        public event EventHandler SelectionChanged;

        public System.Windows.Forms.DateTimePicker dateTimePicker;

        public IoDateTimePicker()
        {
            InitializeComponent();
            
            var dateTimePickerHost = new System.Windows.Forms.Integration.WindowsFormsHost();
            dateTimePicker = new System.Windows.Forms.DateTimePicker();
            dateTimePicker.ValueChanged += dateTimePicker_ValueChanged;
            dateTimePickerHost.Child = dateTimePicker;
            
            // grid comes from the XAML, so this line must follow InitializeComponent.
            grid.Children.Add(dateTimePickerHost);
        }

        private void StackPanel_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // The sender is the picker's DateTime value rather than this control, and the args are
            // null, so handlers must cast sender to DateTime.
            if (SelectionChanged != null) { SelectionChanged(dateTimePicker.Value, null); }
        }
    }
}
