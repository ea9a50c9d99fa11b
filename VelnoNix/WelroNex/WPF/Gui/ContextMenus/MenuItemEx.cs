using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

using WelroNex.WPF.Gfx;
using WelroNex.WPF.Gfx.Animation;

namespace WelroNex.WPF.Gui.ContextMenus
{
    /// <summary>
    /// Extends the MenuItem so it has a VerticalAlignment, uses Image as its icon, and has a transparent background
    /// </summary>
    public class MenuItemEx:  MenuItem
    {

        /// <summary>
        /// The image to show before the command
        /// </summary>
        ImageSource image;

        /// <summary>
        /// The vertical align of the text.
        /// </summary>
        [Bindable(true)]
        public new VerticalAlignment VerticalContentAlignment
        {
            set { base.VerticalContentAlignment = value; }
            get { return base.VerticalContentAlignment; }
        }

        /// <summary>
        /// The horizontal align of the text.
        /// </summary>
        [Bindable(true)]
        public new HorizontalAlignment HorizontalContentAlignment
        {
            set { base.HorizontalContentAlignment = value; }
            get { return base.HorizontalContentAlignment; }
        }

        /// <summary>
        /// The sets the icon associated with this item.  it will create an Image out of it.
        /// </summary>
        public ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
                if (image == null)
                    return;
                // A null image leaves any previous Icon in place; a new Image is built at a fixed
                // 16 by 16 on every set.
                this.Icon = new Image() {Source= value, Width=16, Height=16 };
            }
        }

        /// <summary>
        /// BitmapScalingMode is set to highQuailty rendering.
        /// </summary>
        public MenuItemEx() : base()
        {
            // High-quality scaling keeps icons sharp when they are shrunk to 16 by 16.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            Height = 20;
        }

        /// <summary>
        /// The effect when the menu item is disabled (e.g. grey)
        /// </summary>
        public static ReColorEffect disabledEffect = new ReColorEffect() {Alpha=0.6, RedColor = 0.6, GreenColor =0.6, BlueColor = 0.6 }.GetAsFrozen() as ReColorEffect;

        /// <summary>
        /// renders with the disabled effect if you're not enabled.
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The effect follows IsEnabled only when the item renders again.
            Effect = IsEnabled ? null : disabledEffect;
        }


    }
}
