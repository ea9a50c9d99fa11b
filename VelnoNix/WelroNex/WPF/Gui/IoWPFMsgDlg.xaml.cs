/*
 * A modal message dialog that shows a header and a message. InfoType picks an animated gradient
 * for the title bar, and DialogType picks which of the Ok, Cancel, Yes and No buttons are made
 * visible. Ok and Yes set DialogResult to true; No and Cancel set it to false. The static ShowDlg
 * overloads build a dialog and show it with ShowDialog.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WelroNex.WPF.Gui
{
  public partial class IoWPFMsgDlg : IoWPFGlassWnd
  {
    #region Enums
    public enum InfoType : sbyte
    {
      Hard, Medium, Light, Info
    }

    public enum DialogType : sbyte
    {
      OkCancel, YesNo, YesNoCancel, Ok
    }
    #endregion Enums

    #region Public Properties
    private string msgHeader;
    public string MsgHeader
    {
      get { return msgHeader; }
      // One value feeds the window title, the title label and the backing field.
      set { msgHeader = value; Title = value; lTitle.Content = value; }
    }

    private string msgText;
    public string MsgText
    {
      get { return msgText; }
      set { msgText = value; lMessage.Text = value; }
    }
    #endregion Public Properties

    #region Constructors
    /// <summary>
    /// init must run before the property setters because InitializeComponent creates lTitle and
    /// lMessage, which the setters write to.
    /// </summary>
    public IoWPFMsgDlg(string header, string text, InfoType infoType, DialogType dialogType)
    {
      init(infoType, dialogType);

      MsgHeader = header;
      MsgText = text;
    }

    public IoWPFMsgDlg(string header, string text, InfoType infoType)
    {
      init(infoType, DialogType.OkCancel);

      MsgHeader = header;
      MsgText = text;
    }

    public IoWPFMsgDlg(string header, string text)
    {
      init(InfoType.Hard, DialogType.OkCancel);

      MsgHeader = header;
      MsgText = text;
    }

    /// <summary>
    /// Header and text stay null unless they are set afterwards.
    /// </summary>
    public IoWPFMsgDlg()
    {
      init(InfoType.Hard, DialogType.OkCancel);
    }

    private void init(InfoType infoType, DialogType dialogType)
    {
      InitializeComponent();

      lTitle.Background = getBrush(infoType);

      // Buttons are only ever made visible here, never hidden; a DialogType value outside the four
      // named members throws.
      switch (dialogType)
      {
        case DialogType.OkCancel:
          BtnOk.Visibility = Visibility.Visible;
          BtnCancel.Visibility = Visibility.Visible;
          break;
        case DialogType.YesNo:
          BtnYes.Visibility = Visibility.Visible;
          BtnNo.Visibility = Visibility.Visible;
          break;
        case DialogType.YesNoCancel:
          BtnYes.Visibility = Visibility.Visible;
          BtnNo.Visibility = Visibility.Visible;
          BtnCancel.Visibility = Visibility.Visible;
          break;
        case DialogType.Ok:
          BtnOk.Visibility = Visibility.Visible;
          break;
        default:
          throw new ArgumentOutOfRangeException("dialogType");
      }
      WindowStartupLocation = WindowStartupLocation.CenterScreen;
    }
    #endregion Constructors

    #region Button Events
    private void BtnOk_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Setting DialogResult also closes the window; the catch swallows the
        // InvalidOperationException WPF raises when the window was opened with Show rather than
        // ShowDialog.
        DialogResult = true;
      }
      catch { }
    }

    private void BtnYes_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        DialogResult = true;
      }
      catch { }
    }

    private void BtnNo_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        DialogResult = false;
      }
      catch { }
    }

    private void BtnCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        DialogResult = false;
      }
      catch { }
    }
    #endregion Button Events

    #region Miscellaneous
    protected override int OnRemoveWindowStyles()
    {
      return 13107200;
    }
    #endregion Miscellaneous

    #region Specific Gradient Brush
    /// <summary>
    /// A new, unfrozen brush is built on each call so that its stops can be animated. Colour1 and
    /// colour2 alternate over four stops. Each stop moves 2 units in 5 s and stays 1 apart from the
    /// next, then repeats from the start. At 2.5 s the offsets are −1, 0, 1 and 2, so the axis runs
    /// from colour2 at 0 to colour1 at 1. The default case yields semi-transparent greys for
    /// undefined enum values.
    /// </summary>
    static private Brush getBrush(InfoType infotype)
    {
      var gr = new LinearGradientBrush();
      Color clrGroup1, clrGroup2;
      switch (infotype)
      {
        case InfoType.Hard:
          clrGroup1 = Color.FromArgb(255, 157, 3, 0);
          clrGroup2 = Color.FromArgb(255, 255, 3, 0);
          break;
        case InfoType.Medium:
          clrGroup1 = Color.FromArgb(255, 135, 103, 19);
          clrGroup2 = Color.FromArgb(255, 255, 202, 0);
          break;
        case InfoType.Light:
          clrGroup1 = Color.FromArgb(255, 61, 118, 21);
          clrGroup2 = Color.FromArgb(255, 96, 255, 0);
          break;
        case InfoType.Info:
          clrGroup1 = Color.FromArgb(255, 22, 104, 124);
          clrGroup2 = Color.FromArgb(255, 0, 198, 255);
          break;
        default:
          clrGroup1 = Color.FromArgb(204, 16, 16, 16);
          clrGroup2 = Color.FromArgb(170, 80, 80, 80);
          break;
      }

      // These starting offsets are replaced by the animations' From values once the animations
      // begin.
      var gs1 = new GradientStop(clrGroup1, -0.5);
      var gs2 = new GradientStop(clrGroup2, 0.0);

      var gs3 = new GradientStop(clrGroup1, 0.5);
      var gs4 = new GradientStop(clrGroup2, 1.0);

      var dga1 = new DoubleAnimation(-2, 0, new Duration(TimeSpan.FromSeconds(5))) { RepeatBehavior = RepeatBehavior.Forever };
      gs1.BeginAnimation(GradientStop.OffsetProperty, dga1);

      var dga2 = new DoubleAnimation(-1, 1, new Duration(TimeSpan.FromSeconds(5))) { RepeatBehavior = RepeatBehavior.Forever };
      gs2.BeginAnimation(GradientStop.OffsetProperty, dga2);

      var dga3 = new DoubleAnimation(0, 2, new Duration(TimeSpan.FromSeconds(5))) { RepeatBehavior = RepeatBehavior.Forever };
      gs3.BeginAnimation(GradientStop.OffsetProperty, dga3);

      var dga4 = new DoubleAnimation(1, 3, new Duration(TimeSpan.FromSeconds(5))) { RepeatBehavior = RepeatBehavior.Forever };
      gs4.BeginAnimation(GradientStop.OffsetProperty, dga4);

      gr.GradientStops.Add(gs1);
      gr.GradientStops.Add(gs2);

      gr.GradientStops.Add(gs3);
      gr.GradientStops.Add(gs4);

      // The axis runs from above the top-left corner to the bottom-right corner, which slants the
      // bands.
      gr.StartPoint = new Point(0, -1);
      gr.EndPoint = new Point(1, 1);
      return gr;
    }
    #endregion Specific Gradient Brush

    #region Static Fkt for Popup
    /// <summary>
    /// Unlike the parameterless and two-argument constructors, which default to Hard and OkCancel,
    /// this overload uses Medium and Ok only.
    /// </summary>
    public static bool? ShowDlg(string header, string text)
    {
      return ShowDlg(header, text, InfoType.Medium, DialogType.Ok);
    }

    public static bool? ShowDlg(string header, string text, InfoType infoType)
    {
      return ShowDlg(header, text, infoType, DialogType.Ok);
    }

    public static bool? ShowDlg(string header, string text, InfoType infoType, DialogType dialogType)
    {
      var dlg = new IoWPFMsgDlg(header, text, infoType, dialogType);
      return dlg.ShowDialog();
    }
    #endregion Static Fkt for Popup
  }
}
