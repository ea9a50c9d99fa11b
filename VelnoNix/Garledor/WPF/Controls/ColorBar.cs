using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Garledor.WPF.Controls.Utilities;

namespace Garledor.WPF.Controls
{
	/// <summary>
	/// A color bar that displays colors from the spectrum. The user can 
	/// pick the desired color from the color bar.
	/// </summary>
	[TemplatePart(Name = "PART_ColorPanel", Type = typeof(Panel))]
	public class ColorBar : Control
	{
		#region Public Fields

		/// <summary>
		/// Identifies the Position dependency property.
		/// </summary>
		public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
			"Position",
			typeof(double),
			typeof(ColorBar),
			new UIPropertyMetadata(0.0d));

		/// <summary>
		/// Identifies the Degree dependency property.
		/// </summary>
		public static readonly DependencyProperty DegreeProperty = DependencyProperty.Register(
			"Degree",
			typeof(double),
			typeof(ColorBar),
			new UIPropertyMetadata(0.0d));

		/// <summary>
		/// Identifies the HColor dependency property.
		/// </summary>
		public static readonly DependencyProperty HColorProperty = DependencyProperty.Register(
			"HColor",
			typeof(System.Windows.Media.Color),
			typeof(ColorBar),
			new UIPropertyMetadata(System.Windows.Media.Color.FromRgb(255, 0, 0), OnHColorChanged));

		/// <summary>
		/// Identifies the Orientation dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
			"Orientation",
			typeof(Orientation),
			typeof(ColorBar),
			new UIPropertyMetadata(Orientation.Vertical, OnOrientationChanged));

		#endregion // Public Fields

		#region Private Fields

		private System.Windows.Controls.Panel colorPanel;

		#region Static Fields

		/// <summary>
		/// Used to convert hue degrees to colors and back, and to supply the bar backgrounds.
		/// </summary>
		private Utilities.ColorBarData colorHelper = new Utilities.ColorBarData();

		#endregion // Static Fields

		#endregion // Private Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of ColorBar.
		/// </summary>
		public ColorBar()
		{
		}

		static ColorBar()
		{
			// Makes the control look up its default style under the ColorBar type key. Without a
			// matching style, the template lacks PART_ColorPanel and applying it throws.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorBar), new FrameworkPropertyMetadata(typeof(ColorBar)));
		}

		#endregion // Constructors

		#region Public Properties

		/// <summary>
		/// Gets or sets the position of the selector on the color bar.
		/// </summary>
		/// <value>The position of the selector on the color bar.</value>
		/// <remarks>This property is used internally only and has no effect on the public API. It is public in the CLR sense only to allow
		/// the creation of the dependency property.</remarks>
		public double Position
		{
			get { return (double)GetValue(PositionProperty); }
			private set { SetValue(PositionProperty, value); }
		}

		/// <summary>
		/// Gets or sets the degree of the current color on the color bar.
		/// </summary>
		/// <value>The degree of the current color on the color bar.</value>
		/// <remarks>This property is read-only.</remarks>
		public double Degree
		{
			get { return (double)GetValue(DegreeProperty); }
			private set { SetValue(DegreeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the color in the color bar, corresponding to the degree.
		/// </summary>
		/// <value>The color in the color bar, corresponding to the degree.</value>
		public System.Windows.Media.Color HColor
		{
			get { return (System.Windows.Media.Color)GetValue(HColorProperty); }
			set { SetValue(HColorProperty, value); }
		}

		/// <summary>
		/// Called when <see cref="HColor"/> changes.
		/// </summary>
		/// <param name="o">The object on which changed.</param>
		/// <param name="e">The event data for the event.</param>
		private static void OnHColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			ColorBar colorBar = o as ColorBar;
			if (colorBar != null)
			{
				colorBar.OnHColorChanged((System.Windows.Media.Color)e.OldValue, (System.Windows.Media.Color)e.NewValue);
			}
		}

		/// <summary>
		/// Updates the degree and the selector position for the new <see cref="HColor"/>. 
		/// </summary>
		/// <param name="oldValue">The old value of the <see cref="HColor"/> instance.</param>
		/// <param name="newValue">The new value of the <see cref="HColor"/> instance.</param>
		protected virtual void OnHColorChanged(System.Windows.Media.Color oldValue, System.Windows.Media.Color newValue)
		{
			// Degree must be set before SetPosition reads it. Change callbacks fire only when the
			// value differs, so reassigning the current color recomputes neither.
			SetDegree(newValue);
			SetPosition(Degree);
		}

		/// <summary>
		/// Gets or sets the orientaion of the color bar.
		/// </summary>
		/// <value>The orientation of the color bar.</value>
		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// Called when <see cref="Orientation"/> changes.
		/// </summary>
		/// <param name="o">The object on which changed.</param>
		/// <param name="e">The event data for the event.</param>
		private static void OnOrientationChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			ColorBar colorBar = o as ColorBar;
			if (colorBar != null)
			{
				colorBar.OnOrientationChanged((Orientation)e.OldValue, (Orientation)e.NewValue);
			}
		}

		/// <summary>
		/// Updates the background for the new <see cref="Orientation"/>. 
		/// </summary>
		/// <param name="oldValue">The old value of the <see cref="Orientation"/> instance.</param>
		/// <param name="newValue">The new value of the <see cref="Orientation"/> instance.</param>
		protected virtual void OnOrientationChanged(Orientation oldValue, Orientation newValue)
		{
			// Swaps the gradient so the drawn hues follow the same axis that positions are read
			// from.
			SetBackground();
		}

		#endregion // Public Properties

		#region Public Methods

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// The template must supply a Panel named PART_ColorPanel; without it, applying the
			// template throws.
			colorPanel = GetTemplateChild("PART_ColorPanel") as Panel;
			if (colorPanel == null)
			{
				throw new NullReferenceException("Could not find templated part: PART_ColorPanel");
			}

			// Handlers go on the panel from the current template, so mouse input elsewhere on the
			// control is ignored.
			colorPanel.MouseLeftButtonUp += new MouseButtonEventHandler(OnColorPanelMouseLeftButtonUp);
			colorPanel.MouseLeftButtonDown += new MouseButtonEventHandler(OnColorPanelMouseLeftButtonDown);
			colorPanel.MouseMove += new MouseEventHandler(OnColorPanelMouseMove);

			// The background can only be set once the panel exists, so it is applied here as well
			// as on orientation change.
			SetBackground();

			base.OnApplyTemplate();
		}

		#endregion // Public Methods

		#region Private Methods

		/// <summary>
		/// Event handler for <see cref="Panel.MouseLeftButtonDown"/> on <see cref="colorPanel"/>.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void OnColorPanelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Capturing keeps move and up events coming when the drag leaves the panel. Positions
			// outside are clamped to the ends of the bar.
			colorPanel.CaptureMouse();
		}

		/// <summary>
		/// Event handler for <see cref="Panel.MouseMove"/> on <see cref="colorPanel"/>.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void OnColorPanelMouseMove(object sender, MouseEventArgs e)
		{
			// Moves without the left button pressed are ignored.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				Point newPosition = e.GetPosition(colorPanel);
				UpdateColorBar(newPosition);
			}
		}

		/// <summary>
		/// Event handler for <see cref="Panel.MouseLeftButtonUp"/> on <see cref="colorPanel"/>.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void OnColorPanelMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			Point point = e.GetPosition(colorPanel);
			// Release also picks a color, so a click without movement selects the point under the
			// cursor.
			UpdateColorBar(point);
			// Releases the capture taken on button down.
			Mouse.Capture(null);
		}

		/// <summary>
		/// Updates the <see cref="ColorBar"/> on the basis of the new mouse position on the <see cref="ColorBar"/>.
		/// </summary>
		/// <param name="newPosition">The new position.</param>
		private void UpdateColorBar(Point newPosition)
		{
			double relativePosition = GetRelativePosition(newPosition);
			// Example: y = 50 on a 200-pixel vertical panel gives 0.25, i.e. hue 90 degrees.
			// Setting HColor then updates Degree and Position through its change callback.
			HColor = colorHelper.GetColor(relativePosition * 360);
		}

		/// <summary>
		/// Sets the <see cref="Degree"/> on the basis of the specified color. 
		/// </summary>
		/// <param name="color">The color used for setting the degree.</param>
		private void SetDegree(System.Windows.Media.Color color)
		{
			Degree = colorHelper.GetDegree(color);
		}

		/// <summary>
		/// Sets the <see cref="Degree"/> on the basis of the specified relative position. 
		/// </summary>
		/// <param name="relativePosition">The relative position.</param>
		private void SetDegree(double relativePosition)
		{
			Degree = relativePosition * 360;
		}

		/// <summary>
		/// Sets the color selector's <see cref="Position"/> on the basis of the specified current position.
		/// </summary>
		/// <param name="currentPosition">The current position.</param>
		private void SetPosition(Point currentPosition)
		{
			if (Orientation == Orientation.Horizontal)
			{
				Position = currentPosition.X;
			}
			else
			{
				Position = currentPosition.Y;
			}
		}

		/// <summary>
		/// Sets the color selector's <see cref="Position"/> on the basis of the specified degree.
		/// </summary>
		/// <param name="degree">The degree. The range of values is between 1 and 360. </param>
		private void SetPosition(double degree)
		{
			// Without the panel, Position keeps its previous value.
			if (colorPanel != null)
			{
				if (Orientation == Orientation.Horizontal)
				{
					// Inverse of GetRelativePosition: 180 degrees on a 300-pixel-wide horizontal
					// bar gives 150.
					Position = (degree / 360) * colorPanel.ActualWidth;
				}
				else
				{
					Position = (degree / 360) * colorPanel.ActualHeight;
				}
			}
		}

		/// <summary>
		/// Gets the relative position on the <see cref="ColorBar"/> on the basis of the specified absolute position and returns the relative position. 
		/// </summary>
		/// <param name="absolutePosition">The absolute position.</param>
		/// <returns>The relative position of the mouse on the <see cref="ColorBar"/>.</returns>
		private double GetRelativePosition(Point absolutePosition)
		{
			// Stays 0 when there is no panel, which maps to the start of the bar.
			double position = 0d;
			if (colorPanel != null)
			{
				if (Orientation == Orientation.Horizontal)
				{
					position = (absolutePosition.X) / colorPanel.ActualWidth;
				}
				else
				{
					position = (absolutePosition.Y) / colorPanel.ActualHeight;
				}
			}

			// Clamped so positions dragged beyond the panel still map to 0 to 360 degrees.
			position = LimitPosition(position);
			return position;
		}

		/// <summary>
		/// Limits the specified value to 0 and 1, inclusive.
		/// </summary>
		/// <param name="value">The specified value.</param>
		/// <returns>The limited value.</returns>
		private double LimitPosition(double value)
		{
			// For example, -0.2 gives 0 and 1.3 gives 1.
			if (value < 0d)
			{
				value = 0d;
			}
			else if (value > 1d)
			{
				value = 1d;
			}

			return value;
		}

		/// <summary>
		/// Sets the background of the color bar.
		/// </summary>
		private void SetBackground()
		{
			// Does nothing until the template has been applied.
			if (colorPanel != null)
			{
				if (Orientation == Orientation.Horizontal)
				{
					colorPanel.Background = colorHelper.GetHorizontalBackground();
				}
				else
				{
					colorPanel.Background = colorHelper.GetVerticalBackground();
				}
			}
		}

		#endregion // Private Methods
	}

}
