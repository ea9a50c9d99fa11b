/*
 * Draws and reads a colour picker's saturation/value square for one hue colour: top-left is white,
 * top-right is the hue, and the bottom row runs to black. GetColorMap renders that square as an
 * image. GetColor uses the same formula at a single point to say which colour lies there.
 * GetPosition works the other way, turning a colour into its hue and its point on the square.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garledor.WPF.Controls.Utilities
{
	internal class ColorMapData
	{
		public ColorMapData()
		{
		}

		public Image GetColorMap(Color hColor, int width, int height)
		{
			PixelFormat _format = PixelFormats.Rgb24;
			// Rgb24 takes 3 bytes per pixel, so a 100-pixel row gives a stride of 300 with no
			// padding.
			int _stride = width * _format.BitsPerPixel / 8;
			byte[] _pixels = new byte[_stride * height];
 
			// Both counters start at -1 because the row check and the x step run before the first
			// pixel is written.
			int _x = -1;
			int _y = -1;

			Color vColor = Color.FromRgb(0, 0, 0);
			Color eColor = Color.FromRgb(0, 0, 0);
			for (long i = 0; i < _pixels.Length; i += 3)
			{
				// The first byte of each row moves to the next row and works out that row's left
				// and right end colours once.
				if (i % _stride == 0)
				{
					_y++;
					_x = -1;
					double _ry = (double)_y / height;
					// The left edge fades from white at the top to black at the bottom, as
					// 255·(1−y/height).
					vColor.R = (byte)(255 + (_ry * (-255)));
					vColor.G = (byte)(255 + (_ry * (-255)));
					vColor.B = (byte)(255 + (_ry * (-255)));
					
					// The right edge is the hue colour scaled by the same factor, so it also
					// reaches black at the bottom.
					eColor.R = (byte)(hColor.R + (_ry * (-hColor.R)));
					eColor.G = (byte)(hColor.G + (_ry * (-hColor.G)));
					eColor.B = (byte)(hColor.B + (_ry * (-hColor.B)));
				}
				_x++;
				double _rx = (double)_x / width;
				
				// Blends from the left colour to the right colour by x/width and truncates. For
				// example, on row 0 with hue (255,0,0), x=50 of 100 gives G = 255+0.5·(0−255) =
				// 127.
				_pixels[i] = (byte)(vColor.R + (_rx * (eColor.R - vColor.R)));
				_pixels[i + 1] = (byte)(vColor.G + (_rx * (eColor.G - vColor.G)));
				_pixels[i + 2] = (byte)(vColor.B + (_rx * (eColor.B - vColor.B)));
			}

			BitmapSource _bitmapSource = BitmapSource.Create(width, height, 96, 96, _format, null, _pixels, _stride);
			return new Image { Stretch = Stretch.Fill, Source = _bitmapSource };
		}	

		public Color GetColor(Color hColor, Point position, int width, int height)
		{
			Color vColor = Color.FromRgb(0, 0, 0);
			Color eColor = Color.FromRgb(0, 0, 0);
			Color gradientColor = Color.FromRgb(0, 0, 0);
			// Applies the same blend as GetColorMap, but at a fractional position, without
			// building a bitmap.
			double _ry = position.Y / height;
			vColor.R = (byte)(255 + (_ry * (-255)));
			vColor.G = (byte)(255 + (_ry * (-255)));
			vColor.B = (byte)(255 + (_ry * (-255)));

			eColor.R = (byte)(hColor.R + (_ry * (-hColor.R)));
			eColor.G = (byte)(hColor.G + (_ry * (-hColor.G)));
			eColor.B = (byte)(hColor.B + (_ry * (-hColor.B)));

			double _rx = position.X / width;
			gradientColor.R = (byte)(vColor.R + (_rx * (eColor.R - vColor.R)));
			gradientColor.G = (byte)(vColor.G + (_rx * (eColor.G - vColor.G)));
			gradientColor.B = (byte)(vColor.B + (_rx * (eColor.B - vColor.B)));
			return gradientColor;

		}

		public Point GetPosition(out Color hColor, int width, int height, Color selectedColor)
		{
			Point position = new Point();
			HSV hsv  = Rgb2HsvConverter.Rgb2Hsv(selectedColor);
			hColor = Rgb2HsvConverter.H2Rgb(hsv.H);
			// Saturation maps to the horizontal axis, and value maps to the vertical axis
			// inverted, so V=1 sits at the top. This matches GetColor.
			position.X = hsv.S * width;
			position.Y = height - (hsv.V * height);
			return position;
		}
	}
}
