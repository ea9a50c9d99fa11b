/*
 * Button whose background brush is built from a chosen color rather than the default style.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    public class IoWPFButtonColored : IoWPFButton
    {
        Color backgroundColor;

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category(" IO Design")]
        public Color BackgroundColor
		{
            get { return this.backgroundColor; }
			// Each assignment rebuilds brushBkg through CreateBkg and requests a redraw, so a new
			// color shows at once.
			set { 
                this.backgroundColor = value;
                this.CreateBkg();
                this.InvalidateVisual();
            }
		}


        public IoWPFButtonColored()
            : base()
        {
            // Starts from the preference base color.
            this.BackgroundColor = IoWPFPreferences.ColorBase.Color;
        }

        public override void CreateBkg()
        {
            VelnoNixStyles.CreateColoredBkg(out brushBkg,BackgroundColor);
        }
    }
}
