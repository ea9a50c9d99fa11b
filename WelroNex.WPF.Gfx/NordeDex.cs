/*
 * Makes new frozen Bgra32 bitmaps from a source bitmap. Each method copies the pixels into a byte
 * array, changes channels in place and rebuilds the image at the same size and DPI. Freezing lets
 * the results be shared across threads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WelroNex.WPF.Gfx
{
    public class NordeDex
    {
        /// <summary>
        /// Flips B, G and R and leaves alpha unchanged, so 200 becomes 55. Reads the source as four
        /// bytes per pixel in B, G, R, A order, and returns a frozen Bgra32 image at the source's DPI.
        /// </summary>
        public static BitmapSource InvertImage(BitmapSource image)
        {
            byte[] pixels = new byte[image.PixelWidth * image.PixelHeight * 4];
            image.CopyPixels(pixels, image.PixelWidth * 4, 0);

            // i steps only over pixel starts, so i + 3 never runs past the end of the array.
            for (int i = 0; i < pixels.Length - 2; i += 4)
            {
                pixels[i + 0] = (byte)(255 - pixels[i + 0]);    // B
                pixels[i + 1] = (byte)(255 - pixels[i + 1]);    // G
                pixels[i + 2] = (byte)(255 - pixels[i + 2]);    // R
            }

            BitmapSource bitmap = BitmapSource.Create(image.PixelWidth, image.PixelHeight, image.DpiX, image.DpiY, PixelFormats.Bgra32, null, pixels, image.PixelWidth * 4);
            bitmap.Freeze();

            return bitmap;
        }

        /// <summary>
        /// Every pixel takes the given colour but keeps its own alpha, so the image's shape stays
        /// and only its colour changes. The colour's own alpha is ignored.
        /// </summary>
        public static BitmapSource ReColorImage(BitmapSource image, Color color)
        {
            byte r = color.R;
            byte g = color.G;
            byte b = color.B;

            byte[] pixels = new byte[image.PixelWidth * image.PixelHeight * 4];
            image.CopyPixels(pixels, image.PixelWidth * 4, 0);

            for (int i = 0; i < pixels.Length - 2; i += 4)
            {
                pixels[i + 0] = b;    // B
                pixels[i + 1] = g;    // G
                pixels[i + 2] = r;    // R
            }

            BitmapSource bitmap = BitmapSource.Create(image.PixelWidth, image.PixelHeight, image.DpiX, image.DpiY, PixelFormats.Bgra32, null, pixels, image.PixelWidth * 4);
            bitmap.Freeze();

            return bitmap;
        }

        /// <summary>
        /// Scales alpha by power and truncates. Example: 255 with power 0.3 gives 76.5, which is
        /// stored as 76. The colour bytes are left as read.
        /// </summary>
        public static BitmapSource SetImageAlpha(BitmapSource image, double power)
        {
            byte[] pixels = new byte[image.PixelWidth * image.PixelHeight * 4];
            image.CopyPixels(pixels, image.PixelWidth * 4, 0);

            for (int i = 0; i < pixels.Length - 2; i += 4)
            {
                pixels[i + 3] = (byte)(pixels[i + 3] * power);  // A
            }

            BitmapSource bitmap = BitmapSource.Create(image.PixelWidth, image.PixelHeight, image.DpiX, image.DpiY, PixelFormats.Bgra32, null, pixels, image.PixelWidth * 4);
            bitmap.Freeze();

            return bitmap;
        }
    }
}
