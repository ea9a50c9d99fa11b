/*
 * A WPF color picker surface: a templated border shows a map of shades for the current hue
 * (HColor), and a point on it (Position) picks the color written into the NotifiedColor held in
 * SelectedColor. Mouse drags on the border move the point and recompute the color. Changing the
 * hue redraws the map and recolors from the same point. Assigning or editing SelectedColor maps
 * the color back to a position and hue. The changeSource field guards reentrancy: each handler
 * sets it before writing other properties and returns early when it is already set, so one change
 * does not loop back through the others.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

using Garledor.WPF.Controls.Utilities;

namespace Garledor.WPF.Controls
{
    /// <summary>
    /// The template has to supply a Border with this name; OnApplyTemplate throws when it is
    /// missing.
    /// </summary>
    [TemplatePart(Name = "PART_ImageBorder", Type = typeof(Border))]
    public class ColorMap : Control
    {
        //----------------------------
        // Private
        //----------------------------
        #region Private
        private enum InteractionState
        {
            Idle,
            /// <summary>
            /// Set while the left button is down on the map, so OnColorPropertyChanged leaves
            /// Position and HColor alone while the drag writes the color.
            /// </summary>
            MouseMove
        }

        /// <summary>
        /// Records which change is being propagated; any value but None makes the other change
        /// handlers return early.
        /// </summary>
        private enum ChangeSource
        {
            None,
            SelectedColor,
            Color,
            Position,
            HColor
        }

        /// <summary>
        /// Supplies the map image for a hue, the color at a point and the reverse mapping from a
        /// color to a point and hue, all for the border's integer size.
        /// </summary>
        private ColorMapData colorMapHelper = new ColorMapData();

        private InteractionState interactionState;
        private ChangeSource changeSource;

        /// <summary>
        /// Null until OnApplyTemplate runs; the methods that read its size check it first, and the
        /// mouse handlers are attached only once it is set.
        /// </summary>
        private Border imageBorder;
        #endregion

        //----------------------------
        // Constructors
        //----------------------------
        #region Constructors
        public ColorMap()
        {
            // A size change alters how points map to colors, so the color is reapplied for the new
            // size.
            SizeChanged += OnSizeChanged;
            // Gives each control its own color object rather than the metadata default, which is
            // one instance shared by every ColorMap.
            SelectedColor = new NotifiedColor(255, 255, 255);
        }

        static ColorMap()
        {
            // Makes the control look up its style and template by the ColorMap type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorMap), new FrameworkPropertyMetadata(typeof(ColorMap)));
        }
        #endregion

        //----------------------------
        // Dependency props
        //----------------------------
        #region Dependency props

        //---------------
        // Hue
        //---------------

        public static readonly DependencyProperty HColorProperty = DependencyProperty.Register(
                           "HColor",
                           typeof(Color),
                           typeof(ColorMap),
                              new UIPropertyMetadata(
                                     Color.FromRgb(255, 0, 0),
                                     new PropertyChangedCallback(OnHColorChanged)));



        /// <summary>
        /// The hue the map is drawn for, red (255, 0, 0) by default; changing it redraws the map
        /// and recomputes SelectedColor at the current Position.
        /// </summary>
        public Color HColor
        {
            get { return (Color)this.GetValue(HColorProperty); }
            set { this.SetValue(HColorProperty, value); }
        }



        /// <summary>
        /// Forwards to the virtual instance overload so subclasses can react to the change.
        /// </summary>
        private static void OnHColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorMap = o as ColorMap;
            if (colorMap != null)
            {
                colorMap.OnHColorChanged((Color)e.OldValue, (Color)e.NewValue);
            }
        }



        protected virtual void OnHColorChanged(Color oldValue, Color newValue)
        {
            if (changeSource != ChangeSource.None)
                return;

            // Changing a dependency property from
            // within an event handler is bad style,
            // but we do not have any alternative.
            // Actually, nothing bad should happen here:

            changeSource = ChangeSource.HColor;
            // UpdateColorFromPosition writes SelectedColor.Color, and that notification is ignored
            // because changeSource is still HColor.
            UpdateColorMap();
            UpdateColorFromPosition();
            changeSource = ChangeSource.None;
        }



        //---------------
        // Position
        //---------------

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position",
            typeof(Point),
            typeof(ColorMap),
            new UIPropertyMetadata(
                new Point(0, 0),
                new PropertyChangedCallback(OnPositionChanged)));



        /// <summary>
        /// Point on the map in the border's coordinates; the selected color is read at this point.
        /// </summary>
        public Point Position
        {
            get { return (Point)this.GetValue(PositionProperty); }
            set { this.SetValue(PositionProperty, value); }
        }



        private static void OnPositionChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorMap = o as ColorMap;
            if (colorMap != null)
            {
                colorMap.OnPositionChanged((Point)e.OldValue, (Point)e.NewValue);
            }
        }



        protected virtual void OnPositionChanged(Point oldValue, Point newValue)
        {
            if (changeSource != ChangeSource.None)
                return;

            changeSource = ChangeSource.Position;

            // Only the local copy is clamped, so the color comes from a point inside the map: on a
            // 200×100 border, (250, -5) reads the color at (200, 0), while Position keeps the
            // value that was set.
            newValue = LimitPosition(newValue);
            UpdateColorFromPosition(newValue);

            changeSource = ChangeSource.None;
        }



        //---------------
        // SelectedColor
        //---------------

        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor",
            typeof(NotifiedColor),
            typeof(ColorMap),
            new UIPropertyMetadata(
                new NotifiedColor(255, 255, 255),
                new PropertyChangedCallback(OnSelectedColorChanged)));



        /// <summary>
        /// The color object this map writes into and listens to, so edits to its Color are followed
        /// as well as replacements of the whole object.
        /// </summary>
        public NotifiedColor SelectedColor
        {
            get { return (NotifiedColor)this.GetValue(SelectedColorProperty); }
            set { this.SetValue(SelectedColorProperty, value); }
        }



        private static void OnSelectedColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var colorMap = o as ColorMap;
            if (colorMap != null)
            {
                colorMap.OnSelectedColorChanged((NotifiedColor)e.OldValue, (NotifiedColor)e.NewValue);
            }
        }



        protected virtual void OnSelectedColorChanged(NotifiedColor oldValue, NotifiedColor newValue)
        {
            if (changeSource != ChangeSource.None)
                return;

            // Changing a dependency property from
            // within an event handler is bad style,
            // but we do not have any alternative.
            // Actually, nothing bad should happen here:

            changeSource = ChangeSource.SelectedColor;

            // Moves the Color subscription from the old object to the new one, so edits to a
            // detached object no longer steer this map.
            if (oldValue != null)
            {
                oldValue.PropertyChanged -= OnColorPropertyChanged;
            }

            if (newValue != null)
            {
                newValue.PropertyChanged += OnColorPropertyChanged;
            }

            // Before the template is applied there is no size to map into, so only the
            // subscription changes.
            if (imageBorder != null && newValue != null)
            {
                var hColor = HColor;
                // Setting Position and HColor reaches their handlers, which return early because
                // changeSource is SelectedColor; UpdateColorMap then redraws for the new hue.
                Position = colorMapHelper.GetPosition(out hColor,
                    (int)imageBorder.ActualWidth, (int)imageBorder.ActualHeight, newValue.Color);
                HColor = hColor;
                
                UpdateColorMap();
            }

            changeSource = ChangeSource.None;
        }



        private void OnColorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Notifications for other property names are ignored.
            if (e.PropertyName == "Color")
            {
                if (changeSource != ChangeSource.None)
                    return;

                changeSource = ChangeSource.Color;

                // During a drag the color comes from the pointer, so mapping it back to a point is
                // skipped; only edits made while idle move the point and hue.
                if (interactionState != InteractionState.MouseMove)
                {
                    if (imageBorder != null)
                    {
                        Point newPosition;
                        var hColor = HColor;
                        newPosition = colorMapHelper.GetPosition(out hColor,
                            (int)imageBorder.ActualWidth, (int)imageBorder.ActualHeight, SelectedColor.Color);

                        HColor = hColor;
                        Position = newPosition;

                        UpdateColorMap();
                    }
                }

                changeSource = ChangeSource.None;
            }
        }

        #endregion

        //----------------------------
        // ApplyTemplate
        //----------------------------
        #region ApplyTemplate
        public override void OnApplyTemplate()
        {
            // The control draws the map and takes input through this border, so a template without
            // it is rejected.
            imageBorder = GetTemplateChild("PART_ImageBorder") as Border;
            if (imageBorder == null)
                throw new System.NullReferenceException("Could not find templated part: PART_ImageBorder");

            imageBorder.MouseLeftButtonUp += OnMouseLeftButtonUp;
            imageBorder.MouseLeftButtonDown += OnMouseLeftButtonDown;
            imageBorder.MouseMove += OnMouseMove;

            SelectedColor = SelectedColor;

            base.OnApplyTemplate();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            interactionState = InteractionState.MouseMove;
            // Capturing keeps MouseMove and MouseLeftButtonUp arriving on the border while the
            // pointer is outside it; LimitPosition clamps those points to the edges.
            imageBorder.CaptureMouse();
        }
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves without the left button pressed are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point newPosition = e.GetPosition(imageBorder);
                
                // Position is set silently and the color is computed here, so OnPositionChanged
                // does not compute it a second time.
                SilentPositionUpdate(newPosition);
                UpdateColorFromPosition();
            }
        }
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point newPosition = e.GetPosition(imageBorder);

            SilentPositionUpdate(newPosition);
            UpdateColorFromPosition();

            Mouse.Capture(null);
            // Reset only after the final color write, so that write still counts as part of the
            // drag and is not mapped back to a position.
            interactionState = InteractionState.Idle;
        }
        #endregion

        //----------------------------
        // Private methods
        //----------------------------
        #region Private methods
        private void UpdateColorFromPosition()
        {
            UpdateColorFromPosition(Position);
        }
        private void UpdateColorFromPosition(Point position)
        {
            if (imageBorder == null)
                return;

            // The border size is truncated to int, so an ActualWidth of 199.6 becomes 199.
            var color = colorMapHelper.GetColor(HColor, position,
                (int)imageBorder.ActualWidth, (int)imageBorder.ActualHeight);
            // Keeps the current alpha; only the RGB part comes from the map, so an alpha of 128
            // stays 128.
            color.A = SelectedColor.A;

            // Writes into the existing NotifiedColor rather than replacing SelectedColor, so the
            // subscription made in OnSelectedColorChanged stays in place.
            SelectedColor.Color = color;
        }

        private void SilentPositionUpdate(Point newPosition)
        {
            // This changes only the value the Position-DependencyProperty, but
            // not not the Pos-value (thxs to the changeSource-mechanism)...
            newPosition = LimitPosition(newPosition);

            // Callers run UpdateColorFromPosition afterwards, with changeSource back at None.
            changeSource = ChangeSource.Position;
            Position = newPosition;
            changeSource = ChangeSource.None;
        }  
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // If NotifiedColor raises its Color notification on this reassignment,
            // OnColorPropertyChanged recomputes the position, hue and map for the new size.
            SelectedColor.Color = SelectedColor.Color;
        }
        #endregion

        //----------------------------
        // Helper methods
        //----------------------------
        #region Helper methods
        private void UpdateColorMap()
        {
            // Replaces the border's child with a new map for the current hue at the truncated
            // border size; before the template is applied nothing happens.
            if (imageBorder != null)
            {
                imageBorder.Child = colorMapHelper.GetColorMap(HColor,
                    (int)imageBorder.ActualWidth, (int)imageBorder.ActualHeight);
            }
        }
        /// <summary>
        /// Clamps each axis to the range from 0 to the border's actual size, so on a 200×100 border
        /// (250, -5) becomes (200, 0); without a border the result is (0, 0).
        /// </summary>
        private Point LimitPosition(Point position)
        {
            var newPosition = position;

            if (imageBorder != null)
            {
                position.X = Math.Min(position.X, imageBorder.ActualWidth);
                position.X = Math.Max(position.X, 0);

                position.Y = Math.Min(position.Y, imageBorder.ActualHeight);
                position.Y = Math.Max(position.Y, 0);

                newPosition = position;
            }
            else
            {
                newPosition.X = 0;
                newPosition.Y = 0;
            }

            return newPosition;
        }
        #endregion
    }
}
