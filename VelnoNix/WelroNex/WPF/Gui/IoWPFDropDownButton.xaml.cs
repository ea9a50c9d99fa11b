/*
 * A button with an attached drop part. A click on the drop part marks both parts selected, gets a
 * dropdown window and shows it on screen just below the drop part. When that window reports a
 * selection, both parts are unselected, focus returns to the main button, the window's sender is
 * stored as SelectedObject and SelectionChanged is raised.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WelroNex.WPF.Gui.ContextMenus;

namespace WelroNex.WPF.Gui
{
  /// <summary>
  /// Interaction logic for IoWPFDropDownButton.xaml
  /// </summary>
  [DefaultEvent("OnCreateForm")]
  public partial class IoWPFDropDownButton : IoWPFButton
  {
    #region Events
    public event RoutedEventHandler SelectionChanged;
    public event RoutedEventHandler OnCreateForm;
    public event RoutedEventHandler OnCreatedForm;
    #endregion Events

    #region Properties

    /// <summary>
    /// Gets or sets the DataObj.
    /// Assigns a new data object to DataObj
    /// </summary>
    public object DataObj { get; set; }

    /// <summary>
    /// Gets or sets the selected object.
    /// Assigns a new object to SelectedObj
    /// </summary>
    public object SelectedObject { get; set; }

    /// <summary>
    /// Gets or sets the dropdown Window.
    /// Assigns a new dropdown Window
    /// </summary>
    public IoWPFDropDownWnd DropDownForm { get; set; }
    #endregion

    #region Constructors
    public IoWPFDropDownButton()
    {
      InitializeComponent();

      selectable = true;
      btnDropDown.selectable = true;
      // The drop part cannot take keyboard focus, so focus stays on the main button.
      btnDropDown.Focusable = false;
    }
    #endregion Constructors

    #region Eventhandling
    private void btnDropDown_Click(object sender, RoutedEventArgs e)
    {
      Selected = true;
      btnDropDown.Selected = true;

      var tmpDropDownForm = OpenDropForm();
      if (tmpDropDownForm != null)
      {
        // Converts the drop part's top-left margin to screen coordinates and moves it down by the
        // drop part's height, so the window opens under it.
        var p = this.PointToScreen(new Point(btnDropDown.Margin.Left, btnDropDown.Margin.Top));
        p.Y += btnDropDown.ActualHeight;
        tmpDropDownForm.OnSelection += new RoutedEventHandler(tmpDropDownForm_OnSelection);
        tmpDropDownForm.Show();
        // The location is assigned after Show.
        tmpDropDownForm.Location = p;
        // Subscribers receive the opened window as sender and null event args.
        if (OnCreatedForm != null) OnCreatedForm(tmpDropDownForm, null);
      }
    }

    /// <summary>
    /// When OnCreateForm has handlers, they must assign DropDownForm; that property is returned
    /// either way, so whatever value it holds at that point, including null, decides whether a
    /// window opens. Without handlers a new IoWPFStdDropDownWnd is created on each call.
    /// </summary>
    internal virtual IoWPFDropDownWnd OpenDropForm()
    {
      if (OnCreateForm != null)
        OnCreateForm(this, null);
      else
        DropDownForm = new IoWPFStdDropDownWnd();

      return DropDownForm;
    }

    private void tmpDropDownForm_OnSelection(object sender, RoutedEventArgs e)
    {
      Selected = false;
      btnDropDown.Selected = false;
      Focus();
      SelectedObject = sender;
      if (SelectionChanged != null) SelectionChanged(this, null);
    }
    #endregion Eventhandling

    #region Methods

    /// <summary>
    /// Only the text is applied to the button.
    /// </summary>
    public virtual void SetSelection(String text, BitmapSource image)
    {
      Text = text;
    }

    #endregion Methods
  }
}
