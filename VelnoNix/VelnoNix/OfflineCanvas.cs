using System.Windows.Controls;

namespace VelnoNix
{
    /// <summary>
    /// User control holding an offline canvas
    /// with an empty layout grid.
    /// </summary>
    public partial class OfflineCanvas : UserControl
    {
        #region Class constructors.

        /// <summary>
        /// Default parameter constructor.
        /// </summary>
        public OfflineCanvas()
        {
            // Loads the XAML, which creates the empty LayoutRoot grid; without this call the
            // control has no content.
            InitializeComponent();
        }

        #endregion
    }
}
