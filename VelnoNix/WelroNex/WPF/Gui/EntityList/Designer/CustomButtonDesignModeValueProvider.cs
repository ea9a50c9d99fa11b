using System;
using System.Windows;
using System.Windows.Media;

using Microsoft.Windows.Design.Model;

namespace WelroNex.WPF.Gui.EntityList.Designer
{
  
   /// <summary>
   /// Changes how text and background values appear in the designer only. The values stored in the
   /// model are not changed.
   /// </summary>
   class CustomButtonDesignModeValueProvider : DesignModeValueProvider
    {
        public CustomButtonDesignModeValueProvider()
        {
            // Properties that we are interested in
            this.Properties.Add(System.Windows.Controls.TextBlock.TextProperty);
            this.Properties.Add(System.Windows.Controls.Control.BackgroundProperty);
        }

        public override object TranslatePropertyValue(PropertyIdentifier identifier, object value)
        {
            if (identifier.DependencyProperty == System.Windows.Controls.TextBlock.TextProperty)
            {
                // Make the button's TEXT property to appear in uppercase.
                return ((string)value).ToUpper();
            }

            if (identifier.DependencyProperty == System.Windows.Controls.Control.BackgroundProperty)
            {
                // Make the button's BACKGROUND property to always appear as a solid color brush.
                return new SolidColorBrush(SystemColors.ControlColor);
            }

            // Otherwise provide the current value as the DesignModeValue (no change)
            return base.TranslatePropertyValue(identifier, value);
        }
    }
}
