using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace WelroNex.WPF.Gui.ContextMenus
{
  /// <summary>
  /// Panel of action controls hosted in a Popup; clicking an action or pressing the mouse outside
  /// the panel closes that popup.
  /// </summary>
  public class SmartActionPopup : Grid, IDisposable
  {
    #region Fields
    private IInputElement host;
    private ObservableCollection<FrameworkElement> items = new ObservableCollection<FrameworkElement>();
    private ItemsControl ActionItems = new ItemsControl() { Margin = new Thickness(0, 0, 0, 0), VerticalAlignment = VerticalAlignment.Stretch, HorizontalAlignment = HorizontalAlignment.Stretch };
    #endregion Fields

    #region Properties
    /// <summary>
    /// Gets or sets the visual element to which the popup will be anchored.
    /// </summary>
    public UIElement PlacementTarget { get; set; }

    /// <summary>
    /// Gets or sets a value that indicates the distance the popup is displayed away from its target along the vertical axis.
    /// </summary>
    public double VerticalOffset { get; set; }

    /// <summary>
    /// Gets or sets a value that indicates the distance the popup is displayed away from its target along the horizontal axis.
    /// </summary>
    public double HorizontalOffset { get; set; }

    /// <summary>
    /// Gets or sets the area relative to the parent control that is used to position a popup.
    /// </summary>
    public Rect PlacementRectangle { get; set; }

    /// <summary>
    /// Gets or sets the placement behavior if the popup could be repositioned onscreen.
    /// </summary>
    public PlacementMode Placement { get; set; }

    /// <summary>
    /// Gets or sets the value indicating where the popup is closed. 
    /// </summary>
    public bool StaysOpen { get; set; }

    /// <summary>
    /// Gets or sets an entry point to externally update the positioning of the <see cref="T:System.Windows.Controls.Primitives.Popup" />.
    /// </summary>
    public CustomPopupPlacementCallback CustomPopupPlacementCallback { get; set; }

    /// <summary>
    /// Gets or sets a value that indicates whether the popup is currently open.
    /// </summary>
    public bool IsOpen { get; set; }
    public VerticalAlignment VerticalContentAlignment { get; set; }
    public HorizontalAlignment HorizontalContentAlignment { get; set; }
    #endregion Properties


    #region Methods
    /// <summary>
    /// Items are removed one at a time so each removal raises CollectionChanged with OldItems and
    /// detaches its click handler; Clear would raise a reset without OldItems.
    /// </summary>
    public virtual void Dispose()
    {
      while (Items.Count > 0)
        Items.RemoveAt(0);

      // Disposes any element still in the inner list that implements IDisposable.
      ActionItems.Items.OfType<IDisposable>().ToList().ForEach(p => p.Dispose());
      // Must match the registration made in the constructor, otherwise the main window keeps a
      // reference to this panel.
      Mouse.RemovePreviewMouseDownHandler(Application.Current.MainWindow, mdw);
      items.CollectionChanged -= items_CollectionChanged;
    }
    #endregion Methods


    #region Properties
    public IInputElement Host
    {
      get { return host; }
      set { host = value; }
    }

    public ObservableCollection<FrameworkElement> Items
    {
      get { return items; }
      set { items.CollectionChanged -= items_CollectionChanged; items = value; items.CollectionChanged += items_CollectionChanged; }
    }
    #endregion Properties


    #region Constructors
    public SmartActionPopup()
    {
      this.Children.Add(ActionItems);
      this.Margin = new Thickness(9);
      this.Effect = shadowEffect;
      // Needs Application.Current and its MainWindow at construction; mouse presses anywhere in
      // that window reach mdw.
      Mouse.AddPreviewMouseDownHandler(Application.Current.MainWindow, mdw);
      items.CollectionChanged += items_CollectionChanged;
    }

    private void items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // A Reset carries no old items, so every shown item is passed as old.
      registerItems(ActionItems, e.NewItems, e.Action == NotifyCollectionChangedAction.Reset ? ActionItems.Items.Cast<object>().ToList() : e.OldItems);
    }

    /// <summary>
    /// Old items are detached before new ones are added; an element can have only one logical
    /// parent, so a new item is first removed from its current parent.
    /// </summary>
    void registerItems(ItemsControl ic, IList newItems, IList oldItems)
    {
      if (oldItems != null)
      {
        foreach (var oldItem in oldItems)
        {
          var control = oldItem as IoWPFControl;
          if (control != null)
            control.Click -= SmartActionPopup_Click;
          ic.Items.Remove(oldItem);
        }
      }
      if (newItems != null)
      {
        foreach (var newItem in newItems)
        {
          // That current parent must be an ItemsControl, any other parent makes the cast throw.
          if (((FrameworkElement)newItem).Parent != null)
            ((ItemsControl)((FrameworkElement)newItem).Parent).Items.Remove(newItem);
          ic.Items.Add(newItem);
          var control = newItem as IoWPFControl;
          if (control != null)
          {
            // An explicit CommandTarget is kept; otherwise Host as it is at this moment is used,
            // and changing Host later does not update items already added.
            if (control.CommandTarget == null)
              control.CommandTarget = Host;
            control.Click += SmartActionPopup_Click;
          }
        }
      }
    }

    void SmartActionPopup_Click(object sender, RoutedEventArgs e)
    {
      // Does nothing when the panel is not the child of a Popup.
      if (this.Parent is Popup)
        ((Popup)this.Parent).IsOpen = false;
    }

    void mdw(object sender, MouseButtonEventArgs e)
    {
      var p = e.GetPosition(this);
      // Points on the edge count as inside; only a press strictly outside the panel closes it.
      if (p.X < 0 || p.Y < 0 || p.X > this.ActualWidth || p.Y > this.ActualHeight)
      {
        var popup = this.Parent as Popup;
        if (popup == null) return;
        popup.IsOpen = false;
      }
    }
    #endregion Constructors

    #region Popup Methods
    public static void Open(SmartActionPopup smartActionPopup, UIElement host)
    {
      Open(smartActionPopup, host, 0, 0);
    }

    /// <summary>
    /// Creates a new Popup on every call; the given panel is disposed when that popup closes, so a
    /// closed panel should not be opened again.
    /// </summary>
    public static void Open(SmartActionPopup smartActionPopup, UIElement host, double offsetX, double offsetY)
    {
      var popup = new Popup();
      // CreateRootPopup binds the popup's placement properties to the same-named properties of the
      // child, which is why this class declares them; the values set below replace those bindings.
      Popup.CreateRootPopup(popup, smartActionPopup);
      popup.Child = smartActionPopup;
      if (host != null)
      {
        popup.PlacementTarget = host;
        popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
      }
      else popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;
      popup.PopupAnimation = PopupAnimation.Fade;
      popup.StaysOpen = false;
      popup.AllowsTransparency = true;
      // Offsets are added to whatever offset the popup already holds.
      popup.HorizontalOffset += offsetX;
      popup.VerticalOffset += offsetY;
      popup.Closed += new EventHandler(popup_Closed);
      popup.Opened += popup_Opened;
      popup.IsOpen = true;
    }

    static void popup_Opened(object sender, EventArgs e)
    {
      var popup = sender as Popup;
      if (popup == null) return;
      // Set again once open, so a press outside the popup still closes it.
      popup.StaysOpen = false;
    }

    static void popup_Closed(object sender, EventArgs e)
    {
      var popup = sender as Popup;
      if (popup == null) return;
      ((IDisposable)((Popup)sender).Child).Dispose();
      popup.Closed -= popup_Closed;
      popup.Opened -= popup_Opened;
    }
    #endregion Popup Methods

    #region Rendering
    /// <summary>
    /// Frozen so single instances can be shared by every panel.
    /// </summary>
    static readonly DropShadowEffect shadowEffect = new DropShadowEffect { Color = Colors.LightGray, Direction = -45, BlurRadius = 10, ShadowDepth = 2 }.GetAsFrozen() as DropShadowEffect;
    static readonly SolidColorBrush bkgBrush = new SolidColorBrush(Color.FromArgb(127, 0, 0, 0)).GetAsFrozen() as SolidColorBrush;
    static readonly Pen bkgPen = new Pen(new SolidColorBrush(Color.FromArgb(127, 0, 0, 0)).GetAsFrozen() as SolidColorBrush, 1).GetAsFrozen() as Pen;

    protected override void OnRender(DrawingContext dc)
    {
      // The background extends 5 px past each edge, within the 9 px margin; e.g. a 100 x 40 panel
      // gets a 110 x 50 rectangle at (-5, -5). Drawn before the base so children appear on top.
      dc.DrawRoundedRectangle(bkgBrush, bkgPen, new Rect(-5, -5, this.ActualWidth + 10, this.ActualHeight + 10), 9, 9);
      base.OnRender(dc);
    }
    #endregion Rendering
  }
}
