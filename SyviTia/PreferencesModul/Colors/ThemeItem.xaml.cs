/*
 * Shows a theme as a row item: setting Theme stores it and at once paints four rectangles with its
 * colors, shows its name and copies its group into GroupId. The constructor that takes a theme
 * must run InitializeComponent first, since setTheme writes to the named controls.
 */
using System.Windows.Controls;
using System.Windows.Media;

using WelroNex.WPF.Gui;

namespace PreferencesModul.Colors {
    /// <summary>
    /// Interaction logic for ThemeItem.xaml
    /// </summary>
    public partial class ThemeItem : IoWPFRowItem {
        private Theme theme;
        public Theme Theme {
            get {
                return theme;
            }
            set {
                theme = value;
                setTheme(value);
            }
        }

        public ThemeItem() {
            InitializeComponent();
        }

        public ThemeItem(Theme theme) {
            InitializeComponent();
            // Goes through the property, not the field, so the controls are filled too.
            Theme = theme;
        }

        private void setTheme(Theme value) {
            rectControl.Fill = new SolidColorBrush(value.ColorControl);
            rectSelected.Fill = new SolidColorBrush(value.ColorSelected);
            rectWindow.Fill = new SolidColorBrush(value.ColorWindow);
            rectBackground.Fill = new SolidColorBrush(value.ColorBackground);
            lName.Content = value.Name;
            GroupId = value.Group;
        }
    }
}
