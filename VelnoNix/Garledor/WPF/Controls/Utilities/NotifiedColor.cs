/*
 * Holds one color as both a WPF Color and its four byte channels, keeping the two views in step
 * and raising change notifications for bindings. Setting a single channel updates that byte inside
 * the stored Color and reports both the channel and "Color". Setting Color copies all four
 * channels out and reports every property. The constructors go through the Color setter, so each
 * starts with channels matching its color.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace Garledor.WPF.Controls.Utilities
{
    /// <summary>
    /// Simple data class holding a color.
    /// This class implements INotifyPropertyChanged
    /// for properties on the Color.
    /// </summary>
    public class NotifiedColor : INotifyPropertyChanged
    {
        private byte a = 255;
        private byte r;
        private byte g;
        private byte b;
        /// <summary>
        /// Opaque black matches the field defaults above (alpha 255, others 0), so both views agree
        /// before any setter runs.
        /// </summary>
        private Color color = Color.FromArgb(255, 0x00, 0x00, 0x00);

        public NotifiedColor() { }

        public NotifiedColor(Color color)
        {
            Color = color;
        }

        public NotifiedColor(byte r, byte g, byte b)
        {
            // FromRgb gives alpha 255, so this matches the four-byte constructor with a = 255.
            Color = Color.FromRgb(r, g, b);
        }

        public NotifiedColor(byte a, byte r, byte g, byte b)
        {
            Color = Color.FromArgb(a, r, g, b);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null; the check skips raising it, as happens during
            // construction.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        public byte A
        {
            get { return this.a; }
            set
            {
                this.a = value;
                // The color field is a struct held directly, so assigning its A changes the stored
                // value in place.
                this.color.A = a;
                OnPropertyChanged("A");
                OnPropertyChanged("Color");
            }
        }

        public byte R
        {
            get { return this.r; }
            set
            {
                this.r = value;
                this.color.R = r;
                OnPropertyChanged("R");
                OnPropertyChanged("Color");
            }
        }

        public byte G
        {
            get { return this.g; }
            set
            {
                this.g = value;
                this.color.G = g;
                OnPropertyChanged("G");
                OnPropertyChanged("Color");
            }
        }

        public byte B
        {
            get { return this.b; }
            set
            {
                this.b = value;
                this.color.B = b;
                OnPropertyChanged("B");
                OnPropertyChanged("Color");
            }
        }

        public Color Color
        {
            get { return this.color; }
            set
            {
                this.color = value;
                this.a = this.color.A;
                this.r = this.color.R;
                this.g = this.color.G;
                this.b = this.color.B;
                // Any channel may differ after a whole-color assignment, so all four names are
                // raised before "Color".
                OnPropertyChanged("A");
                OnPropertyChanged("R");
                OnPropertyChanged("G");
                OnPropertyChanged("B");
                OnPropertyChanged("Color");
            }
        }
    }
}
