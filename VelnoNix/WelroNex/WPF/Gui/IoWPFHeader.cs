using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// Defines an class for a simple wpf header (used inside the gui)
    /// </summary>
    public class IoWPFHeader : IoWPFControl
    {
        /// <summary>
        /// public getter of an offset
        /// </summary>
        public double TextOffset
        {
            get { return textOffset; }
            set
            {
                textOffset = value;
                // Forces a redraw, because TextPosition is read only during rendering.
                this.InvalidateVisual();
            }
        }
        
        double textOffset = 0;

        /// <summary>
        /// overriden method, to create the offset effect
        /// </summary>
        internal override Point TextPosition()
        {
            // Shifts only X, e.g. an offset of 5 moves the centered text 5 units right and leaves
            // Y unchanged.
            return new Point((base.TextPosition().X) + TextOffset, base.TextPosition().Y);
        }

        public IoWPFHeader()
        {
            TextAlignment = TextAlignment.Center;
            RoundCorners = false;
            Height = 18;
            // NaN lets the header size its width automatically.
            Width = double.NaN;
        }

        public override void CreateBkg()
        {
            VelnoNixStyles.CreateHeaderBkg(out brushBkg);
            // Freeze only when the style returned an unfrozen brush, so the stored background
            // cannot be changed afterwards.
            if (!brushBkg.IsFrozen)
                brushBkg.Freeze();
        }

        public override void CreateSelectedBkg()
        {
            VelnoNixStyles.CreateHeaderSelectedBkg(out brushSelectedBkg);
            if (!brushSelectedBkg.IsFrozen)
                brushSelectedBkg.Freeze();
        }
    }
}
