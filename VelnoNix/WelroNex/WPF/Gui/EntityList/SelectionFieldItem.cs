/*
 * Shows a fixed selection icon in a narrow, unnamed, read-only field column instead of a value.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using WelroNex.WPF.Resources;

namespace WelroNex.WPF.Gui.EntityList
{
    public class SelectionFieldItem : FieldItemCore
    {
        public readonly System.Windows.Controls.Image Image;

        public override void Dispose()
        {
            base.Dispose();
        }

        public SelectionFieldItem()
            : base()
        {
            // The 14-pixel icon fits inside the 16-pixel column width set below.
            Image = new Image()
            {
                Source = ImageLoader.GetBitmapImage(ImageDefinitions.FieldSelection),
                Width =14,
                Height =14,
            };
            RenderOptions.SetBitmapScalingMode(Image, BitmapScalingMode.HighQuality);

            Content = Image;

            ColumnWidth = 16;
            ColumnName = "";

            IsEditable = false;
            // bkg is static, so it already exists when this constructor runs even though it is
            // declared further down.
            Background = bkg;
        }
        public override void OnSetValue(object value)
        {
            base.OnSetValue(value);

           
        }

        /// <summary>
        /// Always reports no change, so this field is never counted as edited.
        /// </summary>
        public override bool OnCheckChange(object initialValue, object currentValue)
        {
            return false;
        }

        /// <summary>
        /// Frozen and shared by every instance; a translucent black tint.
        /// </summary>
        public static readonly SolidColorBrush bkg =  new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)).GetAsFrozen() as SolidColorBrush;

    }
}
