/*
 * Shows a topmost, screen-centred message window whose colors follow a severity level. Each
 * constructor runs init first, which loads the layout, writes a default header and text, and
 * paints every part with a dark and a bright color picked by the level. The public properties then
 * replace the header and text in both field and label. Stripes along the top and bottom use
 * GetHatchBrush, an animated tiled brush, scrolling in opposite directions. The two buttons set
 * DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace WelroNex.WPF.Gui
{
   public partial class IoWpfMsgDlgCrysis : Window
   {
      public enum InfoType : sbyte
      {
         Hard = 0,
         Medium = 1,
         Light = 2,
         Info = 3,
      }

      private string msgHeader;
      private string msgText;

      public string MsgHeader
      {
         get { return msgHeader; }
         set
         {
            msgHeader = value;
            // Writes straight into the named label, so the setter works only after init has run
            // InitializeComponent.
            Header.Content = value;
         }
      }

      public string MsgText
      {
         get { return msgText; }
         set
         {
            msgText = value;
            Info.Text = value;
         }
      }

      public IoWpfMsgDlgCrysis(string header, string text, InfoType infoType)
      {
         init(infoType);
         MsgHeader = header;
         MsgText = text;
      }

      /// <summary>
      /// Uses the Hard level when none is given; the parameterless constructor also keeps init's
      /// default header and text.
      /// </summary>
      public IoWpfMsgDlgCrysis(string header, string text)
      {
         init(InfoType.Hard);
         MsgHeader = header;
         MsgText = text;
      }

      public IoWpfMsgDlgCrysis()
      {
         init(InfoType.Hard);
      }

      private void init(InfoType pitch)
      {
         InitializeComponent();
         WindowStartupLocation = WindowStartupLocation.CenterScreen;

         RectTop.Stroke = null;
         RectBottom.Stroke = null;
         Header.Content = "Deploy Failed";
         Info.Text = "There was an error during Deploy Process.";

         // Yellow remains only for a level outside the four named ones, such as a cast number.
         Color color1 = Colors.Yellow;
         Color color2 = Colors.Yellow;
         if (pitch == InfoType.Hard)
         {
            // color1 becomes the background and color2 the border, text, outline and stripe color;
            // for Hard that is dark red (157, 3, 0) behind bright red (255, 3, 0).
            color1 = Color.FromArgb(255, 157, 3, 0);
            color2 = Color.FromArgb(255, 255, 3, 0);
         }

         if (pitch == InfoType.Medium)
         {
            color1 = Color.FromArgb(255, 135, 103, 19);
            color2 = Color.FromArgb(255, 255, 202, 0);
         }

         if (pitch == InfoType.Light)
         {
            color1 = Color.FromArgb(255, 61, 118, 21);
            color2 = Color.FromArgb(255, 96, 255, 0);
         }

         if (pitch == InfoType.Info)
         {
            color1 = Color.FromArgb(255, 22, 104, 124);
            color2 = Color.FromArgb(255, 0, 198, 255);
         }

         // The top and bottom stripes get opposite scroll directions.
         RectTop.Fill = GetHatchBrush(color2, Colors.Red, false);
         RectBottom.Fill = GetHatchBrush(color2, Colors.Red, true);
         Background = new SolidColorBrush(color1);
         BorderBrush = new SolidColorBrush(color2);
         Foreground = new SolidColorBrush(color2);
         P1.Stroke = new SolidColorBrush(color2);
         P2.Stroke = new SolidColorBrush(color2);
         R1.Fill = new SolidColorBrush(color2);
         R2.Fill = new SolidColorBrush(color2);
         R3.Fill = new SolidColorBrush(color2);

         Topmost = true;
         Info.Foreground = new SolidColorBrush(color2);
         // Info ignores the mouse, so clicks pass through to what lies beneath it.
         Info.IsHitTestVisible = false;
      }

      private void BtnOk_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            // Setting DialogResult closes a window opened with ShowDialog; otherwise it throws,
            // and the empty catch leaves the window open.
            DialogResult = true;
         }
         catch
         {
         }
      }

      private void BtnNOk_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            DialogResult = false;
         }
         catch
         {
         }
      }

      /// <summary>
      /// Builds a 20 by 20 tiled brush from two skewed 10 by 30 stripes of baseColor whose
      /// horizontal offsets animate without end, so the stripes seem to slide.
      /// </summary>
      public static VisualBrush GetHatchBrush(Color baseColor, Color overlayColor, bool reverse)
      {
         overlayColor.A = 150;
         Canvas canvas = new Canvas();
         Rectangle rect = new Rectangle();
         rect.Width = 20;
         rect.Height = 20;
         rect.Margin = new Thickness(0, 0, 0, 0);
         rect.Fill = new SolidColorBrush(baseColor);
         rect.Stroke = null;

         Rectangle rect1 = new Rectangle();
         rect1.Margin = new Thickness(-20, 0, 0, 0);
         rect1.Width = 10;
         rect1.Height = 30;
         rect1.Fill = new SolidColorBrush(baseColor);
         // Skews by -45 degrees about (10, 15), the stripe's centre, turning it into a diagonal
         // band.
         Transform trans1 = new SkewTransform(-45, 0, 10, 15);
         Transform trans2 = new TranslateTransform(0, 0);
         TransformGroup trans3 = new TransformGroup();
         trans3.Children.Add(trans1);
         trans3.Children.Add(trans2);
         rect1.RenderTransform = trans3;
         canvas.Children.Add(rect1);

         Rectangle rect2 = new Rectangle();
         rect2.Margin = new Thickness(-20, 0, 0, 0);
         rect2.Width = 10;
         rect2.Height = 30;
         rect2.Fill = new SolidColorBrush(baseColor);
         Transform trans4 = new SkewTransform(-45, 0, 10, 15);
         Transform trans5 = new TranslateTransform(0, 0);
         TransformGroup trans6 = new TransformGroup();
         trans6.Children.Add(trans4);
         trans6.Children.Add(trans5);
         rect2.RenderTransform = trans6;
         canvas.Children.Add(rect2);

         if (reverse)
         {
            // Both stripes move 20 units per 0.75 s, one tile width, and stay 20 apart, so each
            // restart shows the same picture. Reversed, one goes from 10 to 30 and the other from
            // -10 to 10.
            DoubleAnimation daX2 = new DoubleAnimation(10, 30, TimeSpan.FromSeconds(0.75));
            daX2.AutoReverse = false;
            daX2.RepeatBehavior = RepeatBehavior.Forever;

            DoubleAnimation daX1 = new DoubleAnimation(-10, 10, TimeSpan.FromSeconds(0.75));
            daX1.AutoReverse = false;
            daX1.RepeatBehavior = RepeatBehavior.Forever;

            trans2.BeginAnimation(TranslateTransform.XProperty, daX2);
            trans5.BeginAnimation(TranslateTransform.XProperty, daX1);
         }
         else
         {
            DoubleAnimation daX2 = new DoubleAnimation(30, 10, TimeSpan.FromSeconds(0.75));
            daX2.AutoReverse = false;
            daX2.RepeatBehavior = RepeatBehavior.Forever;

            DoubleAnimation daX1 = new DoubleAnimation(10, -10, TimeSpan.FromSeconds(0.75));
            daX1.AutoReverse = false;
            daX1.RepeatBehavior = RepeatBehavior.Forever;

            trans2.BeginAnimation(TranslateTransform.XProperty, daX2);
            trans5.BeginAnimation(TranslateTransform.XProperty, daX1);
         }

         // Viewbox and viewport are both 20 by 20 in absolute units, so the canvas is sampled one
         // to one and repeated across the filled shape.
         VisualBrush dm3 = new VisualBrush();
         dm3.Viewport = new Rect(0, 0, 20, 20);
         dm3.ViewportUnits = BrushMappingMode.Absolute;
         dm3.Viewbox = new Rect(0, 0, 20, 20);
         dm3.ViewboxUnits = BrushMappingMode.Absolute;
         dm3.TileMode = TileMode.Tile;
         dm3.Visual = canvas;
         return dm3;
      }
   }
}
