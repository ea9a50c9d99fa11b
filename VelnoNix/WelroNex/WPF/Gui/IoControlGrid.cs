using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
    /// <summary>
    /// A grid that is meant to be used as part of a control.  Handles changes to the color preferences to make sure
    /// that the background color changes.
    /// </summary>
    public class IoControlGrid : Grid, IDisposable
    {

        /// <summary>
        /// Determines whether the background will show through except when it is "occluded" by an child element with
        /// a background that isn't actually transparent.
        /// </summary>
        bool isBackgroundTransparent;

        /// <summary>
        /// Removes all children, and removes the event handler on the preferences.
        /// </summary>
        public virtual void Dispose()
        {
            // The children are copied with ToList first, since Dispose may change Children during
            // the loop.
            Children.OfType<IDisposable>().ToList().ForEach(p => p.Dispose());
            // Without removing this, the static event keeps the grid alive after disposal.
            IoWPFPreferences.ColorsChanged -= new EventHandler(IoGfxPreferences_ColorControlChanged);
        }

        /// <summary>
        /// Standard constructor, adds an event handler to the preferences.  Also, uses the color preferences to
        /// set the backcground color.
        /// </summary>
        public IoControlGrid() : base()
        {
            IoWPFPreferences.ColorsChanged += new EventHandler(IoGfxPreferences_ColorControlChanged);
            // Runs once at construction so the grid starts with the current colours.
            IoGfxPreferences_ColorControlChanged(null, null);
        }

        /// <summary>
        /// Gets called when the preferences get changed.  It will use the color preferences to setup the 
        /// background color.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void IoGfxPreferences_ColorControlChanged(object sender, EventArgs e)
        {
            if (isBackgroundTransparent)
                Background = System.Windows.Media.Brushes.Transparent;
            else
            {
                Background = OnGetBackground();
                // A subclass may return null from OnGetBackground, so Freeze is guarded.
                if (Background != null)
                    Background.Freeze();
            }
        }

        /// <summary>
        /// Overridable that gets the actual background to use.  For example, if it uses a brush other than the
        /// color preferences, you can set it here.
        /// </summary>
        /// <returns></returns>
        protected virtual Brush OnGetBackground()
        {
            // Override to use a brush that does not come from the colour preferences.
            return IoWPFPreferences.ColorControlBkg;
        }

        /// <summary>
        /// Determines whether the background will show through except when it is "occluded" by an child element with
        /// a background that isn't actually transparent.
        /// </summary>
        public bool IsBackgroundTransparent
        {
            get { return isBackgroundTransparent; }
            set
            {
                isBackgroundTransparent =value;
                // Setting the flag reapplies the background at once rather than waiting for the
                // next colour change.
                IoGfxPreferences_ColorControlChanged(null, null);
            }
        }
        
    }
}
