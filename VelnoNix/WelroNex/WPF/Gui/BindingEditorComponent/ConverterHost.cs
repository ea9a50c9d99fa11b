/*
 * Hosts a converter as a 20 by 20 draggable square on a link in a binding editor. Setting Assembly
 * creates a converter object, and rendering either lets that object draw or shows the fallback
 * image. Pressing the mouse captures it and records where the square was grabbed. Moving with the
 * left button held then rewrites the public Offset and invalidates linkVisual. Hovering toggles
 * linkVisual.IsActive and animates the shared shadow's depth between 2 and 4.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using WelroNex.WPF.Gfx.Animation;
using WelroNex.WPF.Gui.Interfaces;
using WelroNex.WPF.Utils;
using System.Windows.Media.Imaging;

namespace WelroNex.WPF.Gui.BindingEditorComponent
{
  public class ConverterHost : Control, IBoxSelectable
  {
    public Point Offset = new Point(0, 0);
    private Point mousePosition = new Point(0, 0);
    private LinkVisual linkVisual;
    private DrawingContext dc;
    private Assembly assembly;
    private bool isSelected;
    public DropShadowEffect shadow = new DropShadowEffect()
    {
      Color = Colors.Black,
      Opacity = 0.5,
      ShadowDepth = 2,
    };
    public OuterGlowBitmapEffect glow = new OuterGlowBitmapEffect()
    {
      GlowColor = Colors.Red,
      Opacity = 1.0,
      GlowSize = 4,
    };
    private static Pen pen = new Pen(Brushes.SteelBlue, 1);
    private static Pen penSelected = new Pen(IoWPFPreferences.ColorSelected, 1);

    public Assembly Assembly
    {
      get { return assembly; }
      set
      {
        this.assembly = value;
        if (value != null)
        {
          // Single throws unless exactly one type in the assembly has ConverterCore as its direct
          // BaseType; deeper subclasses do not count. Activator needs that type to have a public
          // parameterless constructor.
          ConverterCore = Activator.CreateInstance(value.GetTypes().Single(p => p.BaseType == typeof(ConverterCore))) as ConverterCore;
        }
        else
          ConverterCore = null;
      }
    }

    public ConverterCore ConverterCore { get; set; }
    public bool IsSelected
    {
      get { return isSelected; }
      set
      {
        // Returning early on an unchanged value avoids a redraw when selection is set repeatedly,
        // for example during box selection.
        if (value == isSelected)
          return;
        isSelected = value;
        InvalidateVisual();
      }
    }

    public BitmapImage image;

    public ConverterHost(LinkVisual linkVisual)
    {
      this.linkVisual = linkVisual;
      Width = 20;
      Height = 20;
      Effect = shadow;
    }

    public void Redraw()
    {
      InvalidateVisual();
    }

    protected override void OnRender(DrawingContext dc)
    {
      base.OnRender(dc);

      dc.DrawRectangle(Brushes.Yellow, (IsSelected) ? penSelected : pen, new Rect(0, 0, 20, 20));

      // With no assembly, the image field is drawn inset 4 units on each side, at 12 by 12 inside
      // the square.
      if (assembly == null)
      {
        dc.DrawImage(image, new Rect(4, 4, 12, 12));
        return;
      }

      // ConverterCore is public and settable, but the Assembly setter creates it whenever a
      // non-null assembly is assigned, which is the case on this path.
      ConverterCore.DrawConverter(dc);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      linkVisual.IsActive = true;
      IoAnimationUtils.CreateDoubleAnimation(shadow, DropShadowEffect.ShadowDepthProperty, 2, 4, .5, false);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      linkVisual.IsActive = false;
      IoAnimationUtils.CreateDoubleAnimation(shadow, DropShadowEffect.ShadowDepthProperty, 4, 2, .5, false);
    }

    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
      Mouse.Capture(this, CaptureMode.Element);
      // Stores the grab point relative to the current Offset. Example: pointer at (50,30) in
      // linkVisual coordinates with Offset (40,20) gives (10,10); a later move to (70,35) sets
      // Offset to (60,25), so the grabbed spot stays under the pointer.
      mousePosition = new Point(e.GetPosition(linkVisual).X - Offset.X, e.GetPosition(linkVisual).Y - Offset.Y);
      WPFUtils.UpdateZOrder(linkVisual.BindingEditor.Canvas, linkVisual, true);
    }

    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
      base.OnMouseUp(e);
      // Capturing with CaptureMode.None releases the capture taken on mouse down.
      Mouse.Capture(this, CaptureMode.None);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      // Mouse capture keeps these moves arriving even when the pointer leaves the 20 by 20 square.
      if (e.LeftButton == MouseButtonState.Pressed)
      {
        Offset = new Point(e.GetPosition(linkVisual).X - mousePosition.X, e.GetPosition(linkVisual).Y - mousePosition.Y);
        linkVisual.InvalidateVisual();
      }
    }

    public void SetSelection(bool selected)
    {
      IsSelected = selected;
    }
  }
}
