/*
 * Builds a four-quadrant menu on a 2x2 Grid, with each quadrant a StackPanel holding a header and
 * a bordered ItemsControl. Callers fill four ObservableCollections, and their CollectionChanged
 * handlers pass the changes to registerItems. registerItems moves each element into the matching
 * ItemsControl and attaches click and hover handlers to MenuItems. Quadrants 1 to 4 run top-left,
 * top-right, bottom-right and bottom-left, each pressed against the grid centre. When the menu
 * sits directly in a Popup, a MenuItem click closes it, and loading ic4 sets the popup offsets.
 * Host sets CommandTarget on MenuItems, and Dispose detaches the handlers.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Collections.Specialized;
using System.Collections;

namespace WelroNex.WPF.Gui.ContextMenus
{
    /// <summary>
    /// Derives from Grid, not ContextMenu, so PlacementTarget, Placement, IsOpen and the other
    /// popup-like properties below are plain auto-properties that this class does not read.
    /// Positioning happens only through the parent Popup's offsets in ic1_Loaded.
    /// </summary>
    public class QuadContextMenu: System.Windows.Controls.Grid, IDisposable
    {
        /// <summary>
        /// One ItemsControl per quadrant, in the order top-left, top-right, bottom-right,
        /// bottom-left. registerItems keeps each one in step with the matching itemsN collection.
        /// </summary>
        private System.Windows.Controls.ItemsControl ic1;
        private System.Windows.Controls.ItemsControl ic2;
        private System.Windows.Controls.ItemsControl ic3;
        private System.Windows.Controls.ItemsControl ic4;

        /// <summary>
        /// Quadrant headers, created in createMenuVisuals with default texts. The HeaderN setters
        /// overwrite these texts.
        /// </summary>
        private ContextHeader ch1;
        private ContextHeader ch2;
        private ContextHeader ch3;
        private ContextHeader ch4;

        /// <summary>
        /// Last value given to Host. registerItems uses it as the CommandTarget for newly added
        /// MenuItems that have none.
        /// </summary>
        private System.Windows.IInputElement host;
        /// <summary>
        /// These hold only what the HeaderN setters received. They stay null until set, even though
        /// the headers already show "Navigate", "Add", "Modify" and "View".
        /// </summary>
        private string header1;
        private string header2;
        private string header3;
        private string header4;

        /// <summary>
        /// Created at field initialisation so the constructor can subscribe to them before any
        /// items arrive. The ItemsN setters replace them and move the subscription.
        /// </summary>
        private ObservableCollection<System.Windows.FrameworkElement> items1 = new ObservableCollection<System.Windows.FrameworkElement>();
        private ObservableCollection<System.Windows.FrameworkElement> items2 = new ObservableCollection<System.Windows.FrameworkElement>();
        private ObservableCollection<System.Windows.FrameworkElement> items3 = new ObservableCollection<System.Windows.FrameworkElement>();
        private ObservableCollection<System.Windows.FrameworkElement> items4 = new ObservableCollection<System.Windows.FrameworkElement>();

        /// <summary>
        /// Quadrant containers, dimmed to 0.6 opacity and raised to 1 while the pointer is over
        /// them.
        /// </summary>
        private System.Windows.Controls.StackPanel sp1;
        private System.Windows.Controls.StackPanel sp2;
        private System.Windows.Controls.StackPanel sp3;
        private System.Windows.Controls.StackPanel sp4;

        /// <summary>
        /// Frozen so that this single static effect can be shared by every menu instance, and
        /// across threads, without copying.
        /// </summary>
        private static readonly DropShadowEffect shadowEffect = 
            new DropShadowEffect()
            {
                Color = System.Windows.Media.Colors.LightGray,
                Direction = -45,
                BlurRadius = 10,
                ShadowDepth = 2
            }.GetAsFrozen() as DropShadowEffect;


        /// <summary>
        /// Plain storage with no behaviour attached. Setting these does not move or open anything.
        /// </summary>
        public System.Windows.UIElement PlacementTarget {get; set;}
        public double VerticalOffset {get; set;}
        public double HorizontalOffset {get; set;}
        public System.Windows.Rect PlacementRectangle {get; set;}
        public System.Windows.Controls.Primitives.PlacementMode Placement {get; set;}
        public bool StaysOpen {get; set;}
        
        public CustomPopupPlacementCallback CustomPopupPlacementCallback {get; set;}
        public bool IsOpen {get; set;}

        /// <summary>
        /// Marked Bindable, but as a plain CLR property it raises no change notification and cannot
        /// be the target of a WPF Binding.
        /// </summary>
        [Bindable(true)]
        public System.Windows.VerticalAlignment VerticalContentAlignment {get; set;}

        [Bindable(true)]
        public System.Windows.HorizontalAlignment HorizontalContentAlignment {get; set;}
        
        /// <summary>
        /// Empties each collection one item at a time while the CollectionChanged handlers are
        /// still attached. Each RemoveAt raises a Remove with OldItems, so registerItems detaches
        /// the MenuItem handlers and takes the item out of its ItemsControl. Unsubscribing first
        /// would leave items and handlers in place.
        /// </summary>
        public virtual void Dispose()
        {
            while (Items1.Count >0) { Items1.RemoveAt(0); }
            while (Items2.Count >0) { Items2.RemoveAt(0); }
            while (Items3.Count >0) { Items3.RemoveAt(0); }
            while (Items4.Count >0) { Items4.RemoveAt(0); }

            // Unsubscribes only once the collections are empty, so the removals above have already
            // been mirrored.
            items1.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(items1_CollectionChanged);
            items2.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(items2_CollectionChanged);
            items3.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(items3_CollectionChanged);
            items4.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(items4_CollectionChanged);

            // All four panels were given the sp1_ handlers in createMenuVisuals, so the same
            // handlers are removed from each.
            sp1.MouseEnter -= new System.Windows.Input.MouseEventHandler(sp1_MouseEnter); 
            sp2.MouseEnter -= new System.Windows.Input.MouseEventHandler(sp1_MouseEnter); 
            sp3.MouseEnter -= new System.Windows.Input.MouseEventHandler(sp1_MouseEnter); 
            sp4.MouseEnter -= new System.Windows.Input.MouseEventHandler(sp1_MouseEnter);
            sp1.MouseLeave -= new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);
            sp2.MouseLeave -= new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);
            sp3.MouseLeave -= new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);
            sp4.MouseLeave -= new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);

            // The Loaded handler was attached to ic4 only, so only ic4 needs it detached.
            ic4.Loaded -= new System.Windows.RoutedEventHandler(ic1_Loaded);
        }

        public System.Windows.IInputElement Host
        {
            get
            {
                return host;
            }
            set
            {
                // Pushes the new target to every MenuItem now in the four collections and
                // overwrites any CommandTarget they had. Items added later get Host only if their
                // own CommandTarget is null.
                host = value;

                // OfType skips elements that are not MenuItems. ToList takes a snapshot so the
                // assignments run over a fixed list.
                Items1.OfType<System.Windows.Controls.MenuItem>().ToList().ForEach(p => p.CommandTarget = value);
                Items2.OfType<System.Windows.Controls.MenuItem>().ToList().ForEach(p => p.CommandTarget = value);
                Items3.OfType<System.Windows.Controls.MenuItem>().ToList().ForEach(p => p.CommandTarget = value);
                Items4.OfType<System.Windows.Controls.MenuItem>().ToList().ForEach(p => p.CommandTarget = value);
            }
        }

        /// <summary>
        /// Replacing the collection through this setter moves the CollectionChanged subscription
        /// to the new collection.
        /// </summary>
        public ObservableCollection<System.Windows.FrameworkElement> Items1 
        {
            get
            {
                return items1;
            }
            set
            {
                // Detaches from the outgoing collection first, so later changes to it no longer
                // reach ic1.
                items1.CollectionChanged -= items1_CollectionChanged;
                items1 = value;
                items1.CollectionChanged += items1_CollectionChanged;
            }
        }

        /// <summary>
        /// Same subscription swap as Items1, for quadrant 2.
        /// </summary>
        public ObservableCollection<System.Windows.FrameworkElement> Items2 
        {
            get
            {
                return items2;
            }
            set
            {
                items2.CollectionChanged -= items2_CollectionChanged;
                items2 = value;
                items2.CollectionChanged += items2_CollectionChanged;
            }
        }

        /// <summary>
        /// Same subscription swap as Items1, for quadrant 3.
        /// </summary>
        public ObservableCollection<System.Windows.FrameworkElement> Items3 
        {
            get
            {
                return items3;
            }
            set
            {
                items3.CollectionChanged -= items3_CollectionChanged;
                items3 = value;
                items3.CollectionChanged += items3_CollectionChanged;
            }
        }
        /// <summary>
        /// Same subscription swap as Items1, for quadrant 4.
        /// </summary>
        public ObservableCollection<System.Windows.FrameworkElement> Items4 
        {

            get
            {
                return items4;
            }
            set
            {
                items4.CollectionChanged -= items4_CollectionChanged;
                items4 = value;
                items4.CollectionChanged += items4_CollectionChanged;
            }
        }

        /// <summary>
        /// The setter stores the text and shows it in ch1. The getter returns only the stored
        /// value.
        /// </summary>
        public string Header1
        {
            get
            {
                return header1;
            }
            set
            {
                header1 = value;
                ch1.Text = value;
            }
        }

        public string Header2
        {
            get
            {
                return header2;
            }
            set
            {
                header2 = value;
                ch2.Text = value;
            }
        }

        public string Header3
        {
            get
            {
                return header3;
            }
            set
            {
                header3 = value;
                ch3.Text = value;
            }
        }

        public string Header4
        {
            get
            {
                return header4;
            }
            set
            {
                header4 = value;
                ch4.Text = value;
            }
        }

        /// <summary>
        /// Order matters: the collections are subscribed, then the quadrants are built, then the
        /// design-time labels are placed in the grid cells that createMenuVisuals defines.
        /// </summary>
        public QuadContextMenu()
            : base()
        {
            items1.CollectionChanged += new NotifyCollectionChangedEventHandler(items1_CollectionChanged);
            items2.CollectionChanged += new NotifyCollectionChangedEventHandler(items2_CollectionChanged);
            items3.CollectionChanged += new NotifyCollectionChangedEventHandler(items3_CollectionChanged);
            items4.CollectionChanged += new NotifyCollectionChangedEventHandler(items4_CollectionChanged);

            // createMenuVisuals must run before addDesignTimeVisuals, because it adds the two rows
            // and two columns that the labels' Grid.Row and Grid.Column settings refer to.
            createMenuVisuals();
            addDesignTimeVisuals();

            this.Margin = new System.Windows.Thickness(6);
            this.Effect = shadowEffect;

            // Only ic4's Loaded event triggers the offset calculation, even though the handler
            // reads the sizes of ic1, ic2 and ic4.
            ic4.Loaded += new System.Windows.RoutedEventHandler(ic1_Loaded);
        }

        /// <summary>
        /// A Reset (for example Clear) carries no OldItems, so every item ic1 now shows is copied
        /// into a new list and passed as old. The copy lets registerItems remove from ic1.Items
        /// while iterating. For Replace, the old item is removed and the new one appended. For
        /// Move, the item is removed and then re-added at the end.
        /// </summary>
        private void items1_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            registerItems(ic1, e.NewItems, e.Action == NotifyCollectionChangedAction.Reset ? ic1.Items.Cast<object>().ToList() : e.OldItems);
        }

        /// <summary>
        /// Same mapping as items1_CollectionChanged, for quadrant 2 and ic2.
        /// </summary>
        private void items2_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            registerItems(ic2, e.NewItems, e.Action == NotifyCollectionChangedAction.Reset ? ic2.Items.Cast<object>().ToList() : e.OldItems);
        }

        /// <summary>
        /// Same mapping as items1_CollectionChanged, for quadrant 3 and ic3.
        /// </summary>
        private void items3_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            registerItems(ic3, e.NewItems, e.Action == NotifyCollectionChangedAction.Reset ? ic3.Items.Cast<object>().ToList() : e.OldItems);
        }
        
        /// <summary>
        /// Same mapping as items1_CollectionChanged, for quadrant 4 and ic4.
        /// </summary>
        private void items4_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            registerItems(ic4, e.NewItems, e.Action == NotifyCollectionChangedAction.Reset ? ic4.Items.Cast<object>().ToList() : e.OldItems);
        }

        /// <summary>
        /// Mirrors one Items collection into its ItemsControl and keeps the click and hover
        /// handlers attached only to MenuItems that are currently shown. A Reset notification
        /// carries no OldItems, so its handlers pass every shown item as old.
        /// </summary>
        private void registerItems(System.Windows.Controls.ItemsControl items, IList newItems, IList oldItems)
        {
            // Old items are handled before new ones, so a Replace or Move that names the same
            // element in both lists ends with it shown and wired once.
            if (oldItems != null)
            {
                foreach (var o in oldItems)
                {
                    // Only MenuItems had handlers attached in the add branch below. Other elements
                    // are simply removed.
                    if (o is System.Windows.Controls.MenuItem)
                    {
                        (o as System.Windows.Controls.MenuItem).Click -= new System.Windows.RoutedEventHandler(QuadContextMenu_Click);
                        (o as System.Windows.Controls.MenuItem).MouseEnter -= new System.Windows.Input.MouseEventHandler(QuadContextMenu_MouseEnter);
                        (o as System.Windows.Controls.MenuItem).MouseLeave -= new System.Windows.Input.MouseEventHandler(QuadContextMenu_MouseLeave);
                    }

                    items.Items.Remove(o);
                }
            }

            if (newItems != null)
            {
                foreach (var o in newItems)
                {
                    // An element can have only one logical parent. If it still sits in another
                    // quadrant's ItemsControl, it is detached there before being added here.
                    if ((o as System.Windows.FrameworkElement).Parent != null)
                    {
                        ((o as System.Windows.FrameworkElement).Parent as System.Windows.Controls.ItemsControl).Items.Remove(o);
                    }

                    // Always appends, ignoring the notification's starting index. Inserting at
                    // index 0 of Items1 therefore shows the element last in ic1.
                    items.Items.Add(o);

                    if (o is System.Windows.Controls.MenuItem)
                    {
                        // An explicit CommandTarget on the item is kept. Otherwise it takes Host,
                        // which is null if Host has not been set yet.
                        if ((o as System.Windows.Controls.MenuItem).CommandTarget == null)
                        {
                            (o as System.Windows.Controls.MenuItem).CommandTarget = Host;
                        }

                        (o as System.Windows.Controls.MenuItem).Click += new System.Windows.RoutedEventHandler(QuadContextMenu_Click);
                        (o as System.Windows.Controls.MenuItem).MouseEnter += new System.Windows.Input.MouseEventHandler(QuadContextMenu_MouseEnter);
                        (o as System.Windows.Controls.MenuItem).MouseLeave += new System.Windows.Input.MouseEventHandler(QuadContextMenu_MouseLeave);
                    }
                }
            }
        }

        /// <summary>
        /// Closes a MenuItem's submenu when the pointer leaves it. Items without child items are
        /// left alone.
        /// </summary>
        private static void QuadContextMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if ((sender as System.Windows.Controls.MenuItem) != null && (sender as System.Windows.Controls.MenuItem).Items.Count > 0)
            {
                (sender as System.Windows.Controls.MenuItem).IsSubmenuOpen = false;
            }
        }

        /// <summary>
        /// Opens a MenuItem's submenu on hover, but only when it has child items.
        /// </summary>
        private static void QuadContextMenu_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if ((sender as System.Windows.Controls.MenuItem) != null && (sender as System.Windows.Controls.MenuItem).Items.Count > 0)
            {
                (sender as System.Windows.Controls.MenuItem).IsSubmenuOpen = true;
            }
        }

        /// <summary>
        /// Any click on a wired MenuItem closes the Popup, but only when this menu is that Popup's
        /// direct child. Otherwise a click leaves it open.
        /// </summary>
        private void QuadContextMenu_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Parent is System.Windows.Controls.Primitives.Popup)
            {
                (this.Parent as System.Windows.Controls.Primitives.Popup).IsOpen = false;
            }
        }


        /// <summary>
        /// Runs only in a designer. It adds a banner spanning all four cells, lifted above the grid
        /// by its -50 top margin. It also adds red labels 1 to 4 in each quadrant's inner corner,
        /// matching Items1 to Items4.
        /// </summary>
        private void addDesignTimeVisuals()
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                System.Windows.Controls.Label l = new System.Windows.Controls.Label()
                {
                    Content = "NORTHWIND Quad-Menu Designer",
                    FontWeight = System.Windows.FontWeights.Bold,
                    FontSize = 18,
                    Padding = new System.Windows.Thickness(2),
                    Foreground = System.Windows.Media.Brushes.White,
                    Background = System.Windows.Media.Brushes.DimGray,
                    Margin = new System.Windows.Thickness(0,-50,0,0),
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    Height = 30
                };

                // Spanning both rows and columns lets the banner sit across the whole grid rather
                // than inside the top-left cell.
                l.SetValue(Grid.RowProperty, 0);
                l.SetValue(Grid.ColumnProperty, 0);
                l.SetValue(Grid.RowSpanProperty, 2);
                l.SetValue(Grid.ColumnSpanProperty, 2);

                this.Children.Add(l);

                System.Windows.Controls.Label l1 = new System.Windows.Controls.Label()
                {
                    Content = 1,
                    VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    FontWeight = System.Windows.FontWeights.Bold,
                    Padding = new System.Windows.Thickness(2),
                    Foreground = System.Windows.Media.Brushes.White,
                    Background = System.Windows.Media.Brushes.Red
                };

                // Label 1 sits at the bottom-right of cell (0,0), at the grid centre, as quadrant
                // 1's list does.
                l1.SetValue(Grid.RowProperty, 0);
                l1.SetValue(Grid.ColumnProperty, 0);

                this.Children.Add(l1);

                System.Windows.Controls.Label l2 = new System.Windows.Controls.Label()
                {
                    Content = 2,
                    VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    FontWeight = System.Windows.FontWeights.Bold,
                    Padding = new System.Windows.Thickness(2),
                    Foreground = System.Windows.Media.Brushes.White,
                    Background = System.Windows.Media.Brushes.Red
                };

                // Label 2 sits at the bottom-left of cell (0,1), against the centre.
                l2.SetValue(Grid.RowProperty, 0);
                l2.SetValue(Grid.ColumnProperty, 1);

                this.Children.Add(l2);

                System.Windows.Controls.Label l3 = new System.Windows.Controls.Label()
                {
                    Content = 3,
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    FontWeight = System.Windows.FontWeights.Bold,
                    Padding = new System.Windows.Thickness(2),
                    Foreground =  System.Windows.Media.Brushes.White,
                    Background = System.Windows.Media.Brushes.Red
                };

                // Label 3 sits at the top-left of cell (1,1), against the centre.
                l3.SetValue(Grid.RowProperty, 1);
                l3.SetValue(Grid.ColumnProperty, 1);

                this.Children.Add(l3);

                System.Windows.Controls.Label l4 = new System.Windows.Controls.Label()
                {
                    Content = 4,
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    FontWeight = System.Windows.FontWeights.Bold,
                    Padding = new System.Windows.Thickness(2),
                    Foreground = System.Windows.Media.Brushes.White,
                    Background = System.Windows.Media.Brushes.Red
                };

                // Label 4 sits at the top-right of cell (1,0), against the centre.
                l4.SetValue(Grid.RowProperty, 1);
                l4.SetValue(Grid.ColumnProperty, 0);

                this.Children.Add(l4);
            }
        }

        /// <summary>
        /// Default RowDefinition and ColumnDefinition sizes are star, so the grid splits into four
        /// equal cells.
        /// </summary>
        private void createMenuVisuals()
        {
            this.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
            this.RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
            this.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            this.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());

            // Each quadrant gets the same look: a WhiteSmoke list inside a 1-pixel DimGray border.
            ic1 = new System.Windows.Controls.ItemsControl() { Background = System.Windows.Media.Brushes.WhiteSmoke };

            // The top quadrants put the list above the header, so the header sits against the
            // horizontal centre line.
            ch1 = new ContextHeader(){Text = "Navigate", ContextOrder = ContextOrder.O1};
            sp1 = new System.Windows.Controls.StackPanel() 
            { 
                Margin = new System.Windows.Thickness(0), 
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom, 
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Children = 
                { 
                    new System.Windows.Controls.Border() 
                    { 
                        BorderThickness = new System.Windows.Thickness(1), 
                        BorderBrush = System.Windows.Media.Brushes.DimGray, 
                        Child = ic1
                    },
                    ch1
                }
            };
            
            // sp1 keeps the default row 0 and column 0 and is aligned bottom-right to meet the
            // centre.
            this.Children.Add(sp1);

            ic2 = new System.Windows.Controls.ItemsControl() { Background = System.Windows.Media.Brushes.WhiteSmoke };

            // Quadrant 2's 1-pixel left margin leaves a gap against quadrant 1 along the vertical
            // centre line.
            ch2 = new ContextHeader(){Text = "Add", ContextOrder = ContextOrder.O2};
            sp2 = new System.Windows.Controls.StackPanel() 
            { 
                Margin = new System.Windows.Thickness(1,0,0,0), 
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom, 
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Children = 
                { 
                    new System.Windows.Controls.Border() 
                    { 
                        BorderThickness = new System.Windows.Thickness(1), 
                        BorderBrush = System.Windows.Media.Brushes.DimGray, 
                        Child = ic2
                    }, 
                    ch2
                }
            };
            
            sp2.SetValue(Grid.ColumnProperty, 1);
            this.Children.Add(sp2);

            ic3 = new System.Windows.Controls.ItemsControl() { Background = System.Windows.Media.Brushes.WhiteSmoke };

            ch3 = new ContextHeader(){Text = "Modify", ContextOrder = ContextOrder.O3};
            // The bottom quadrants put the header first, so it too sits against the horizontal
            // centre line. The 1-pixel left and top margins keep the gaps around the centre.
            sp3 = new System.Windows.Controls.StackPanel() 
            { 
                Margin = new System.Windows.Thickness(1,1,0,0), 
                VerticalAlignment = System.Windows.VerticalAlignment.Top, 
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Children = 
                { 
                    ch3, 
                    new System.Windows.Controls.Border() 
                    { 
                        BorderThickness = new System.Windows.Thickness(1), 
                        BorderBrush = System.Windows.Media.Brushes.DimGray, 
                        Child = ic3
                    }
                }
            };
            
            // Row 1, column 1: the bottom-right cell.
            sp3.SetValue(Grid.ColumnProperty, 1);
            sp3.SetValue(Grid.RowProperty, 1);
            this.Children.Add(sp3);

            ic4 = new System.Windows.Controls.ItemsControl() { Background = System.Windows.Media.Brushes.WhiteSmoke };

            ch4 = new ContextHeader(){Text = "View", ContextOrder = ContextOrder.O4};
            sp4 = new System.Windows.Controls.StackPanel() 
            { 
                Margin = new System.Windows.Thickness(0,1,0,0), 
                VerticalAlignment = System.Windows.VerticalAlignment.Top, 
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                Children = 
                { 
                    ch4, 
                    new System.Windows.Controls.Border() 
                    { 
                        BorderThickness = new System.Windows.Thickness(1), 
                        BorderBrush = System.Windows.Media.Brushes.DimGray, 
                        Child = ic4
                    }
                }
            };
            
            // Row 1 with the default column 0: the bottom-left cell. Its 1-pixel top margin
            // matches quadrant 3.
            sp4.SetValue(Grid.RowProperty, 1);
            this.Children.Add(sp4);

            // All quadrants start dimmed. The hover handlers below raise them to full opacity.
            sp1.Opacity = 0.6; sp2.Opacity = 0.6; sp3.Opacity = 0.6; sp4.Opacity = 0.6;

            // One pair of handlers serves all four panels, because they act on the sender rather
            // than on sp1.
            sp1.MouseEnter += new System.Windows.Input.MouseEventHandler(sp1_MouseEnter); 
            sp2.MouseEnter += new System.Windows.Input.MouseEventHandler(sp1_MouseEnter); 
            sp3.MouseEnter += new System.Windows.Input.MouseEventHandler(sp1_MouseEnter); 
            sp4.MouseEnter += new System.Windows.Input.MouseEventHandler(sp1_MouseEnter);
            sp1.MouseLeave += new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);
            sp2.MouseLeave += new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);
            sp3.MouseLeave += new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);
            sp4.MouseLeave += new System.Windows.Input.MouseEventHandler(sp1_MouseLeave);
        }

        /// <summary>
        /// Restores the dimmed 0.6 opacity of whichever panel raised the event.
        /// </summary>
        private void sp1_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (sender as System.Windows.FrameworkElement).Opacity = 0.6;
        }

        /// <summary>
        /// Shows whichever panel raised the event at full opacity.
        /// </summary>
        private void sp1_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (sender as System.Windows.FrameworkElement).Opacity = 1;
        }

        /// <summary>
        /// Moves the parent Popup left by the wider of the two left-column lists (ic1, ic4) and up
        /// by the taller of the two top-row lists (ic1, ic2). This brings the grid's centre toward
        /// the popup's placement point. The headers' sizes are not included.
        /// </summary>
        private void ic1_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.Parent is System.Windows.Controls.Primitives.Popup)
            {
                // For example, with ic4 120 wide and ic1 100 wide, HorizontalOffset = -120 - 3 - 0
                // = -123.
                if (ic4.ActualWidth > ic1.ActualWidth)
                {
                    (this.Parent as System.Windows.Controls.Primitives.Popup).HorizontalOffset = ic4.ActualWidth * -1 - 3 - 0;
                }
                else
                {
                    (this.Parent as System.Windows.Controls.Primitives.Popup).HorizontalOffset = ic1.ActualWidth * -1 - 3 - 0;
                }

                // For example, with ic2 80 high and ic1 60 high, VerticalOffset = -80 - 3 - 16 =
                // -99. Equal heights use ic1.
                if (ic2.ActualHeight > ic1.ActualHeight)
                {
                    (this.Parent as System.Windows.Controls.Primitives.Popup).VerticalOffset = ic2.ActualHeight * -1 - 3 - 16;
                }
                else
                {
                    (this.Parent as System.Windows.Controls.Primitives.Popup).VerticalOffset = ic1.ActualHeight * -1 - 3 - 16;
                }
            }
        }
    }
}
