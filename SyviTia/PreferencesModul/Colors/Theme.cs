/*
 * Holds one named colour theme: a name, a group label and four WPF colours for controls,
 * selection, windows and background, all set by the constructor and settable afterwards.
 */
using System.Windows.Media;

namespace PreferencesModul.Colors
{
    public class Theme
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public Color ColorControl { get; set; }
        public Color ColorSelected { get; set; }
        public Color ColorWindow { get; set; }
        public Color ColorBackground { get; set; }

        /// <summary>
        /// Copies each argument into its property without checks.
        /// </summary>
        public Theme(string name, string group, Color colorControl, Color colorSelected, Color colorWindow, Color colorBackground)
        {
            Name = name;
            Group = group;
            ColorControl = colorControl;
            ColorSelected = colorSelected;
            ColorWindow = colorWindow;
            ColorBackground = colorBackground;
        }
    }
}
