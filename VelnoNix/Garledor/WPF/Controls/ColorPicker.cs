/*
 * Shows a color-choosing control whose SelectedColor is a mutable NotifiedColor object owned by
 * the control, with InitialColor seeding that object's Color. The constructor gives each instance
 * its own NotifiedColor. After that, only its Color changes: through the InitialColor change
 * callback, or when the Loaded event copies InitialColor across. The Loaded copy also covers the
 * case where InitialColor kept its black default and no callback ever fired.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Garledor.WPF.Controls.Utilities;

namespace Garledor.WPF.Controls
{
  public class ColorPicker : Control
  {
    #region InitialColor Dependency Property
    public static readonly DependencyProperty InitialColorProperty =
        DependencyProperty.Register("InitialColor", typeof(Color), typeof(ColorPicker), new UIPropertyMetadata(Color.FromRgb(0, 0, 0), OnInitialColorChanged));
    public Color InitialColor
    {
      get
      {
        return (Color)GetValue(InitialColorProperty);
      }
      set
      {
        SetValue(InitialColorProperty, value);
      }
    }

    private static void OnInitialColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      ColorPicker notifiedColorControl = o as ColorPicker;
      if (notifiedColorControl != null)
      {
        notifiedColorControl.OnInitialColorChanged((Color)e.OldValue, (Color)e.NewValue);
      }
    }

    /// <summary>
    /// Writes into the existing NotifiedColor instead of replacing it, so anything bound to
    /// SelectedColor keeps the same instance.
    /// </summary>
    protected virtual void OnInitialColorChanged(Color oldValue, Color newValue)
    {
      SelectedColor.Color = newValue;
    }

    #endregion

    #region SelectedColor Dependency Property
    /// <summary>
    /// Each ColorPicker sets its own NotifiedColor in its constructor; the metadata default is shared.
    /// </summary>
    public static readonly DependencyProperty SelectedColorProperty =
        DependencyProperty.Register("SelectedColor", typeof(NotifiedColor), typeof(ColorPicker), new UIPropertyMetadata(new NotifiedColor()));
    public NotifiedColor SelectedColor
    {
      get
      {
        return (NotifiedColor)GetValue(SelectedColorProperty);
      }
      private set
      {
        SetValue(SelectedColorProperty, value);
      }
    }
    #endregion


    #region Constructor
    public ColorPicker()
    {
      this.Loaded += new RoutedEventHandler(OnColorPickerLoaded);
      SelectedColor = new NotifiedColor();
    }

    /// <summary>
    /// Loaded can fire again when the control re-enters the visual tree, and each time it copies
    /// InitialColor over the color currently selected.
    /// </summary>
    private void OnColorPickerLoaded(object sender, RoutedEventArgs e)
    {
      SelectedColor.Color = InitialColor;
    }
    #endregion

    #region Construction-Initializer
    static ColorPicker()
    {
      // Makes WPF look up a default style keyed by this type instead of using Control's.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
    }
    #endregion
  }
}
