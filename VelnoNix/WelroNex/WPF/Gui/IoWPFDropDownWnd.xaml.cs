using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// The base class of all the drop down windows.  Can be used as is or subclassed for specific purposes
    /// </summary>
    public class IoWPFDropDownWnd : Window
    {
        /// <summary>
        /// Event that gets fire when closed (usually after you make a selection)
        /// </summary>
        public event RoutedEventHandler OnSelection;

        /// <summary>
        /// Determines whether the window closes or not when the window deactivates (e.g. when you click somewher else)
        /// </summary>
        public bool DoNotDeactivate = false;
        
        /// <summary>
        /// Determines the positioning of the window
        /// </summary>
        Point location;

        /// <summary>
        /// The object that contains the data being displayed/used
        /// </summary>
        object dataObj;


        /// <summary>
        /// The data being displayed/used by the window
        /// </summary>
        public object DataObj
        {
            get { return dataObj; }
            set { dataObj = value; }
        }

        /// <summary>
        /// Setup shadows based on the preferences when this window is created
        /// </summary>
        public IoWPFDropDownWnd()
        {
            shadow.Color = Colors.Black;
            shadow.Opacity = 0.8;
            shadow.ShadowDepth = 4;
            shadow.BlurRadius = 5;
            // Colours are set before the preference handler is attached and again after it, so the
            // window starts with the current preferences.
            setColors();
            Title = "PEM Drop Down Window";
            Topmost = true;
            ShowInTaskbar = false;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Padding = new Thickness(1, 1, 1, 1);
            // This handler must be removed in OnClosed, or the static event keeps every closed
            // window alive.
            IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
            setColors();
            Effect = shadow;
        }

        /// <summary>
        /// Screen location, so X and Y, of the drop down.  It will ensure it doesn't go off screen, moving around the window if necessary
        /// </summary>
        public Point Location
        {
            get { return location; }
            set
            {
                // A window near the right edge flips to the left of the point instead of being
                // clamped, so the point becomes its top-right corner. Example: X 1800, Width 300,
                // work area 1920 gives Left 1500.
                if (value.X + Width > SystemParameters.WorkArea.Width)
                    Left = value.X - Width;
                else
                    Left = value.X;
                // Near the bottom it opens above the point, with a further 20 units of gap.
                // Example: Y 1000, Height 200, work area 1080 gives Top 780.
                if (value.Y + Height > SystemParameters.WorkArea.Height)
                    Top = value.Y - Height - 20;
                else
                    Top = value.Y;
                // The stored value is the requested point, not the adjusted Left and Top.
                location = value;
            }
        }

        /// <summary>
        /// The drop shadow shown behind the window
        /// </summary>
        DropShadowEffect shadow = new DropShadowEffect();

        /// <summary>
        /// Colors have changed, so update this window
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {
            setColors();
        }

        /// <summary>
        /// Setup the colors, based on user preferences
        /// </summary>
        void setColors()
        {
            Foreground = IoWPFPreferences.ColorControlFgr;
            Background = IoWPFPreferences.ColorControlBkg;
            BorderBrush = IoWPFPreferences.ColorControlFgr;
            BorderThickness = new Thickness(1, 1, 1, 1);
        }

        /// <summary>
        /// This window has been closed, remove the event handler
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // A new delegate for the same instance method compares equal, so this removes the
            // handler added in the constructor.
            IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
            base.OnClosed(e);
        }

        /// <summary>
        /// Window is deactivated, so close
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDeactivated(EventArgs e)
        {
            // With DoNotDeactivate set, base.OnDeactivated is skipped as well as the close.
            if (!DoNotDeactivate)
            {
                base.OnDeactivated(e);
                // Close can throw if deactivation happens while the window is already closing; the
                // exception is swallowed.
                try
                {
                    Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// Closing, so fire off the event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // OnSelection fires on every close, including closes caused by losing focus, with
            // DataObj as sender and null args.
            if (OnSelection != null)
                OnSelection(DataObj, null);
            // The subscriber runs before base handling, so it sees the data even if the close is
            // later cancelled.
            base.OnClosing(e);
        }        
    }
}
