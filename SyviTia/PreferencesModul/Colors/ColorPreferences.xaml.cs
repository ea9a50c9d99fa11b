/*
 * Lets the user choose four interface colors and an Aero glass flag, pushing each change at once
 * into the static IoWPFPreferences values and persisting them through IoRegistry. The constructor
 * builds the theme list, wires the handlers, loads the stored values and primes the color picker.
 * The checkboxes pick which color slot the picker edits, and picker changes flow through
 * colorChanged into the matching perform method. Save writes the current values, Restore reloads
 * the stored ones, and double-clicking a theme sets and saves all four colors in one step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WelroNex.WPF.Gui;
using WelroNex.AppCore;
using System.Windows.Media;
using System.Runtime.InteropServices;
using Garledor.WPF.Controls.Converters;
using Garledor.WPF.Controls;

namespace PreferencesModul.Colors
{
	/// <summary>
	/// Color Configuration Page
	/// </summary>
	public partial class ColorPreferences : IoControlGrid
	{
		private bool isHideButtons = false;
		private bool useAeroGlass = false;
		/// <summary>
		/// These initializers copy the current IoWPFPreferences values, but readRegistry replaces
		/// them during construction.
		/// </summary>
		private Color colorBase = IoWPFPreferences.cBase;
		private Color colorSelection = IoWPFPreferences.cSelected;
		private Color colorWnd = IoWPFPreferences.cControlBkg;
		private Color colorBkg = IoWPFPreferences.cFormBkg;
		/// <summary>
		/// Last color taken from the picker, so that notifications which leave the color unchanged
		/// are ignored.
		/// </summary>
		private Color oldColor;
		/// <summary>
		/// Each entry becomes one ThemeItem in olThemes, in this list order, through initThemes.
		/// </summary>
		private readonly List<Theme> themes = new List<Theme>(new[] {
				// Der Orange Light Theme ...
				new Theme("Light", "welroNex", ColorToHexConverter.ConvertBack("#FFEDF0F2"), ColorToHexConverter.ConvertBack("#FFC4E6FD"), ColorToHexConverter.ConvertBack("#FFFFFFFF"), ColorToHexConverter.ConvertBack("#BBD9DFE3")),
				// Der Orange Dark Theme ...
				new Theme("Dark", "welroNex", ColorToHexConverter.ConvertBack("#FF6A7282"), ColorToHexConverter.ConvertBack("#FFC1C8CE"), ColorToHexConverter.ConvertBack("#FF50535C"), ColorToHexConverter.ConvertBack("#BB353A40")),
				// Der Orange Plain Theme ...
				new Theme("Plain", "welroNex", ColorToHexConverter.ConvertBack("#27D3D3D3"), ColorToHexConverter.ConvertBack("#DBB0D4FD"), ColorToHexConverter.ConvertBack("#FFFFFFFF"), ColorToHexConverter.ConvertBack("#BBE3E3E3")),
				// Der Grey Theme ...
				new Theme("Gray", "welroNex", ColorToHexConverter.ConvertBack("#ff888888"), ColorToHexConverter.ConvertBack("#ffc8c8c8"), ColorToHexConverter.ConvertBack("#ff525252"), ColorToHexConverter.ConvertBack("#BB3b3b3b")),
				// Der BlueArt Theme ...
				new Theme("BlueArt", "welroNex", ColorToHexConverter.ConvertBack("#ff82b9de"), ColorToHexConverter.ConvertBack("#ffffaa37"), ColorToHexConverter.ConvertBack("#ff1b7dbf"), ColorToHexConverter.ConvertBack("#BB002041")),
				// Der Blossom Theme ...
				new Theme("Girly", "welroNex", ColorToHexConverter.ConvertBack("#fff1e8f9"), ColorToHexConverter.ConvertBack("#fffde394"), ColorToHexConverter.ConvertBack("#fff4d6ed"), ColorToHexConverter.ConvertBack("#BB7b3070")),
				// Der Office Blue Theme ...
				new Theme("Blue", "Office", ColorToHexConverter.ConvertBack("#ffebf2f7"), ColorToHexConverter.ConvertBack("#ffffd997"), ColorToHexConverter.ConvertBack("#ffffffff"), ColorToHexConverter.ConvertBack("#BBbfdbff")),
				// Der Office Black Theme ...
				new Theme("Black", "Office", ColorToHexConverter.ConvertBack("#ffffffff"), ColorToHexConverter.ConvertBack("#ffffd997"), ColorToHexConverter.ConvertBack("#ffffffff"), ColorToHexConverter.ConvertBack("#BB535353")),
				// Der Office Silver Theme ...
				new Theme("Silver", "Office", ColorToHexConverter.ConvertBack("#ffececed"), ColorToHexConverter.ConvertBack("#ffffd997"), ColorToHexConverter.ConvertBack("#ffffffff"), ColorToHexConverter.ConvertBack("#BBcccdce")),
				// Der Dark Sea Theme ...
				new Theme("Dark Sea", "welroNex", ColorToHexConverter.ConvertBack("#ff3f6380"), ColorToHexConverter.ConvertBack("#ff32bdfe"), ColorToHexConverter.ConvertBack("#ff3f566d"), ColorToHexConverter.ConvertBack("#BB19212e")),
				// Der Orange Green Theme ...
				new Theme("Green", "welroNex", ColorToHexConverter.ConvertBack("#ffaad305"), ColorToHexConverter.ConvertBack("#ff7fbd0c"), ColorToHexConverter.ConvertBack("#ff283600"), ColorToHexConverter.ConvertBack("#BB0e1400")),
				new Theme("Industry", "welroNex", ColorToHexConverter.ConvertBack("#ff153f8d"), ColorToHexConverter.ConvertBack("#fffd3830"), ColorToHexConverter.ConvertBack("#ff515b5f"), ColorToHexConverter.ConvertBack("#BB2d2d2e"))
		              	});

		#region -=[ Properties ]=-

		/// <summary>
		/// Hides the Button for Save and Restore
		/// </summary>
		public bool IsHideButtons
		{
			get { return isHideButtons; }
			set
			{
				isHideButtons = value;
				// Both buttons are always hidden or shown together.
				if (value)
				{
					btnRestore.Visibility = System.Windows.Visibility.Collapsed;
					btnSave.Visibility = System.Windows.Visibility.Collapsed;
				}
				else
				{
					btnRestore.Visibility = System.Windows.Visibility.Visible;
					btnSave.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Reading this property also enables or disables the Aero checkbox, so every read
		/// refreshes the UI. A missing dwmapi.dll counts as unavailable; with PreserveSig false, a
		/// failing result from the call surfaces as an exception.
		/// </summary>
		private bool canUseAeroGlass
		{
			get
			{
				var returnValue = false;

				try
				{
					if (DwmIsCompositionEnabled())
					{
						returnValue = true;
					}
				}
				catch (DllNotFoundException)
				{ }
				cbUseAeroGlss.IsEnabled = returnValue;
				return returnValue;
			}
		}

		#endregion

		#region -=[ Main ]=-

		// DWM
		[DllImport("dwmapi.dll", PreserveSig = false)]
		static extern bool DwmIsCompositionEnabled();

		/// <summary>
		/// InitializeComponent must run first so that the named controls exist. Handlers are
		/// attached before readRegistry, so setting cbUseAeroGlss.IsChecked there can already raise
		/// cbUseAeroGlss_Checked.
		/// </summary>
		public ColorPreferences()
		{
			InitializeComponent();
            initThemes();
			// Actions
			btnRestore.Click += btnRestore_Click;
			btnSave.Click += btnSave_Click;
			cbBackground.Checked += cbSelected_Checked;
			cbSelection.Checked += cbSelected_Checked;
			cbWindow.Checked += cbSelected_Checked;
			cbControl.Checked += cbSelected_Checked;
			colorPicker.SelectedColor.PropertyChanged += SelectedColor_PropertyChanged;
			cbUseAeroGlss.Checked += cbUseAeroGlss_Checked;
			cbUseAeroGlss.Unchecked += cbUseAeroGlss_Checked;

			// Loading before changeColorSelection makes the picker show the stored color of the
			// checked slot.
			readRegistry();
            changeColorSelection();
        }

		void cbSelected_Checked(object sender, RoutedEventArgs e)
		{
			changeColorSelection();
		}

		void btnRestore_Click(object sender, RoutedEventArgs e)
		{
			Restore();
		}

		void btnSave_Click(object sender, RoutedEventArgs e)
		{
			Apply();
		}

		/// <summary>
		/// Serves both Checked and Unchecked. A checked box only turns the flag on if composition
		/// is available, and the change is applied at once but stored only by Apply.
		/// </summary>
		private void cbUseAeroGlss_Checked(object sender, RoutedEventArgs e)
		{ 
			if(cbUseAeroGlss.IsChecked == true)
				useAeroGlass = canUseAeroGlass;
			else
				useAeroGlass = false;
			performAeroGlassChange();
		}

		private void SelectedColor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a real change is applied, so repeated notifications with the same color don't
            // rewrite the slots.
            if (colorPicker.SelectedColor.Color != oldColor)
            {
                oldColor = colorPicker.SelectedColor.Color;
                colorChanged(oldColor);
            }
		}

		/// <summary>
		/// So the Gui Color changes its Selection
		/// </summary>
		private void colorChanged(Color color)
		{
			// Every checked slot takes the color, so with cbControl and cbWindow both checked,
			// colorBase and colorWnd both change.
			if (cbControl.IsChecked==true)
			{
				colorBase = color;
				performBaseChange();
			}
			if (cbSelection.IsChecked==true)
			{
				colorSelection = color;
				performSelChange();
			}
			if (cbWindow.IsChecked==true)
			{
				colorWnd = color;
				performWndChange();
			}
			if (cbBackground.IsChecked==true)
			{
				colorBkg = color;
				performBkgChange();
			}
		}

		/// <summary>
		/// Later checks overwrite earlier ones, so when several boxes are checked the picker shows
		/// background first, then window, selection and control. If none is checked, the picker
		/// keeps its color.
		/// </summary>
		private void changeColorSelection()
		{
			if (cbControl.IsChecked == true)
			{
				colorPicker.InitialColor = colorBase;
			}
			if (cbSelection.IsChecked == true)
			{
				colorPicker.InitialColor = colorSelection;
			}
			if (cbWindow.IsChecked == true)
			{
				colorPicker.InitialColor = colorWnd;
			}
			if (cbBackground.IsChecked == true)
			{
				colorPicker.InitialColor = colorBkg;
			}
		}

		private void readRegistry()
		{
			// Read
			var sColor = IoRegistry.Load("colorBase", IoWPFPreferences.cBase).ToString();
			// Stored values are turned into strings and parsed back into Color through the hex
			// converter.
			colorBase = ColorToHexConverter.ConvertBack(sColor);
			// Read
			sColor = IoRegistry.Load("colorBkg", IoWPFPreferences.cFormBkg).ToString();
			colorBkg = ColorToHexConverter.ConvertBack(sColor);
			// Read
			sColor = IoRegistry.Load("colorWnd", IoWPFPreferences.cControlBkg).ToString();
			colorWnd = ColorToHexConverter.ConvertBack(sColor);
			// Read
			sColor = IoRegistry.Load("colorSel", IoWPFPreferences.cSelected).ToString();
			colorSelection = ColorToHexConverter.ConvertBack(sColor);
			//Read AeroGlass
			useAeroGlass = Convert.ToBoolean(IoRegistry.Load("useAeroGlass", canUseAeroGlass));
			if (!canUseAeroGlass) useAeroGlass = false;
			cbUseAeroGlss.IsChecked = useAeroGlass;
			// perform
			performBaseChange();
			performSelChange();
			performBkgChange();
			performWndChange();
			performAeroGlassChange();
		}

		/// <summary>
		/// Only persists the working fields, as hex strings for colors. IoWPFPreferences was
		/// already updated by the perform methods.
		/// </summary>
		public void Apply()
		{
			IoRegistry.Save("colorBase", ColorToHexConverter.Convert(colorBase));
			IoRegistry.Save("colorBkg", ColorToHexConverter.Convert(colorBkg));
			IoRegistry.Save("colorWnd", ColorToHexConverter.Convert(colorWnd));
			IoRegistry.Save("colorSel", ColorToHexConverter.Convert(colorSelection));
			IoRegistry.Save("useAeroGlass",useAeroGlass);
		}

        /// <summary>
        /// Drops unsaved edits by reloading the stored values, then resyncs the picker with the
        /// checked slot.
        /// </summary>
        public void Restore()
		{
			readRegistry();
			changeColorSelection();
		}

		/// <summary>
		/// Each perform method writes one working field into the shared static preferences, so
		/// other code sees the change before it is saved.
		/// </summary>
		private void performBaseChange()
		{
			IoWPFPreferences.cBase = colorBase;
		}

		private void performSelChange()
		{
			IoWPFPreferences.cSelected = colorSelection;
		}

		private void performWndChange()
		{
			IoWPFPreferences.cControlBkg = colorWnd;
		}

		private void performBkgChange()
		{
			IoWPFPreferences.cFormBkg = colorBkg;
		}

		private void performAeroGlassChange()
		{
			IoWPFPreferences.UseAeroGlass = useAeroGlass;
		}

		/// <summary>
		/// Disposes the controls, empties the theme list, then detaches the handlers the
		/// constructor attached.
		/// </summary>
		public override void Dispose()
		{
			btnRestore.Dispose();
			btnSave.Dispose();
			cbBackground.Dispose();
			cbSelection.Dispose();
			cbWindow.Dispose();
			cbControl.Dispose();
			cbUseAeroGlss.Dispose();
			lThemes.Dispose();
			olThemes.Clear();
			lSelColor.Dispose();
			btnRestore.Click -= btnRestore_Click;
			btnSave.Click -= btnSave_Click;
			cbBackground.Checked -= cbSelected_Checked;
			cbSelection.Checked -= cbSelected_Checked;
			cbWindow.Checked -= cbSelected_Checked;
			cbControl.Checked -= cbSelected_Checked;
			colorPicker.SelectedColor.PropertyChanged -= SelectedColor_PropertyChanged;
			cbUseAeroGlss.Checked -= cbUseAeroGlss_Checked;
			cbUseAeroGlss.Unchecked -= cbUseAeroGlss_Checked;
		}

		#endregion

		/// <summary>
		/// Wraps each Theme in a ThemeItem and hooks its double-click before adding it to olThemes.
		/// </summary>
		private void initThemes()
		{
            themes.ForEach(p =>
            {
                ThemeItem t = new ThemeItem(p);
                t.MouseDoubleClick += t_MouseDoubleClick;
                olThemes.Add(t);
            });
		}

		void t_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Ignores senders that are not ThemeItem.
			if (sender as ThemeItem == null)
			{
				return;
			}
            applyTheme((sender as ThemeItem).Theme);
		}

		/// <summary>
		/// Unlike picker edits, which wait for Save, a theme is stored at once through Apply. The
		/// picker is refreshed afterwards to show the new color of the checked slot.
		/// </summary>
		private void applyTheme(Theme theme)
		{
			colorBase = theme.ColorControl;
			performBaseChange();
			colorSelection = theme.ColorSelected;
			performSelChange();
			colorWnd = theme.ColorWindow;
			performWndChange();
			colorBkg = theme.ColorBackground;
			performBkgChange();
			Apply();
			changeColorSelection();
		}
    }
}
