/*
 * Mirrors an observable Items collection into the spSyncActions panel inside the cMiddle canvas,
 * and scrolls that panel by changing its Canvas.Top. The mouse wheel sets the offset directly,
 * clamped to the content. Hovering over the up or down button starts a slow animated scroll,
 * pressing makes it faster and a double click is fastest. Leaving either button pauses the
 * animation. Each animated scroll builds a new DoubleAnimation whose duration comes from the
 * remaining distance and currentSpeed, and stores it with its clock in shared fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System;
using System.Linq;

namespace WelroNex.WPF.Gui
{
    public partial class IoWPFScrollContainer : UserControl
    {
        /// <summary>
        /// Replacing the collection moves the change handler from the old collection to the new
        /// one. The panel changes only on later change notifications.
        /// </summary>
        public ObservableCollection<UIElement> Items
        {
            get { return items; }
            set { items.CollectionChanged -= Items_CollectionChanged; items = value; items.CollectionChanged += Items_CollectionChanged; }
        }
        AnimationClock scrollClock;
        DoubleAnimation scrollAnimation;
        /// <summary>
        /// Speed factor: 1.5 on hover or release, 3 on press and 7 on double click. A press is
        /// ignored while it is 7.
        /// </summary>
        double currentSpeed = 1;
        private ObservableCollection<UIElement> items = new ObservableCollection<UIElement>();

        public IoWPFScrollContainer()
        {
            InitializeComponent();

            Items.CollectionChanged += new NotifyCollectionChangedEventHandler(Items_CollectionChanged);

            // A first clock is created and stopped at once, so the leave handler has a clock to
            // pause before any scroll has started.
            scrollAnimation = new DoubleAnimation(0, -500, new Duration(new TimeSpan(0, 0, 10)));
            scrollClock = scrollAnimation.CreateClock();
            spSyncActions.ApplyAnimationClock(Canvas.TopProperty, scrollClock);
            scrollClock.Controller.Stop();

            this.MouseWheel += cMiddle_MouseWheel;

            btnScrollDown.MouseEnter += btnScrollDown_MouseEnter;
            btnScrollDown.MouseLeave += btnScrollDown_MouseLeave;
            btnScrollDown.PreviewMouseDown += btnScrollDown_PreviewMouseDown;
            btnScrollDown.PreviewMouseUp += btnScrollDown_PreviewMouseUp;
            btnScrollDown.PreviewMouseDoubleClick += btnScrollDown_PreviewMouseDoubleClick;
            btnScrollUp.MouseEnter += btnScrollUp_MouseEnter;
            btnScrollUp.PreviewMouseDown += btnScrollUp_PreviewMouseDown;
            btnScrollUp.PreviewMouseUp += btnScrollUp_PreviewMouseUp;
            btnScrollUp.MouseLeave += btnScrollDown_MouseLeave;
            btnScrollUp.PreviewMouseDoubleClick += btnScrollUp_PreviewMouseDoubleClick;
        }

        /// <summary>
        /// Gives seconds as pixels / speed / 70. For example, 700 pixels take about 6.7 s at speed
        /// 1.5 and 1.4 s at speed 7.
        /// </summary>
        private double getTimeToScroll(double pixel, double speed)
        {
            return pixel / speed / 70;
        }

        //new Double Click Events events for a smooth doubleclick
        void btnScrollUp_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                currentSpeed = 7;
                ScrollUp();
                // Capturing the mouse keeps button events going to the button even when the
                // pointer leaves it.
                Mouse.Capture((UIElement)sender, CaptureMode.Element);
            }
        }

        void btnScrollDown_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                currentSpeed = 7;
                ScrollDown();
                Mouse.Capture((UIElement)sender, CaptureMode.Element);
            }
        }

        /// <summary>
        /// adding the wpf items to the stackpanel
        /// there is no datatemplate used, because the user should decide, what look the controlls have, when expanded
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Move reports the same element at its new index, so the element is only
            // repositioned in the panel, not disposed.
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                //a moved item keeps its element, only its place changes
                UIElement moved = (UIElement)e.NewItems[0];
                spSyncActions.Children.Remove(moved);
                spSyncActions.Children.Insert(e.NewStartingIndex, moved);
                return;
            }
            if (e.NewItems != null)
            {
                // New elements are centered horizontally and appended to the end of the panel.
                e.NewItems.OfType<FrameworkElement>().ToList().ForEach(p => p.HorizontalAlignment = HorizontalAlignment.Center);
                e.NewItems.OfType<UIElement>().ToList().ForEach(p => spSyncActions.Children.Add(p));
            }

            if (e.OldItems != null)
            {
                //remove items and dispose them
                e.OldItems.OfType<UIElement>().ToList().ForEach(p => spSyncActions.Children.Remove(p));
                // Removed elements that implement IDisposable are disposed after leaving the
                // panel. A Replace delivers both lists, so the old element is disposed and the new
                // one is appended.
                e.OldItems.OfType<IDisposable>().ToList().ForEach(p => p.Dispose());
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                //a cleared collection gives no old items, so every shown item goes
                spSyncActions.Children.OfType<IDisposable>().ToList().ForEach(p => p.Dispose());
                spSyncActions.Children.Clear();
            }
        }

        /// <summary>
        /// Scrolls up and down
        /// </summary>
        void cMiddle_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Stops the running animation first, because an active clock would override the value
            // set below.
            scrollClock.Controller.Stop();
            // p is the panel's current top relative to cMiddle; it is zero or negative once
            // scrolled down.
            double p = spSyncActions.TranslatePoint(new Point(0, 0), cMiddle).Y;
            if (e.Delta > 0)   //SCROLL UP
            {
                // Clamps at 0 so the content's top never moves below the view's top. For example,
                // p = -50 with a delta of 120 gives 0.
                if (p + e.Delta > 0)
                {
                    p = 0;
                }
                else
                {
                    p += e.Delta;
                }
                spSyncActions.SetValue(Canvas.TopProperty, p);
            }
            else //SCROLL DOWN
            {
                // The lowest offset is the view height minus the panel height. Example: a panel of
                // 800 and a view of 300 give -500, so p = -450 with a delta of -120 clamps to
                // -500.
                if (p + e.Delta < -1 * spSyncActions.ActualHeight + cMiddle.ActualHeight)
                {
                    // Content shorter than the view stays at the top.
                    p = Math.Min(0, -1 * spSyncActions.ActualHeight + cMiddle.ActualHeight);
                }
                else
                {
                    p += e.Delta;
                }
                spSyncActions.SetValue(Canvas.TopProperty, p);
            }
        }

        void btnScrollUp_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                currentSpeed = 1.5;
                // A scroll at hover speed restarts only if the pointer is still over the button
                // after release.
                if (btnScrollUp.IsMouseDirectlyOver)
                {
                    ScrollUp();
                }
                Mouse.Capture((UIElement)sender, CaptureMode.None);
            }
        }

        //Start Scrolling on more speed if mouse is down after mouseleave!
        void btnScrollUp_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // While the speed is 7 from a double click, a press neither lowers the speed nor
                // restarts the scroll.
                if (currentSpeed != 7)
                {
                    currentSpeed = 3;
                    ScrollUp();
                    Mouse.Capture((UIElement)sender, CaptureMode.Element);
                }
            }
        }

        void btnScrollUp_MouseEnter(object sender, MouseEventArgs e)
        {
            currentSpeed = 1.5;
            ScrollUp();
        }

        void btnScrollDown_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (currentSpeed != 7)
                {
                    currentSpeed = 3;
                    ScrollDown();
                    Mouse.Capture((UIElement)sender, CaptureMode.Element);
                }
            }
        }

        void btnScrollDown_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                currentSpeed = 1.5;
                if (btnScrollDown.IsMouseDirectlyOver)
                {
                    ScrollDown();
                }
                Mouse.Capture((UIElement)sender, CaptureMode.None);
            }
        }

        void btnScrollDown_MouseEnter(object sender, MouseEventArgs e)
        {
            currentSpeed = 1.5;
            ScrollDown();
        }

        private void ScrollUp()
        {
            try
            {
                // The distance to the top is the negated current offset; for example, an offset of
                // -300 scrolls 300 pixels to reach 0.
                double dist = -1 * spSyncActions.TranslatePoint(new Point(0, 0), cMiddle).Y;
                scrollAnimation = new DoubleAnimation((spSyncActions.TranslatePoint(new Point(0, 0), cMiddle)).Y, 0,
                                                      TimeSpan.FromSeconds(getTimeToScroll(dist, currentSpeed)));
                scrollClock = scrollAnimation.CreateClock();

                // Applying the new clock replaces the previous one, and Stop followed by Begin
                // starts it from the beginning.
                spSyncActions.ApplyAnimationClock(Canvas.TopProperty, scrollClock);
                scrollClock.Controller.Stop();
                scrollClock.Controller.Begin();
            }
            catch {}
        }

        private void ScrollDown()
        {
            try
            {
                // The distance runs from the current offset to the lowest offset. Example: a panel
                // of 800, a view of 300 and an offset of -100 give a target of -500 and a distance
                // of 400.
                double dist = -1 * (-1 * spSyncActions.ActualHeight + cMiddle.ActualHeight - spSyncActions.TranslatePoint(new Point(0, 0), cMiddle).Y);
                scrollAnimation = new DoubleAnimation((spSyncActions.TranslatePoint(new Point(0, 0), cMiddle)).Y, -1 * spSyncActions.ActualHeight + cMiddle.ActualHeight,
                                                      TimeSpan.FromSeconds(getTimeToScroll(dist, currentSpeed)));
                scrollClock = scrollAnimation.CreateClock();
                
                spSyncActions.ApplyAnimationClock(Canvas.TopProperty, scrollClock);
                if (scrollClock.IsPaused)
                    scrollClock.Controller.Resume();
                else
                    scrollClock.Controller.Begin();
            }
            catch {}
        }
            
        /// <summary>
        /// Both buttons use this handler: leaving either one pauses the current animation where it
        /// is.
        /// </summary>
        private void btnScrollDown_MouseLeave(object sender, MouseEventArgs e)
        {
            scrollClock.Controller.Pause();
        }
    }
}
