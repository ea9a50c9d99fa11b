/*
 * Shows an image value in a field item: the constructor puts one Image into Content, and
 * OnSetValue updates its Source only when the value is an ImageSource, leaving other values
 * unshown.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace WelroNex.WPF.Gui.EntityList
{
   public class ImageFieldItem : FieldItemCore, IStringHighlightable
   {

      public readonly Image Image;

      public string FoundHighlight { set { } }
      public string Text
      {
         get { return ""; }
      }

      public ImageFieldItem()
      {
         Image = new Image();
         this.Content = Image;
      }

      public override void OnSetValue(object value)
      {
         base.OnSetValue(value);

         if (!(value is ImageSource)) return;

         Image.Source = value as ImageSource;
      }
   }
}
