/*
 * Implements rubber-band selection over a Panel. A left press on a visual of the host's own type
 * clears the selection, captures the mouse and shows a box. The box is drawn either by a
 * BoxSelectionEffect set as the host's Effect or by a SelectionWnd child. Each move with the
 * button held resizes the box and selects or deselects IBoxSelectable child panels by whether
 * their centre lies inside it. Release, or a move without the button, ends the drag. A button that
 * flips Selected on each click is also defined here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using WelroNex.WPF.Resources;
using System.Windows.Media.Effects;
using WelroNex.WPF.Gui.Interfaces;
using System.Windows.Media;
using WelroNex.WPF.Gfx.Animation;
using System.Windows.Input;
using WelroNex.WPF.Utils;

namespace WelroNex.WPF.Gui
{
    public class IoWPFBoxSelectionHandler : IDisposable
    {
        /// <summary>
        /// When set, this replaces the default clearing in OnClearSelections, and its return value
        /// is ignored.
        /// </summary>
        public Func<bool> OverrideOnClearSelection;
        public Panel Host;

        /// <summary>
        /// Anchor of the current drag in host coordinates, saved at each start.
        /// </summary>
        Point mousePosition;

        #region Box Selection
        BoxSelectionEffect boxSelectionEffect;
        SelectionWnd selectionWnd;
        #endregion

        #region Dispose
        public void Dispose()
        {
            Host.MouseDown -= host_PreviewMouseDown;
            Host.PreviewMouseUp -= host_PreviewMouseUp;
            Host.PreviewMouseMove -= host_PreviewMouseMove;
        }
        #endregion

        #region Properties
        public bool IsIgnoreSelectionOnce { get; set; }
        public bool IsActive { get; set; }
        public bool UseHardware { get; set; }
        /// <summary>
        /// Number of nested panel levels OnGetSelection descends below the host's children; 0
        /// checks only direct children.
        /// </summary>
        public int LookupLevel { get; set; }
        #endregion

        public IoWPFBoxSelectionHandler(Panel host)
        {
            // UseHardware must be set before init, because initBox creates only the chosen box
            // object. Changing it afterwards would send the other branches to a null field.
            UseHardware = true;
            init(host);
        }

        public IoWPFBoxSelectionHandler(Panel host, bool useHardware)
        {
            UseHardware = useHardware;
            init(host);
        }

        private void init(Panel hostElement)
        {
            initBox();

            Host = hostElement;

            // MouseDown is the bubbling event, so a child that marks the press handled keeps it
            // from starting a selection. Up and move use the tunneling Preview events, which
            // arrive here before any child sees them.
            Host.MouseDown += new MouseButtonEventHandler(host_PreviewMouseDown);
            Host.PreviewMouseUp += new MouseButtonEventHandler(host_PreviewMouseUp);
            Host.PreviewMouseMove += new MouseEventHandler(host_PreviewMouseMove);
        }

        void host_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            OnEndSelection();
        }

        void host_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                OnStartSelection();
            }
        }

        void host_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMoved();
        }

        public virtual bool OnCheckStartSelection()
        {
            // A selection starts only when the visual under the mouse has exactly the host's type.
            // IsIgnoreSelectionOnce makes one check fail and is then cleared, so one press is
            // skipped.
            Visual v = WPFUtils.GetVisualHit(Host, Mouse.GetPosition(Host)) as Visual;

            // Box Selection Action over items
            if (v != null && v.GetType() == Host.GetType() && !IsIgnoreSelectionOnce)
                return true;

            // Clear IsIgnoreSelectionOnce flag
            IsIgnoreSelectionOnce = false;

            return false;
        }

        public virtual void OnStartSelection()
        {
            if (OnCheckStartSelection())
            {
                IsActive = true;

                // Clear Selections
                OnClearSelections();

                // The anchor is saved before setBox, which places the box at it. Capture keeps
                // move and up events arriving when the pointer leaves the host.
                mousePosition = Mouse.GetPosition(Host); // Saving the position
                Mouse.Capture(Host, CaptureMode.Element); // caputre mouse

                // Init Box
                setBox();
            }
        }

        public virtual void OnEndSelection()
        {
            // This check makes a release without a started drag do nothing.
            if (IsActive)
            {
                IsActive = false;

                Mouse.Capture(Host, CaptureMode.None);

                // Remove Box
                removeBox();
            }
        }

        public virtual void OnMouseMoved()
        {
            if (IsActive)
            {
                // A move without the left button held ends the selection, as a release would.
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    // The box is updated before testing items because the hardware path reads the
                    // rectangle back from the effect, which SetBox has just moved.
                    changeBox();

                    // Update Selections
                    OnGetSelection(0, Host, new Point(0, 0));
                }
                else
                    OnEndSelection();
            }
        }

        /// <summary>
        /// Every child panel, selectable or not, is descended into while LookupLevel exceeds the
        /// current level. The parent's margin is added to the offset at each level.
        /// </summary>
        public virtual void OnGetSelection(int lookupLevel, Panel subHost, Point offset)
        {
            Rect rBox;

            foreach (Panel item in subHost.Children.OfType<Panel>())
            {
                if (item is IBoxSelectable)
                {
                    rBox = getSelectionRect();

                    // The centre is Margin plus half of Width and Height plus the offset, and it
                    // must lie strictly inside the box. An item with margin 100 and width 40 has
                    // centre x 120, which is inside a box running from 110 to 160. An auto-sized
                    // item has NaN Width, so every comparison fails and it is deselected.
                    if (item.Margin.Left + offset.X + item.Width / 2 > rBox.Left &&
                        item.Margin.Top + offset.Y + item.Height / 2 > rBox.Top &&
                        item.Margin.Left + offset.X + item.Width / 2 < rBox.Left + rBox.Width &&
                        item.Margin.Top + offset.Y + item.Height / 2 < rBox.Top + rBox.Height)
                    {
                        OnSetSelectedItem(item as IBoxSelectable, true);
                    }
                    else
                        OnSetSelectedItem(item as IBoxSelectable, false);
                }

                // Get Sel of Sub Elements
                if (LookupLevel > lookupLevel)
                    OnGetSelection(lookupLevel + 1, item, new Point(offset.X + item.Margin.Left, offset.Y + item.Margin.Top));
            }
        }

        public virtual void OnSetSelectedItem(IBoxSelectable item, bool selected)
        {
            item.SetSelection(selected);
        }

        public virtual void OnClearSelections()
        {
            if (OverrideOnClearSelection != null)
            {
                OverrideOnClearSelection.Invoke();
            }
            else
            {
                // The default clear reaches only the host's direct children, not deeper items that
                // OnGetSelection may have selected.
                foreach (IBoxSelectable item in Host.Children.OfType<IBoxSelectable>())
                {
                    item.SetSelection(false);
                }
            }
        }

        #region Box Implementation Services
        private void initBox()
        {
            if (UseHardware)
                initBoxHW();
            else
                initBoxSW();
        }

        private void setBox()
        {
            if (UseHardware)
                setBoxHW();
            else
                setBoxSW();
        }

        private void removeBox()
        {
            if (UseHardware)
                removeBoxHW();
            else
                removeBoxSW();
        }

        private void changeBox()
        {
            if (UseHardware)
                changeBoxHW();
            else
                changeBoxSW();
        }

        private Rect getSelectionRect()
        {
            if (UseHardware)
                return this.boxSelectionEffect.SelectionBox;
            else
                return getSelectionRectSW();
        }

        #endregion

        #region HW Box
        private void initBoxHW()
        {
            boxSelectionEffect = new BoxSelectionEffect();
            boxSelectionEffect.ColorOverlay = Color.FromArgb(0, 0, 136, 187);
        }

        private void setBoxHW()
        {
            // Any Effect the host already had is replaced during the drag, and removeBoxHW sets it
            // to null rather than back.
            boxSelectionEffect.Reset();
            Host.Effect = this.boxSelectionEffect;
        }

        private void removeBoxHW()
        {
            Host.Effect = null;
        }

        private void changeBoxHW()
        {
            boxSelectionEffect.SetBox(mousePosition, Mouse.GetPosition(Host), Host);
        }
        #endregion

        #region SW Box
        private void initBoxSW()
        {
            selectionWnd = new SelectionWnd();
        }

        private void setBoxSW()
        {
            // The window is added once and reused across drags, starting at the anchor with zero
            // size.
            if (!Host.Children.Contains(selectionWnd))
                Host.Children.Add(selectionWnd);

            selectionWnd.Margin = new Thickness(mousePosition.X, mousePosition.Y, 0, 0);
            selectionWnd.Width = 0;
            selectionWnd.Height = 0;
        }

        private void removeBoxSW()
        {
            Host.Children.Remove(selectionWnd);
        }

        private void changeBoxSW()
        {
            Rect rBox = getSelectionRectSW();

            selectionWnd.Margin = new Thickness(rBox.X, rBox.Y, 0, 0);
            selectionWnd.Width = rBox.Width;
            selectionWnd.Height = rBox.Height;

            WPFUtils.UpdateZOrder(Host, selectionWnd, true);
        }

        private Rect getSelectionRectSW()
        {
            // Rect
            double selectionX = mousePosition.X;
            double selectionY = mousePosition.Y;
            double selectionWidth, selectionHeight;
            selectionWidth = Mouse.GetPosition(Host).X - mousePosition.X;
            selectionHeight = Mouse.GetPosition(Host).Y - mousePosition.Y;

            // A drag up or left gives a negative size, so the size is flipped and the corner moved
            // back. For example, anchor (100, 50) with the mouse at (60, 80) gives a rect at (60,
            // 50) of 40 by 30.
            if (selectionWidth < 0)
            {
                selectionWidth *= -1;
                selectionX -= selectionWidth;
            }
            if (selectionHeight < 0)
            {
                selectionHeight *= -1;
                selectionY -= selectionHeight;
            }

            return new Rect(selectionX, selectionY, selectionWidth, selectionHeight);
        }
        #endregion
    }

    public class IoWPFCheckBoxButton : IoWPFControl
    {
        public override void OnClick()
        {
            // The base click runs first, so it sees Selected as it was before the toggle.
            base.OnClick();

            // Toggle Selection
            this.Selected = !this.Selected;
        }
    }
}
