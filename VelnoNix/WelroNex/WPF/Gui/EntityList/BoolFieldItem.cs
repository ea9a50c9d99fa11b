/*
 * Shows a nullable bool field as a centred check box. Toggling the box writes IsChecked into the
 * inherited Value, and values set through OnSetValue are copied back into the box. OnCheckChange
 * compares the two as nullable bools.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WelroNex.WPF.Resources;

namespace WelroNex.WPF.Gui.EntityList
{
    public class BoolFieldItem : FieldItemCore
    {
        #region Definitions
        public readonly System.Windows.Controls.CheckBox CheckBox;
        #endregion

        public override void Dispose()
        {
            base.Dispose();

            CheckBox.Checked -= new RoutedEventHandler(CheckBox_CheckedChanged);
            CheckBox.Unchecked -= new RoutedEventHandler(CheckBox_CheckedChanged);

        }

        public BoolFieldItem()
            : base()
        {
            CheckBox = new CheckBox() { Foreground = IoWPFPreferences.ColorControlFgr, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            CheckBox.Checked += new RoutedEventHandler(CheckBox_CheckedChanged);
            CheckBox.Unchecked += new RoutedEventHandler(CheckBox_CheckedChanged);

            System.Windows.Media.RenderOptions.SetBitmapScalingMode(CheckBox, BitmapScalingMode.HighQuality);
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);

            Content = CheckBox;
        }

        /// <summary>
        /// This handler serves both Checked and Unchecked. Detaching it first stops any check-state
        /// events raised while Value is assigned from re-entering it; it is reattached afterwards.
        /// </summary>
        void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            CheckBox.Checked -= new RoutedEventHandler(CheckBox_CheckedChanged);
            CheckBox.Unchecked -= new RoutedEventHandler(CheckBox_CheckedChanged);
            Value = CheckBox.IsChecked;
            CheckBox.Checked += new RoutedEventHandler(CheckBox_CheckedChanged);
            CheckBox.Unchecked += new RoutedEventHandler(CheckBox_CheckedChanged);
        }



        public override void OnSetValue(object value)
        {
            base.OnSetValue(value);
            // A non-bool value, including null, becomes null through the as cast, which puts the
            // box in its indeterminate state.
            CheckBox.IsChecked = value as bool?;
        }

        public override bool OnCheckChange(object initialValue, object currentValue)
        {
            bool? vInitialValue = initialValue as bool?;
            bool? vCurrentValue = currentValue as bool?;

            // Non-bool inputs count as null, so null against false is reported as a change:
            // initial null and current false returns true.
            return vInitialValue != vCurrentValue || (vInitialValue.HasValue != vCurrentValue.HasValue);
        }


    }
}
