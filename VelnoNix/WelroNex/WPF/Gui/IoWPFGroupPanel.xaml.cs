/*
 * A collapsible group box in which the header button toggles Expanded. Expanded shrinks or
 * restores the IoWPFControl rows in Container and the grid row that holds them, then raises
 * Expand. SingleContent can instead place one element in SingleContainer. Border brushes come from
 * VelnoNixStyles through OnCreateBorder, are drawn in OnRender, and are rebuilt on the static
 * ColorsChanged event. The constructor hooks that event and the header click, and Dispose unhooks
 * them, disposes the header, footer and single content, and empties the containers.
 */
namespace WelroNex.WPF.Gui {
    using System.Linq;
    using WelroNex.WPF.Resources;
    using System.ComponentModel;
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    [DefaultEvent("Expand")]
    public partial class IoWPFGroupPanel : UserControl, IIoWPFGroupPanel, IDisposable {
        internal Brush brushBorder;
        internal Brush brushBorderA;
        internal Brush brushBorderFocused;
        internal Brush brushBorderAFocused;

        /// <summary>
        /// Detaching from the static ColorsChanged event matters most, because until then the
        /// preferences hold a delegate to this panel and keep it reachable. Removal works because a
        /// new delegate to the same method and target compares equal to the one added in the
        /// constructor.
        /// </summary>
        public virtual void Dispose() {
            if (singleContent is IDisposable)
                ((IDisposable)singleContent).Dispose();

            IoWPFPreferences.ColorsChanged -= new EventHandler(IoWPFPreferences_ColorsChanged);
            btnGroupHeader.Click -= new RoutedEventHandler(btnGroupHeader_Click);

            btnGroupHeader.Dispose();
            footer.Dispose();

            brushBorder = null;
            brushBorderA = null;
            brushBorderFocused = null;
            brushBorderAFocused = null;

            Container.Children.Clear();
            SingleContainer.Children.Clear();
            Grid.Children.Clear();
        }

        private bool expandable = true;
        private bool expanded = true;

        public IoWPFGroupPanel() {
            // The border brushes are fetched before InitializeComponent, so they are set before
            // the markup is loaded.
            CreateBorder();
            InitializeComponent();

            ClipToBounds = true;

            //default width
            Width = double.NaN;

            Container.Children.Clear();
            IoWPFPreferences.ColorsChanged += new EventHandler(IoWPFPreferences_ColorsChanged);
            btnGroupHeader.Click += new RoutedEventHandler(btnGroupHeader_Click);
        }

        private void CreateBorder() {
            OnCreateBorder();
        }

        /// <summary>
        /// The brushes are fetched again, then a redraw is requested, because OnRender reads them
        /// only when it runs.
        /// </summary>
        private void IoWPFPreferences_ColorsChanged(object sender, EventArgs e) {
            CreateBorder();
            InvalidateVisual();
        }

        /// <summary>
        /// Toggling goes through the Expanded setter, so a panel whose Expandable is false ignores
        /// clicks.
        /// </summary>
        private void btnGroupHeader_Click(object sender, RoutedEventArgs e) {
            Expanded = !expanded;
        }

        protected override void OnRender(DrawingContext dc) {
            base.OnRender(dc);

            dc.DrawRoundStorke(new Rect(0, 0, ActualWidth, ActualHeight), brushBorder, brushBorderA);
        }

        #region region events

        /// <summary>
        /// Raised by the Expanded setter after the layout changes, with the new bool as sender and
        /// null arguments.
        /// </summary>
        public event RoutedEventHandler Expand;

        #endregion

        #region properties

        [Browsable(false)]
        public bool IsSingeContent { get; set; }
        
         private UIElement singleContent;
        [Browsable(false)]
        public UIElement SingleContent {
            get { return singleContent; }
            // Clearing first leaves SingleContainer holding only the latest element.
            // IsSingeContent stays true once any value has been set.
            set {
                IsSingeContent = true;
                SingleContainer.Children.Clear();
                SingleContainer.Children.Add(value);
                singleContent = value;
            }
        }

        [Browsable(false)]
        public double MinHeigth {
            get {
                // Before layout both ActualHeight values are 0, so the fallback of 21 is returned
                // instead of 0.
                double v = btnGroupHeader.ActualHeight + footer.ActualHeight;
                if (v == 0)
                    v = 21;
                return v;
            }
        }

        [Browsable(true)]
        public StackPanel Container {
            get {
                return container;
            }
        }

        [DefaultValue(true), Category(" IO Interaction")]
        [Browsable(true)]
        public bool Expandable {
            get { return expandable; }
            // The arrow follows the new Expandable value, not the current Expanded state.
            set {
                expandable = value;
                btnGroupHeader.IoImageResources = value ? ImageDefinitions.rt_standard_bt_arrow_alt_down_16 : ImageDefinitions.rt_standard_bt_arrow_alt_right_16;
            }
        }

        private string text;
        [Browsable(true), Category(" IO Design")]
        public string Text {
            get { return text; }
            set {
                text = value;
                btnGroupHeader.Text = value;
            }
        }

        private double textOffset;
        [Category(" IO Interaction"), Browsable(false)]
        public double TextOffset {
            get { return textOffset; }
            set {
                textOffset = value;
                btnGroupHeader.TextOffset = value;
            }
        }

        [Browsable(false), Category(" IO Interaction")]
        public string GroupID { get; set; }

        [Browsable(true), DefaultValue(true)]
        [Category(" IO Interaction")]
        public bool Expanded {
            get { return expanded; }
            // When expandable is false the assignment is dropped: expanded keeps its value and
            // Expand is not raised. Otherwise Expand fires on every set, even when the value is
            // unchanged.
            set {
                if (expandable) {
                    expanded = value;
                    if (value) {
                        // Each IoWPFControl row returns to its saved OriginalHeight; other element
                        // types in Container are left alone.
                        Container.Children.OfType<IoWPFControl>().ToList().ForEach(p => {
                            p.Height = p.OriginalHeight;
                        });

                        btnGroupHeader.IoImageResources = ImageDefinitions.rt_standard_bt_arrow_alt_down_16;
                        GridContainer.Height = new GridLength(1, GridUnitType.Star);
                    } else {
                        // A row's height is saved only when it is above 0, so collapsing twice
                        // cannot store 0. Example: a row 40 high stores 40 and gets Height 0; a
                        // second collapse sees ActualHeight 0 and keeps 40, so expanding restores
                        // 40.
                        Container.Children.OfType<IoWPFControl>().ToList().ForEach(p => {
                            if (p.ActualHeight > 0)
                                p.OriginalHeight = p.ActualHeight;
                            p.Height = 0;
                        });

                        GridContainer.Height = new GridLength(0);
                        btnGroupHeader.IoImageResources = ImageDefinitions.rt_standard_bt_arrow_right_16;
                    }

                    if (Expand != null)
                        Expand(value, null);
                }
            }
        }

        [Category(" IO Interaction")]
        [Browsable(false)]
        public bool IsForceVisibility { get; set; }

        private bool isHeaderHidden;
        [Browsable(true)]
        [Category(" IO Design")]
        public bool IsHeaderHidden {
            get { return isHeaderHidden; }
            set {
                isHeaderHidden = value;
                if (value) {
                    GridHeader.Height = new GridLength(0);
                    btnGroupHeader.Visibility = Visibility.Collapsed;
                } else {
                    GridHeader.Height = new GridLength(16);
                    btnGroupHeader.Visibility = Visibility.Visible;
                }
            }
        }
        #endregion

        /// <summary>
        /// CreateBorder and the colour handler both go through this method, so an override in this
        /// assembly changes the brushes used everywhere in the panel.
        /// </summary>
        internal virtual void OnCreateBorder() {
            VelnoNixStyles.CreateBorder(out brushBorder, out brushBorderA, out brushBorderFocused, out brushBorderAFocused);
        }

        /// <summary>
        /// These explicit members forward to the inherited Visibility and Parent, so code holding
        /// only IIoWPFGroupPanel can reach them.
        /// </summary>
        System.Windows.Visibility IIoWPFGroupPanel.Visibility {
            get {
                return base.Visibility;
            }
            set {
                base.Visibility = value;
            }
        }

        DependencyObject IIoWPFGroupPanel.Parent {
            get { return base.Parent; }
        }
    }
}
