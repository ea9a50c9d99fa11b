/*
 * Loads images from the assembly's Resources folder and caches them by file name, so repeated
 * requests for one name return the same frozen BitmapImage.
 */
using System;
using System.Collections;
using System.Windows.Media.Imaging;

namespace SyviTia
{
	public class App
	{
		private static Hashtable imageCache = new Hashtable();
		
		public static BitmapImage CreateBitmapImage(string fileName)
		{
			if (imageCache.ContainsKey(fileName))
			{
				return imageCache[fileName] as BitmapImage;
			}

			var image = new BitmapImage(new Uri("pack://application:,,,/SyviTia;component/Resources/" + fileName, UriKind.RelativeOrAbsolute));
			// Frozen, the cached image can be read from any thread.
			image.Freeze();

			imageCache.Add(fileName, image);

			return image;
		}
	}
}
