/*
 * Provides a collapsible group box: a header button and a StackPanel container whose row is sized
 * by Expanded. Clicking the header flips Expanded. When Animated is true, the control height is
 * animated to 18 plus the container's height, or to 18 alone when collapsed, and container size
 * changes replay that animation. The header's expanded look is set immediately when opening but
 * only after the animation finishes when closing. Border brushes come from a virtual hook and are
 * rebuilt when preference colours change. Dispose detaches every subscription the constructor
 * makes.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{
    [DefaultEvent("Expand")]
    public partial class IoWPFGroupPanelSimple : UserControl, IIoWPFGroupPanel, IDisposable
    {
        /// <summary>
        /// The static ColorsChanged subscription is removed first, so a disposed panel is no longer
        /// referenced by the preferences event.
        /// </summary>
        public virtual void Dispose()
        {
            IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
            btnGroupHeader.Click -= new RoutedEventHandler(btnGroupHeader_Click);
            container.SizeChanged -= new SizeChangedEventHandler(container_SizeChanged);
            btnGroupHeader.Dispose();

            brushBorder = null; ;
            brushBorderA = null;
            brushBorderFocused = null;
            brushBorderAFocused = null; ;

            Container.Children.Clear();
            Grid.Children.Clear();
        }

        #region IIoWPFGroupPanel Members

        Visibility IIoWPFGroupPanel.Visibility
        {
            get
            {
                return Visibility;
            }
            set
            {
                Visibility = value;
            }
        }

        DependencyObject IIoWPFGroupPanel.Parent
        {
            get { return Parent; }
        }

        #endregion

        /// <summary>
        /// The event is raised with the new bool as sender and null arguments.
        /// </summary>
        public event RoutedEventHandler Expand;

        #region Appearance

        internal Brush brushBorder;
        internal Brush brushBorderA;
        internal Brush brushBorderFocused;
        internal Brush brushBorderAFocused;

        #endregion

        [Browsable(false)]
        public double MinHeigth
        {
            get
            {
                // Before layout the header's actual height is 0, so 16 is returned as its expected
                // height.
                double h = btnGroupHeader.ActualHeight;
                if (h == 0) h = 16;
                return h;
            }
        }

        [Browsable(true)]
        public System.Windows.Controls.StackPanel Container
        {
            get
            {
                return container;
            }
        }

        bool expandable = true;
        [Browsable(true), DefaultValue(true), Category(" IO Interaction")]
        public bool Expandable
        {
            get
            {
                return expandable;
            }
            set
            {
                expandable = value;
                // The header image is switched so the header shows whether it can be toggled.
                btnGroupHeader.IoImageResources = value ? WelroNex.WPF.Resources.ImageDefinitions.GroupExpand : WelroNex.WPF.Resources.ImageDefinitions.GroupExpandable;
            }
        }

        bool animated = true;
        [Browsable(true), Category(" IO Interaction"), DefaultValue(true)]
        public bool Animated
        {
            get
            {
                return animated;
            }
            set
            {
                animated = value;
            }
        }

        string text;
        [Category(" IO Design"), Browsable(true)]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                btnGroupHeader.Text = value;
            }
        }

        [Category(" IO Interaction"), Browsable(false)]
        public double TextOffset
        {
            get
            {
                return textOffset;

            }
            set
            {
                textOffset = value;
                btnGroupHeader.TextOffset = value;
            }
        }
        double textOffset;

        [Browsable(false), Category(" IO Interaction")]
        public string GroupID { get; set; }

        bool expanded = true;
        [Browsable(true), Category(" IO Interaction"), DefaultValue(true)]
        public bool Expanded
        {
            get
            {
                return expanded;
            }
            set
            {
                // When Expandable is false, assignments are ignored entirely, including the Expand
                // event.
                if (expandable)
                {
                    expanded = value;
                    if (value)
                    {
                        GridContainer.Height = new GridLength(1, GridUnitType.Star);
                        this.btnGroupHeader.IoImageResources = WelroNex.WPF.Resources.ImageDefinitions.GroupExpand;
                    }
                    else
                    {
                        GridContainer.Height = new GridLength(0);
                        this.btnGroupHeader.IoImageResources = WelroNex.WPF.Resources.ImageDefinitions.GroupCollapse;
                    }

                    if (animated)
                    {
                        // When opening, the header is marked expanded before the animation starts.
                        // When closing, dblAnimation_Completed updates the header once the height
                        // reaches its target.
                        if (value)
                            btnGroupHeader.Expanded = true;
                        AnimateExpand();
                    }
                    else
                    {
                        // Without animation, NaN lets the height follow the content, which is the
                        // header plus the star-sized or zero-height container row.
                        Height = Double.NaN;
                        btnGroupHeader.Expanded = value;
                    }

                    if (Expand != null)
                        Expand(value, null);
                }
            }
        }



        [Browsable(false), Category(" IO Interaction")]
        public bool IsForceVisibility { get; set; }

        public IoWPFGroupPanelSimple()
        {
            CreateBorder();

            InitializeComponent();

            // The panel starts at a header-only height of 16. With Animated on, the first
            // container SizeChanged animates it to its expanded size.
            Height = 16;
            ClipToBounds = true;
            SnapsToDevicePixels = true;
            Width = Double.NaN;
            Container.Children.Clear();

            IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
            btnGroupHeader.Click += new RoutedEventHandler(btnGroupHeader_Click);
            container.SizeChanged+=new SizeChangedEventHandler(container_SizeChanged);
        }

        /// <summary>
        /// The target height depends on Container.ActualHeight, so any container resize while
        /// animated re-runs the animation to follow the new content height.
        /// </summary>
        void container_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (animated)
            {
                AnimateExpand();
            }
        }

        /// <summary>
        /// Create the border brushes.
        /// </summary>
        void CreateBorder()
        {
            OnCreateBorder();
        }

        void IoWPFPreferences_ColorsChanged(object sender, EventArgs e)
        {

            CreateBorder();
            InvalidateVisual();
        }

        void btnGroupHeader_Click(object sender, RoutedEventArgs e)
        {
            // The header click toggles through the property, so the Expandable check, the
            // animation and the Expand event all apply.
            Expanded = expanded ? false : true;
        }

        void AnimateExpand()
        {
            // 18 units are reserved for the header. For example, a container 120 units tall gives
            // a 138-unit target when expanded; collapsed, the target stays 18.
            double estimatedHeight = 18;
            if (expanded)
                estimatedHeight = estimatedHeight + Container.ActualHeight;

            DoubleAnimation dblAnimation = new DoubleAnimation()
            {
                To = estimatedHeight,
                Duration = new Duration(TimeSpan.FromSeconds(0.15))
            };

            dblAnimation.Completed += new EventHandler(dblAnimation_Completed);
            this.BeginAnimation(HeightProperty, dblAnimation);
        }

        void dblAnimation_Completed(object sender, EventArgs e)
        {
            ((sender as AnimationClock)).Completed -= new EventHandler(dblAnimation_Completed);
            if (!expanded)
            {
                btnGroupHeader.Expanded = false;
            }

        }




        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Controls narrower than 2 units skip the custom border, because the left and right
            // lines would overlap.
            if (ActualWidth < 2)
                return;

            if (TextOffset > 0)
            {
                dc.DrawRectangle(IoWPFPreferences.ColorControlBkg, null, new Rect(0, 0, ActualWidth, ActualHeight));
            }


            if (expanded)
            {
                // The border starts at y = 16, below the header. It is a dark one-unit outline on
                // the left, right and bottom, with a background-coloured inner line one unit
                // inside once the height passes 17.
                if (ActualHeight > 16)
                {
                    dc.DrawRectangle(IoWPFHeaderSimple.brushDarkBorder, null, new Rect(0, 16, 1, ActualHeight - 16));
                    dc.DrawRectangle(IoWPFHeaderSimple.brushDarkBorder, null, new Rect(ActualWidth - 1, 16, 1, ActualHeight - 16));
                    dc.DrawRectangle(IoWPFHeaderSimple.brushDarkBorder, null, new Rect(0, ActualHeight - 1, ActualWidth, 1));

                    if (ActualHeight > 17)
                    {
                        dc.DrawRectangle(IoWPFPreferences.ColorControlBkg, null, new Rect(1, 16, 1, ActualHeight - 16 - 1));
                        dc.DrawRectangle(IoWPFPreferences.ColorControlBkg, null, new Rect(ActualWidth - 2, 16, 1, ActualHeight - 16 - 1));
                        dc.DrawRectangle(IoWPFPreferences.ColorControlBkg, null, new Rect(1, ActualHeight - 2, ActualWidth - 2, 1));
                    }

                }
            }
        }

        /// <summary>
        /// The method fills all four border brush fields through out parameters. It runs from the
        /// constructor before InitializeComponent, and again on each colour change.
        /// </summary>
        internal virtual void OnCreateBorder()
        {
            VelnoNixStyles.CreateBorder(out brushBorder, out brushBorderA, out brushBorderFocused, out brushBorderAFocused);
        }

    }
}
