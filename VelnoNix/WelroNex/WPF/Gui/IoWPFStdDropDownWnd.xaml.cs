using System.Windows;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// Standard drop down window has a Apply and Clear button to control filters in the object list
    /// </summary>
    public partial class IoWPFStdDropDownWnd : IoWPFDropDownWnd
    {

        /// <summary>
        /// Fired when Apply button pressed
        /// </summary>
        public event RoutedEventHandler OnApplyFilter;

        /// <summary>
        /// Fired when Clear button is pressed, typically to clear the filters.
        /// </summary>
        public event RoutedEventHandler OnClearFilter;

        /// <summary>
        /// The list contained in this drop down
        /// </summary>
        public IoWPFObjectList List
        {
            get;
            set;
        }

        /// <summary>
        /// Standard initialization, don't foret to initialize component!
        /// </summary>
        public IoWPFStdDropDownWnd()
        {
            // InitializeComponent must run first, because List1 is only created by the XAML.
            InitializeComponent();
            // List exposes the XAML list; code that swaps List does not change what the window
            // shows.
            List = List1;
        }

        /// <summary>
        /// Apply button clicked, so fire off the event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Both filter events pass this window as sender and null args, and the window stays
            // open.
            if (OnApplyFilter != null)
                OnApplyFilter(this, null);
        }

        /// <summary>
        /// Clear button clicked, so fire off the event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            if (OnClearFilter != null)
                OnClearFilter(this, null);
        }
        
    }
}
