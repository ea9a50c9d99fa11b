using System.Windows.Media;
using WelroNex.WPF.Gfx;
using WelroNex.WPF.Resources;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// The header of an IoWPFGroupPanelSimple: an IoWPFHeader of the panel's 16-pixel header
    /// height whose picture shows whether its group is expanded.
    /// </summary>
    public class IoWPFHeaderSimple : IoWPFHeader
    {
        /// <summary>
        /// Border around an expanded simple group, a dark shade of the base colour.
        /// </summary>
        public static Brush brushDarkBorder
        {
            get { return new SolidColorBrush(IoWPFColorUtils.ReColorL(IoWPFPreferences.ColorBase.Color, 0.3f)); }
        }

        bool expanded = true;
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                IoImageResources = value ? ImageDefinitions.GroupExpand : ImageDefinitions.GroupCollapse;
            }
        }

        /// <summary>
        /// Keeps the brushBkg a caller assigned when the colours are created again.
        /// </summary>
        public bool OverrideBackground { get; set; }

        public IoWPFHeaderSimple()
        {
            Height = 16;
        }

        public override void CreateBkg()
        {
            if (!OverrideBackground)
                base.CreateBkg();
        }
    }
}
