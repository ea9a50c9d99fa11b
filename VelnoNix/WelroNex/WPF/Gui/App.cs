using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Resources;
using System.Windows.Media.Imaging;

namespace WelroNex.WPF.Gui
{
	/// <summary>
	/// WPF App Resources class, for assigning and creating images when called.
	/// We want the DLL to work without the main application to have the Gui DLL assigned, sort of independant + packed.
	/// </summary>
	class App      
    {
        /// <summary>
        /// Cache keyed by file name. Entries are never removed, so each image is loaded once per
        /// process.
        /// </summary>
        static Hashtable imageCache = new Hashtable();
        public static BitmapImage CreateBitmapImage(string fileName)
        {
            if (imageCache.ContainsKey(fileName))
                return (imageCache[fileName] as BitmapImage);

            // Pack URI into this assembly's own Resources folder, so the image resolves whichever
            // application hosts the library.
            var uri = new Uri("pack://application:,,,/VelnoNix;component/Resources/" + fileName, UriKind.RelativeOrAbsolute);
            var img = new BitmapImage(uri);

            // Frozen before caching so the shared image is immutable and usable from any thread.
            img.Freeze();
            imageCache.Add(fileName, img);

            return img;
        }
    }
}
