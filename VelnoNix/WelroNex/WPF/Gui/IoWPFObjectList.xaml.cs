/*
 * Shows a scrollable list of IoWPFControl items, each placed inside a group panel built from its
 * GroupId, with a quick-search filter, click and Ctrl selection, and optional A-Z regrouping. Add,
 * Remove, Clear and initList keep Items, groups and the visual tree in step. Add numbers the item,
 * addItem attaches the click handler and finds or creates its group through createGroup, and
 * QuickSearch re-applies the stored search string. createGroup turns backslash-separated ids into
 * nested group panels, and all of them are kept in the flat groups list. Selection lives both in
 * SelectedControls and in each item's Selected flag, and clicks and Ctrl+A raise SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace WelroNex.WPF.Gui
{

    /// <summary>
    /// IoWPFObjectList - A stackpanel inside a ScrollViewer
    /// All items can be selected or dragged
    /// If an item has a group name it will automatically be grouped with others from the same id, groups are expandable
    /// </summary>
    public partial class IoWPFObjectList : Grid
    {
        #region Data

        /// <summary>
        /// Points at the scroll viewer from the XAML. init assigns it in the constructor, and the
        /// LeftScrollbar setter writes its style, so it must be set before that setter runs.
        /// </summary>
        public ScrollViewer ListScrollViewer;
        /// <summary>
        /// Every item in insertion order. Index values hold the positions the items had when they
        /// were added. initList can replace this list with the caller's own list.
        /// </summary>
        public List<IoWPFControl> Items = new List<IoWPFControl>();
        /// <summary>
        /// The items currently selected. The selection methods set each item's Selected flag at the
        /// same time as they change this list.
        /// </summary>
        public List<IoWPFControl> SelectedControls = new List<IoWPFControl>();
        /// <summary>
        /// All group panels, nested ones included, as one flat list. createGroup looks up existing
        /// groups here by their cleaned GroupID.
        /// </summary>
        public List<IIoWPFGroupPanel> groups = new List<IIoWPFGroupPanel>();

        private bool leftScrollbar;
        private bool isDrawBorder;
        private bool testData;
        private bool itemsMultiSelectOnClick;
        private bool isDrawGroupImages;
        private int columns = 1;
        private string quickSearchString = "";
        private bool itemsMultiSelectable = true;
        private bool itemsSelectable = true;
        private bool showSearch = true;
        private bool isDrawGroupsSimple = true;

        /// <summary>
        /// First-letter tables used by groupABC. A text whose lowercase first character is in none
        /// of these tables keeps its current group id.
        /// </summary>
        readonly string[] groupABC1 = { "a", "b", "c", "d", "e", "f", "g", "h" };
        readonly string[] groupABC2 = { "i", "j", "k", "l" };
        readonly string[] groupABC3 = { "m", "n", "o", "p", "q", "r", "s", "t" };
        readonly string[] groupABC4 = { "u", "v", "w", "x", "y", "z" };
        readonly string[] group123 = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };
        #endregion
        #region Events

        /// <summary>
        /// Event that will be fired if an item is selected
        /// </summary>
        public event RoutedEventHandler SelectionChanged;

        #endregion
        #region Public Properties

        /// <summary>
        /// Scrollbar displayed on the left or right of the window
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Category(" IO Design")]
        public bool LeftScrollbar
        {
            get
            {
                return leftScrollbar;
            }
            set
            {
                leftScrollbar = value;
                // True applies the LeftieScrollViewer style from this control's resources. False
                // clears Style, which returns the viewer to its default look.
                if (leftScrollbar)
                {
                    this.ListScrollViewer.Style = this.Resources["LeftieScrollViewer"] as Style;
                }
                else
                {
                    this.ListScrollViewer.Style = null;
                }
            }
        }
        /// <summary>
        /// Draw a colored border around this control
        /// </summary>
        [System.ComponentModel.Category(" IO Design")]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(true)]
        public bool IsDrawBorder
        {
            get
            {
                return isDrawBorder;
            }
            set
            {
                isDrawBorder = value;
                // Invalidating makes OnRender run again, so the border is drawn or dropped.
                this.InvalidateVisual();
            }
        }
        /// <summary>
        /// Some test data to see how this control looks
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Category(" IO Interaction")]
        public bool TestData
        {
            get
            {
                return testData;
            }
            set
            {
                testData = value;
                if (value)
                {
                    // Creates 250 items. (i + 1) / 10 is integer division, so i = 0..8 land in
                    // Test Group 0 (nine items), i = 9..18 land in group 1, and i = 249 is alone
                    // in group 25.
                    for (int i = 0; i < 250; i++)
                    {
                        IoWPFRowItem item = new IoWPFRowItem();
                        item.Text = "Test " + i;
                        item.Height = 18;
                        item.GroupId = "Test Group " + (((i + 1) / 10));
                        item.Dragable = true;
                        item.DragData = item.Text;
                        item.IoImageResources = WelroNex.WPF.Resources.ImageDefinitions.ico_3_color_8x8;
                        Add(item);
                    }
                }
                else{
                    // Turning test data off clears the whole list, including items that other code
                    // added.
                    Clear();
                }
            }
        }
        /// <summary>
        /// The amount of columns in which the items are displayed
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(1)]
        [System.ComponentModel.Category(" IO Interaction")]
        public int Columns
        {
            get
            {
                return columns;
            }
            set
            {
                columns = value;
            }
        }
        /// <summary>
        /// String that is in the quick search
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string QuickSearchString
        {
            get
            {
                return quickSearchString;
            }
            set
            {
                quickSearchString = value;
            }
        }
        /// <summary>
        /// Marks that redraw should be suspended, for when adding a lot of items quickly
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool SuspendRedraw { get; set; }
        /// <summary>
        /// Are you allowed to select more then one item at a time
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category(" IO Interaction")]
        [System.ComponentModel.Browsable(true)]
        public bool ItemsMultiSelectable
        {
            get
            {
                return itemsMultiSelectable;
            }
            set
            {
                itemsMultiSelectable = value;
                // Multi-select implies selectable. Enabling multi-select also enables
                // ItemsSelectable, while disabling it leaves ItemsSelectable unchanged.
                if (value)
                {
                    itemsSelectable = value;
                }
            }
        }
        /// <summary>
        /// Are you allowed to select more then one item at a time, without using CTRL-key
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Category(" IO Interaction")]
        [System.ComponentModel.Browsable(true)]
        public bool ItemsMultiSelectOnClick
        {
            get
            {
                return itemsMultiSelectOnClick;
            }
            set
            {
                itemsMultiSelectOnClick = value;
            }
        }
        /// <summary>
        /// Are you allowed to select an item
        /// </summary>
        [System.ComponentModel.Category(" IO Interaction")]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Browsable(true)]
        public bool ItemsSelectable
        {
            get
            {
                return itemsSelectable;
            }
            set
            {
                itemsSelectable = value;
                // This is the mirror of the ItemsMultiSelectable rule. A list that can't select
                // can't multi-select either, so false clears both flags.
                if (!value)
                {
                    itemsMultiSelectable = value;
                }
            }
        }
        /// <summary>
        /// Shows or hides the search box at the top of the control
        /// </summary>
        [System.ComponentModel.Category(" IO Design")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowSearch
        {
            get
            {
                return showSearch;
            }
            set
            {
                showSearch = value;
                // The search row is either 26 units high or collapsed to zero height. The stored
                // search string is kept either way.
                if (value)
                {
                    this.RowQuickSearch.Height = new GridLength(26);
                }
                else
                {
                    this.RowQuickSearch.Height = new GridLength(0);
                }
            }
        }
        /// <summary>
        /// The simple layout has no boxes around groups, it's simpler
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Category(" IO Design")]
        public bool IsDrawGroupsSimple
        {
            get { return isDrawGroupsSimple; }
            set { isDrawGroupsSimple = value; }
        }
        /// <summary>
        /// Group Headers will have an image
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category(" IO Design")]
        public bool IsDrawGroupImages
        {
            get { return isDrawGroupImages; }
            set { isDrawGroupImages = value; }
        }

        #endregion
        #region Constructor
        public IoWPFObjectList()
        {
            InitializeComponent();
            // The parameterless constructor keeps the search bar visible.
            init(true);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IoWPFObjectList" />class
        /// </summary>
        public IoWPFObjectList(bool showSearchBar)
        {
            InitializeComponent();
            init(showSearchBar);
        }
        private void init(bool showSearchBar)
        {
            ListScrollViewer = listScrollViewer;
            // Removes whatever the XAML put in Container, so only groups added through addItem end
            // up there.
            this.Container.Children.Clear();
            this.KeyDown += new System.Windows.Input.KeyEventHandler(IoWPFObjectList_KeyDown);
            // ShowSearch is only written in order to hide the bar. When the bar should show, the
            // row keeps the height set in the XAML.
            if (!showSearchBar)
            {
                ShowSearch = showSearchBar;
            }
            // A width and height of NaN mean automatic sizing in WPF, so the list takes its size
            // from the layout.
            this.Width = double.NaN;
            this.Height = double.NaN;
        }
        #endregion
        #region Base Functions
        #region Add
        /// <summary>
        /// Add an item
        /// </summary>
        /// <param name="obj">An <see cref="IoWPFControl"/></param>
        public void Add(IoWPFControl obj)
        {
            // Index is the item's position at the moment it is added, 0 for the first item. It is
            // not renumbered when earlier items are removed, so Remove(int) keeps finding the same
            // item.
            Items.Add(obj);
            obj.Index = Items.IndexOf(obj);
            addItem(obj);
            // Re-applying the stored search hides the new item at once if it doesn't match the
            // current filter. It also recounts which groups are visible.
            QuickSearch(quickSearchString);
        }
        #endregion
        #region void Clear()
        /// <summary>
        /// Clear the list
        /// </summary>
        public void Clear()
        {
            // The order matters. Selections are dropped before the items they point to are
            // disposed, and groups are removed before the items inside them. Any exception is
            // swallowed and only written to the console, so the steps already done stay done.
            try
            {
                //Clear selection
                SelectedControls.Clear();

                //Clear groups
                cleanUpGroups();

                //Clear items
                cleanItems();

                // This final sweep removes any children that were neither groups nor items.
                this.Container.Children.Clear();
            }
            catch (Exception)
            {
                Console.WriteLine("Clear IoWPFObjectList ----- FAILED -----");
            }
        }
        /// <summary>
        /// Clears all items from <see cref="Container"/> and <see cref="Items"/>: Disposes, clears events and dijects main content <para/>
        /// </summary>
        private void cleanItems()
        {
            // Items normally sit inside group containers, so this loop only removes items placed
            // directly in Container. ToList takes a copy first because the collection changes
            // during the loop.
            foreach (IoWPFControl item in Container.Children.OfType<IoWPFControl>().ToList())
            {
                Container.Children.Remove(item);
            }
            // Each item is disposed, its content is disposed too when it is disposable, and the
            // click handler from addItem is detached.
            foreach (IoWPFControl item in Items)
            {
                //dijected, clear all events that were added
                item.Dispose();
                //Clear content that is disposeable
                if (item.Content is IDisposable)
                {
                    ((IDisposable)item.Content).Dispose();
                }
                //Clear Events
                item.Click -= obj_Click;
            }
            Items.Clear();
        }
        /// <summary>
        /// Clears all groups from <see cref="Container"/> and <see cref="groups"/>: Disposes, clears events and dijects main content <para/>
        /// </summary>
        private void cleanUpGroups()
        {
            // Only top-level groups are children of Container, and nested groups leave with their
            // parents. Every group, nested or not, is still disposed through the groups list
            // below.
            foreach (IIoWPFGroupPanel item in Container.Children.OfType<IIoWPFGroupPanel>().ToList())
            {
                Container.Children.Remove(item as UIElement);
            }
            foreach (IIoWPFGroupPanel item in groups)
            {
                //dijected, clear all events that were added
                item.Dispose();
            }
            groups.Clear();
        }
        #endregion
        /// <summary>
        /// Removes an object from the list
        /// </summary>
        /// <param name="obj">An object of type IoWPFControl</param>
        public void Remove(IoWPFControl obj)
        {
            // Any exception in the detach steps is swallowed, for example when the item's parent
            // isn't a StackPanel. The item is still removed from Items and SelectedControls
            // afterwards.
            try
            {
                //diject stuff
                obj.Dispose();

                //Clear events
                obj.Click -= obj_Click;
                
                //clear content that is disposable
                if (obj.Content is IDisposable)
                {
                    ((IDisposable)obj.Content).Dispose();
                }
                
                // The parent is the group's container panel. When its last item is removed, that
                // container is collapsed, but the group panel stays in groups, and addItem makes
                // the container visible again on the next add.
                StackPanel parentPanel = (StackPanel)obj.Parent;
                parentPanel.Children.Remove(obj);
                if (parentPanel.Children.Count == 0)
                {
                    parentPanel.Visibility =  Visibility.Collapsed;
                }
            }
            catch
            {
            }
            Items.Remove(obj);
            SelectedControls.Remove(obj);
            QuickSearch(quickSearchString);

        }
        /// <summary>
        /// Removes an object with an id
        /// </summary>
        /// <param name="id">An id of the object in the list</param>
        public void Remove(int id)
        {
            // Compares against the Index given by Add, not the list position. Only the first match
            // is removed, and the break also leaves the loop before Remove changes Items.
            foreach (IoWPFControl obj in Items)
            {
                if (obj.Index == id)
                {
                    Remove(obj);
                    break;
                }
            }
        }
        #region void ExpandGroup(string groupId, bool expand)
        /// <summary>
        /// Expand or Collapse a row group
        /// </summary>
        /// <param name="groupId">An id of an object</param>
        /// <param name="expand">Expand or Collapse</param>
        public void ExpandGroup(string groupId, bool expand)
        {
            // Only direct children of Container are compared, which means top-level groups only.
            // The comparison uses the displayed Text, not GroupID.
            if (this.Container != null)
            {
                foreach (IIoWPFGroupPanel item in Container.Children)
                {
                    if (item.Text == groupId)
                    {
                        item.Expanded = expand;
                    }
                }
            }
        }
        #endregion
        #region void QuickSearch(string search)

        /// <summary>
        /// Quick search in the list
        /// </summary>
        /// <param name="search">String with which to seach</param>
        public void QuickSearch(string search)
        {
            Grid itemGrid;

            // search must not be null, because its Length is read first. A non-empty string
            // filters the list, and an empty one resets everything in the else branch.
            if (search.Length > 0)
            {
                rowQuickSearch.Selected = true;
                foreach (IoWPFControl item in Items)
                {
                    //Search normal item and group
                    if (item.Text.ToLower().Contains(search.ToLower()) || item.GroupId.ToLower().Contains(search.ToLower()))
                    {
                        // Matching is a case-insensitive substring test on Text or GroupId. For
                        // example, searching "ab" shows an item titled "Cable" and any item whose
                        // group id contains "ab". The lowercased search is passed on for
                        // highlighting.
                        item.Visibility = Visibility.Visible;
                        item.FoundHighlight = search.ToLower();
                    }
                    else
                    {
                        item.Visibility = Visibility.Collapsed;
                        item.FoundHighlight = "";
                    }

                    // When an item's content is a Grid, its labels are searched too. A matching
                    // label makes the item visible even if Text and GroupId didn't match, but a
                    // label that doesn't match never hides the item.
                    itemGrid = item.Content as Grid;
                    if (itemGrid != null)
                    {
                        foreach (IoWPFControlLabel innerItem in itemGrid.Children.OfType<IoWPFControlLabel>().Where(p => p.Content != null))
                        {
                            if (innerItem.Content.ToString().ToLower().Contains(search.ToLower()))
                            {
                                item.Visibility = Visibility.Visible;
                                innerItem.FoundHighlight = search.ToLower();
                            }
                            else
                            {
                                innerItem.FoundHighlight = "";
                            }
                        }
                    }
                }
                //Search Groups
                if (this.Container != null)
                {
                    // Clears the forced flags left from the previous search before any group is
                    // examined.
                    groups.ForEach(p => p.IsForceVisibility = false);
                    foreach (IIoWPFGroupPanel group in groups)
                    {
                        // Groups that a nested match of this search has forced visible are skipped, so they are
                        // not collapsed for holding no direct visible items.
                        if (!group.IsForceVisibility)
                        {
                            // Expands the group so its matches can be seen, then counts only the
                            // visible item children directly inside it; nested group panels are
                            // not counted. For example, a group holding one visible item and one
                            // collapsed item stays shown.
                            group.Expanded = true;
                            int itemsVisible = 0;
                            foreach (IoWPFControl item in group.Container.Children.OfType<IoWPFControl>())
                            {
                                if (item.Visibility == Visibility.Visible)
                                {
                                    itemsVisible++;
                                }
                            }
                            if (itemsVisible == 0)
                            {
                                group.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                group.Visibility = Visibility.Visible;
                            }
                            // A shown group makes all its ancestors visible and marks them as
                            // forced. createGroup adds a nested group to groups before creating
                            // its parent, so a child is often handled first and its parent is then
                            // skipped. If the parent came earlier and was collapsed for lack of
                            // direct items, this step still makes it visible.
                            if (group.Visibility == Visibility.Visible)
                            {
                                ensureGroupVisible(group);
                            }
                        }
                    }
                }
            }
            else
            {
                rowQuickSearch.Selected = false;
                // Clearing the search shows every item and removes all highlights. Any Expanded
                // states set while searching stay as they are.
                foreach (IoWPFControl item in Items)
                {
                    item.Visibility = Visibility.Visible;
                    item.FoundHighlight = "";
                    itemGrid = item.Content as Grid;
                    if (itemGrid != null)
                    {
                        foreach (IoWPFControlLabel innerItem in itemGrid.Children.OfType<IoWPFControlLabel>().Where(p => p.Content != null))
                        {
                            innerItem.FoundHighlight = "";
                        }
                    }
                }

                // Every group, nested ones included, is shown again and loses its forced flag.
                foreach (IIoWPFGroupPanel group in groups)
                {
                    group.Visibility = Visibility.Visible;
                    group.IsForceVisibility = false;
                }
            }
        }
        /// <summary>
        /// Makes all parent groups of a group visible and forces their visibility
        /// </summary>
        /// <param name="group"></param>
        private static void ensureGroupVisible(IIoWPFGroupPanel group)
        {
            // Walks up the logical Parent chain to the root. The first parent is the container
            // panel of the enclosing group, so panels between groups are passed over and only
            // group panels are changed.
            FrameworkElement parent = group.Parent as FrameworkElement;
            while (parent != null)
            {
                if (parent is IIoWPFGroupPanel)
                {
                    parent.Visibility = Visibility.Visible;
                    ((IIoWPFGroupPanel)parent).IsForceVisibility = true;
                }
                parent = parent.Parent as FrameworkElement;
            }
        }
        #endregion
        #region Selections
        /// <summary>
        /// Removes selection from all items
        /// </summary>
        public void ClearSelections()
        {
            // Clears the flag on each listed item, then on every item in Items as well. That way a
            // Selected flag that was set outside SelectedControls is also cleared.
            for (int i = 0; i < SelectedControls.Count; i++)
            {
                IoWPFControl ogo = SelectedControls[i];
                if (ogo != null)
                {
                    ogo.Selected = false;
                }
            }
            SelectedControls.Clear();
            foreach (IoWPFControl item in Items)
            {
                item.Selected = false;
            }
        }
        /// <summary>
        /// Selects an item, no need to clear selections as multiselect defaults to false
        /// </summary>
        /// <param name="item">An object of type IoWPFControl</param>
        public void Select(IoWPFControl item)
        {
            // Adds the item to the current selection without clearing the others.
            Select(item, false);
        }
        /// <summary>
        /// Selects an item
        /// </summary>
        /// <param name="item">An object of type IoWPFControl</param> 
        /// <param name="clearAll">Clears all other selections</param>
        public void Select(IoWPFControl item, bool clearAll)
        {
            // SelectionChanged is not raised by either Select overload. Only the click handler and
            // the Ctrl+A handler raise it.
            if (clearAll)
            {
                ClearSelections();
            }
            item.Selected = true;
            SelectedControls.Add(item);
        }
        #endregion

        #endregion

        #region Main Stuff

        #region IoWPFObjectList Drawing

        IIoWPFGroupPanel createGroup(string groupId, string text, Panel parent, IoWPFControl obj)
        {
            // Cleans the id. "Folder" is removed wherever it appears, then leading spaces, a
            // colon, more spaces, and a leading and trailing backslash are trimmed. For example,
            // "Folder: A\B" becomes "A\B".
            groupId = groupId.Replace("Folder", "");
            groupId = groupId.TrimStart(' ');
            groupId = groupId.TrimStart(':');
            groupId = groupId.TrimStart(' ');
            groupId = groupId.TrimStart("\\".ToCharArray()[0]);
            groupId = groupId.TrimEnd("\\".ToCharArray()[0]);
            // Each of these steps starts again from the cleaned groupId, so text ends up equal to
            // the cleaned id.
            text = groupId.Replace("Folder", "");
            text = groupId.TrimStart(' ');
            text = groupId.TrimStart(':');
            text = groupId.TrimStart(' ');
            text = groupId.TrimStart("\\".ToCharArray()[0]);
            text = groupId.TrimEnd("\\".ToCharArray()[0]);
            // A group that already has the same cleaned id is returned as it is, so repeated or
            // shared parent ids use one panel.
            foreach(var control in groups.Where(p=> p.GroupID == groupId))
            {
                return control;        
            }

            // The simple and boxed layouts build a group the same way. The boxed layout adds a
            // bottom margin of 4 and has no header image.
            if (isDrawGroupsSimple)
            {
                IoWPFGroupPanelSimple group = new IoWPFGroupPanelSimple();
                group.Text = text;
                group.GroupID = groupId;
                group.btnGroupHeader.TextAlignment = TextAlignment.Left;
                // The group is registered before its parents are created further down. In groups,
                // a new nested group therefore comes before any ancestor it creates.
                groups.Add(group);

                if (isDrawGroupImages)
                {
                    // The header shows the image from obj.Tag1 at a height of 16 when Tag1 is a
                    // BitmapSource. Next to it, the item's uncleaned GroupId appears in white,
                    // replacing the header text.
                    Grid header = new Grid();
                    header.Children.Add(new System.Windows.Controls.Image() { Source = obj.Tag1 as System.Windows.Media.Imaging.BitmapSource, Height = 16, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(16, 0, 0, 0) });
                    //system label
                    header.Children.Add(new Label() { Content = obj.GroupId, Margin = new Thickness(42, 0, 0, 0), Padding = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left, FontSize = 10, FontFamily = IoWPFPreferences.fontBold.FontFamily, FontWeight = IoWPFPreferences.fontBold.Weight, FontStretch = IoWPFPreferences.fontBold.Stretch, FontStyle = IoWPFPreferences.fontBold.Style, Foreground = Brushes.White });
                    group.btnGroupHeader.OverrideBackground = true;
                    group.btnGroupHeader.Content = header;
                    group.btnGroupHeader.Text = "";
                    group.btnGroupHeader.brushBkg = IoWPFPreferences.ColorFormBkg;
                }

                // Handles a nested id. For "A\B\C", the split gives A, B and C, and the loop
                // builds "A\B\" with tab 2, so the text is indented by 16 and shows "C". "A\B" is
                // then found or created recursively, and this group is inserted at the top of that
                // parent's container. Only top-level groups are added to parent itself.
                if (groupId.Contains("\\"))
                {
                    string newGroupId = "";
                    {
                        string[] stringSeparators = new string[] { "\\" };
                        string[] result;
                        result = groupId.Split(stringSeparators, StringSplitOptions.None);
                        int tab = 0;
                        for (int i = 0; i < result.Length - 1; i++)
                        {
                            newGroupId = newGroupId + result[i] + "\\";
                            tab = i + 1;
                        }
                        group.TextOffset = tab * 8;
                        group.Text = result[result.Length - 1];
                        newGroupId = newGroupId.TrimEnd("\\".ToCharArray()[0]);
                        createGroup(newGroupId, result[result.Length - 1], parent, obj).Container.Children.Insert(0, group);
                    }
                }
                else
                {
                    parent.Children.Add(group);
                }
                return group;
            }
            else
            {
                IoWPFGroupPanel group = new IoWPFGroupPanel();
                group.Margin = new Thickness(0,0,0,4);
                group.Text = text;
                group.GroupID = groupId;
                group.btnGroupHeader.TextAlignment = TextAlignment.Left;
                groups.Add(group);

                // Uses the same nesting as the simple layout. The parts before the last backslash
                // name the parent group, and each level indents the text by 8 more.
                if (groupId.Contains("\\"))
                {
                    string newGroupId = "";
                    {
                        string[] stringSeparators = new string[] { "\\" };
                        string[] result;
                        result = groupId.Split(stringSeparators, StringSplitOptions.None);
                        int tab = 0;
                        for (int i = 0; i < result.Length - 1; i++)
                        {
                            newGroupId = newGroupId + result[i] + "\\";
                            tab = i + 1;
                        }
                        group.TextOffset = tab * 8;
                        group.Text = result[result.Length - 1];
                        newGroupId = newGroupId.TrimEnd("\\".ToCharArray()[0]);
                        createGroup(newGroupId, result[result.Length - 1], parent, obj).Container.Children.Insert(0, group);
                    }
                }
                else
                {
                    parent.Children.Add(group);
                }
                return group;
            }

        }

        #endregion

        #region addObject
        void addItem(IoWPFControl obj)
        {
            // Removing the handler before adding it keeps exactly one handler, even when an item
            // is added again, as initList does.
            obj.Click -= obj_Click;
            obj.Click += new RoutedEventHandler(obj_Click);

            // The count compares the uncleaned GroupId, while groups store cleaned ids. For an id
            // like "Folder: X", this branch runs every time, and createGroup then returns the
            // existing group by its cleaned id.
            if (groups.Count(p => p.GroupID == obj.GroupId) == 0)
            {
                IIoWPFGroupPanel groupContainer = createGroup(obj.GroupId, obj.GroupId, Container, obj);
                groupContainer.Container.Children.Add(obj);
                groupContainer.Container.Visibility = Visibility.Visible;
            }
            else
            {
                // An exact match on the uncleaned id goes straight to that group's container.
                // Adding an item also makes a container visible again after Remove collapsed it.
                foreach (IIoWPFGroupPanel group in groups)
                {
                    if (group.GroupID == obj.GroupId)
                    {
                        group.Container.Children.Add(obj);
                        group.Container.Visibility = Visibility.Visible;
                        break;
                    }
                }
            }

        }
        #endregion
        #endregion
        /// <summary>
        /// Initialize the list with a list of IoWPFControls
        /// </summary>
        /// <param name="obj">An list of IoWPFControls</param>
        public void initList(List<IoWPFControl> obj)
        {
            //Remove parent
            for (int i = 0; i < Items.Count; i++)
            {
                ((StackPanel)Items[i].Parent).Children.Remove(Items[i]);
            }
            // The given list becomes Items; its controls are only re-parented into fresh groups. The
            // old groups are dropped without being disposed.
            Container.Children.Clear();
            // Dropping the groups lets addItem rebuild the tree from each item's current GroupId.
            groups.Clear();
            // With null, the old items have already been detached and the view is empty, but Items
            // still holds the old list.
            if (obj == null)
            {
                return;
            }
            // Items now refers to the caller's list object itself, so later changes to either one
            // show in both.
            Items = obj;
            for (int i = 0; i < obj.Count; i++)
            {
                // Items are re-added without going through Add, so their Index values stay as they
                // were. addItem attaches the obj_Click handler once, and the current search is not
                // re-applied.
                addItem(obj[i]);
            }
        }

        /// <summary>
        /// Groups the items by ABC order
        /// </summary>
        public void groupABC()
        {
            // Saves each current id in groupIdOrig so groupOrig can restore it. The new group is
            // chosen by the lowercase first letter: "Zebra" goes to U-Z and "7up" to 0-9, while
            // empty text or a first character such as "_" keeps the current id.
            foreach (UIElement item in Items)
            {
                IoWPFControl p = item as IoWPFControl;
                if (p != null)
                {
                    p.groupIdOrig = p.GroupId;
                    if (p.Text.Length > 0)
                    {
                        string bla = p.Text.Substring(0, 1).ToLower();
                        foreach (string ok in groupABC1)
                        {
                            if (bla == ok)
                            {
                                p.GroupId = "A-H";
                                break;
                            }
                        }
                        foreach (string ok in groupABC2)
                        {
                            if (bla == ok)
                            {
                                p.GroupId = "I-L";
                                break;
                            }
                        }
                        foreach (string ok in groupABC3)
                        {
                            if (bla == ok)
                            {
                                p.GroupId = "M-T";
                                break;
                            }
                        }
                        foreach (string ok in groupABC4)
                        {
                            if (bla == ok)
                            {
                                p.GroupId = "U-Z";
                                break;
                            }
                        }
                        foreach (string ok in group123)
                        {
                            if (bla == ok)
                            {
                                p.GroupId = "0-9";
                                break;
                            }
                        }
                    }
                }
            }
            // Rebuilds the groups from the new ids. initList first detaches the items from the old
            // groups.
            initList(Items);
        }
        /// <summary>
        /// Group Items by there group Id in the groups
        /// </summary>
        public void groupOrig()
        {
            // Restores the ids that groupABC saved in groupIdOrig. The ABC toggle button calls
            // these two methods in turn.
            foreach (IoWPFControl p in Items)
            {
                if (p != null)
                {
                    p.GroupId = p.groupIdOrig;
                }
            }
            initList(Items);
        }

        #region Events
        void IoWPFObjectList_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers is compared for equality, so only Ctrl on its own counts and Ctrl+Shift+A
            // does nothing. Each item is added to SelectedControls and flagged, and
            // SelectionChanged fires once with null arguments.
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                foreach (IoWPFControl obj in Items)
                {
                    SelectedControls.Add(obj);
                    obj.Selected = true;
                }
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, null);
                }

            }
        }
        void obj_Click(object sender, RoutedEventArgs e)
        {
            // addItem attaches this handler to every item. When selection is turned off, clicks
            // are ignored completely.
            if (!ItemsSelectable)
            {
                return;
            }
            IoWPFControl selectedOgo = sender as IoWPFControl;
            if (selectedOgo == null)
            {
                return;
            }
            // A Ctrl-click on an unselected item adds it and raises SelectionChanged, while a
            // Ctrl-click on an already selected item does nothing. When ItemsMultiSelectable is
            // off, a Ctrl-click falls through to the normal click rules below.
            if (Keyboard.Modifiers == ModifierKeys.Control && ItemsMultiSelectable)
            {
                if (SelectedControls.Contains((IoWPFControl)sender) == false)
                {
                    SelectedControls.Add((IoWPFControl)sender);
                    selectedOgo.Selected = true;
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, null);
                    }
                }
            }
            else
            {
                // In click-to-toggle mode the item's flag is flipped. The item is removed first
                // and added back only if it is now selected, so it is listed at most once.
                if (ItemsMultiSelectOnClick)
                {
                    selectedOgo.Selected = selectedOgo.Selected == false ? true : false;
                    SelectedControls.Remove(selectedOgo);
                    if (selectedOgo.Selected)
                    {
                        SelectedControls.Add(selectedOgo);
                    }
                }
                else
                {
                    // On a plain click every other item is unselected, and then only this item is
                    // selected.
                    ClearSelections();

                    selectedOgo.Selected = true;
                    SelectedControls.Add((IoWPFControl)sender);
                }



                // Fires after both a toggle and a plain click, even when a plain click hits the
                // only selected item again.
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, null);
                }
            }
        }

        private void btnGroupABC_Click(object sender, RoutedEventArgs e)
        {
            // Flips the button's Selected flag and acts on the new value. Selected means ABC
            // grouping, and unselected restores the saved ids.
            bool b = btnGroupABC.Selected = btnGroupABC.Selected == false ? true : false;
            if (b)
            {
                groupABC();
            }
            else
            {
                groupOrig();
            }
        }

        private void tbQuickSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stores the text so that Add and Remove can re-apply the same filter later.
            quickSearchString = tbQuickSearch.Text;
            QuickSearch(quickSearchString);
        }

        #endregion
        protected override void  OnRender(System.Windows.Media.DrawingContext dc)
        {
 	         base.OnRender(dc);
             // Draws a 1-unit outline around the control's bounds in the form background colour.
             // The IsDrawBorder setter invalidates the visual so that this runs again.
             if (IsDrawBorder)
             {
                 dc.DrawRectangeStorke(new Rect(0, 0, ActualWidth, ActualHeight), IoWPFPreferences.ColorFormBkg, 1);
             }
        }

        private void btnExpand_Click(object sender, RoutedEventArgs e)
        {
            // Only top-level groups are expanded; nested groups keep their own Expanded state.
            foreach(IIoWPFGroupPanel groupPanel in Container.Children.OfType<IIoWPFGroupPanel>())
            {
                groupPanel.Expanded = true;
            }
        }

        private void btnCollapse_Click(object sender, RoutedEventArgs e)
        {
            // As with expanding, only top-level groups collapse.
            foreach (IIoWPFGroupPanel groupPanel in Container.Children.OfType<IIoWPFGroupPanel>())
            {
                groupPanel.Expanded = false;
            }
        }
    }
}
