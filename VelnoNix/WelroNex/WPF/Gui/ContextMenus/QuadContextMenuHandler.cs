/*
 * Replaces the host element's context menu with a popup that holds a new menu of a given type,
 * filled with four lists of extra elements. The constructor subscribes to the host's
 * ContextMenuOpening event, and Dispose removes that subscription. On each opening, the handler
 * hit-tests under the mouse and walks up the visual tree, setting Locked on handlers further out
 * so they skip their own popup. Once a popup opens, the host and its ancestors are unlocked again.
 * Closing the popup disposes its content and raises Closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace WelroNex.WPF.Gui.ContextMenus
{
    public class QuadContextMenuHandler: IDisposable
    {
        public event RoutedEventHandler Closed;
        public event RoutedEventHandler Opened;

        /// <summary>
        /// Each list is added to the matching Items1 to Items4 list of every new menu, after the
        /// menu's own entries; a null list is skipped.
        /// </summary>
        public List<FrameworkElement> DynamicItems1;
        public List<FrameworkElement> DynamicItems2;
        public List<FrameworkElement> DynamicItems3;
        public List<FrameworkElement> DynamicItems4;


        readonly FrameworkElement host;
        /// <summary>
        /// This type is instantiated on every opening. It needs a public parameterless constructor
        /// and must be a QuadContextMenu, or createDynamicMenu throws.
        /// </summary>
        Type quadContextMenu;

        public void Dispose()
        {
            host.ContextMenuOpening -= new ContextMenuEventHandler(host_ContextMenuOpening);
        }

        public bool IsContextMenuCommandExecuting { get; set; }
        /// <summary>
        /// When this is set, the next Open only refreshes the locks, clears the flag and shows
        /// nothing.
        /// </summary>
        public bool IsSkipedOnce { get; set; }
        /// <summary>
        /// Sets a CommandTarget for every MenuEntry, if none is set to the host
        /// </summary>
        public IInputElement CommandTarget { get; set; }

        public QuadContextMenuHandler(FrameworkElement host, Type quadContextMenu)
        {
            this.host = host;
            this.quadContextMenu = quadContextMenu;
            host.ContextMenuOpening += new ContextMenuEventHandler(host_ContextMenuOpening);
        }

        void host_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            Open(false);
        }

        /// <summary>
        /// When isOverrideLocks is true, the popup opens even if Locked is set, but IsSkipedOnce is
        /// still checked first.
        /// </summary>
        public void Open(bool isOverrideLocks)
        {
            // The locking walk runs before the skip check, so lock states are refreshed even when
            // the opening is skipped.
            lockUnderlayingMenus(host, Mouse.GetPosition(host));
            if (IsSkipedOnce)
            {
                IsSkipedOnce = false;
                return;
            }

            Console.WriteLine(host.Name+"->"+Locked);
            if ((!Locked)||isOverrideLocks)
            {
                // A new popup and menu are built on every opening. The menu becomes the popup's
                // root child, which popup_Closed later disposes.
                Popup p = new Popup();
                Popup.CreateRootPopup(p, createDynamicMenu());
                p.Placement = PlacementMode.MousePoint;
                p.PopupAnimation = PopupAnimation.Fade;

                p.StaysOpen = false; //so that the click closes the popup again
                p.AllowsTransparency = true;
                //sends Disposing event to the created content
                p.Closed+=new EventHandler(popup_Closed);
                p.Opened+=new EventHandler(popup_Opened);
                p.IsOpen = true;

                if (Opened != null)
                    Opened(this, null);
            }
        }

        private QuadContextMenu createDynamicMenu()
        {
            QuadContextMenu QContextMenu = (QuadContextMenu)Activator.CreateInstance(quadContextMenu);
            QContextMenu.Focusable = false;
            //MenuEntries are sent to the commandtarget
            QContextMenu.Host = CommandTarget ?? host;
            //adding of dynamics entries, so that normal entries popup before the dynamical
            if (DynamicItems1 != null) DynamicItems1.ForEach(QContextMenu.Items1.Add);
            if (DynamicItems2 != null) DynamicItems2.ForEach(QContextMenu.Items2.Add);
            if (DynamicItems3 != null) DynamicItems3.ForEach(QContextMenu.Items3.Add);
            if (DynamicItems4 != null) DynamicItems4.ForEach(QContextMenu.Items4.Add);
            return QContextMenu;
        }

        private void popup_Opened(object sender, EventArgs e)
        {
            // This flag stays true from the moment the popup opens until popup_Closed clears it.
            IsContextMenuCommandExecuting = true;
            unlockUnderlayingMenus(host);
        }

        public bool Locked { get; set; }

        private void lockUnderlayingMenus(Visual visual, Point point)
        {
            Console.WriteLine("lock:"+host.Name);
            HitTestResult res = VisualTreeHelper.HitTest(visual, point);
            if (res == null) return;
            Visual v = res.VisualHit as Visual;
            // Elements that carry a ContextMenu and handler-bearing elements both raise the count.
            // Example: a hit inside A inside B, both IQuadContextMenu. A gets Locked false (count
            // 0, which then becomes 1), and B gets Locked true (1 > 0).
            int layeredMenusCount = 0;
            while (v != null)
            {
                if (v is FrameworkElement)
                    if (((FrameworkElement)v).ContextMenu != null)
                        layeredMenusCount++;
                if (v is IQuadContextMenu)
                    ((IQuadContextMenu)v).QuadContextMenuHandler.Locked = layeredMenusCount++ > 0;
                v = VisualTreeHelper.GetParent(v) as Visual;
            }
        }

        /// <summary>
        /// Starts at the host itself and clears Locked on it and on every ancestor handler.
        /// </summary>
        private void unlockUnderlayingMenus(Visual visual)
        {
            Console.WriteLine("unlock:"+host.Name);
            while (visual != null)
            {
                if (visual is IQuadContextMenu)
                    ((IQuadContextMenu)visual).QuadContextMenuHandler.Locked = false;
                visual = VisualTreeHelper.GetParent(visual) as Visual;
            }
        }

        /// <summary>
        /// Casts the popup's child to IDisposable, so the menu type must implement it. Then it
        /// clears the executing flag and raises Closed with null arguments.
        /// </summary>
        private void popup_Closed(object sender, EventArgs e)
        {

            ((IDisposable)((Popup)sender).Child).Dispose();
            IsContextMenuCommandExecuting = false;
            if (Closed != null)
                Closed(this, null);
        }
    }
}
