/*
 * Lays out one entity row as a Grid: field items sit in twelve shared-size columns divided by thin
 * splitters, and each field's Value is bound to a matching property of the assigned Data object.
 * The Loaded handler builds the columns once, then CreateSettings gives the field items columns in
 * child order and records header information. In the designer, that rebuild also runs on every
 * child change, and rendering draws header bars plus a table that matches the Entity type's
 * properties to field items. Timing between mouse-ups raises a custom double-click event, and the
 * owning list's expand state shows or hides the splitters.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Reflection;
using System.Linq;
using WelroNex.WPF.Gui.Resources;

namespace WelroNex.WPF.Gui.EntityList
{
	public class EntityItemTemplate : Grid, IDisposable
	{

		/// <summary>
		/// count is raised on each design-time render and countUI on each CreateSettings call; both
		/// are printed in the designer overlay.
		/// </summary>
		int count, countL, countUI;

		/// <summary>
		/// The change callback copies the attached value into Data only when it differs from the
		/// stored data, so setting an equal value does not redo the bindings.
		/// </summary>
		public static readonly DependencyProperty DataProperty = DependencyProperty.RegisterAttached("Data", typeof(object), typeof(EntityItemTemplate),
			new PropertyMetadata((d, e) => { var row = d as EntityItemTemplate; if (row != null && row.data != e.NewValue) row.Data = e.NewValue; }));

		public virtual void Dispose() {
			foreach (IDisposable d in this.Children.OfType<IDisposable>()) {
				d.Dispose();
			}
		}

		public event RoutedEventHandler MouseDoubleClick;

		List<HeaderField> headerFields = new List<HeaderField>();

		internal void CreateDesignSettings() {
			if (DesignerProperties.GetIsInDesignMode(this)) {
				CreateSettings();
			}
		}

		internal void CreateSettings() {
			// Field items get column indexes in the order they appear in Children.
			countUI++;
			headerFields = new List<HeaderField>();
			int i = 0;
			foreach (FieldItemCore fic in this.Children.OfType<FieldItemCore>()) {
				headerFields.Add(new HeaderField() {
				Title = fic.ColumnName,
				Width = DesignerProperties.GetIsInDesignMode(this) ? fic.ColumnWidth : double.NaN,
				IsShownWhenCollapsed = fic.IsShownWhenCollapsed,
				IsHidden = fic.IsHidden,
				Left = fic.TranslatePoint(new Point(0,0), this).X
				});
				fic.SetValue(Grid.ColumnProperty, i++);
				try {
					if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) {
						// Column i is found by its shared size group, ListGuid plus the index.
						// With ListGuid "c", the third item (i is 3 after the increment) resizes
						// the column grouped "c2". If no column or more than one matches, Single
						// throws and the catch skips that width.
						this.ColumnDefinitions.Single(p => p.SharedSizeGroup == ListGuid + (i - 1)).Width = new GridLength(fic.ColumnWidth, GridUnitType.Pixel);
					}
				}
				catch { ;}
			}


			this.InvalidateVisual();
		}

		private readonly List<FieldType> FieldTypes = new List<FieldType>();

		public string ListGuid = "c";

		void RowGrid_Loaded(object sender, RoutedEventArgs e)
		{

			// Columns are built only once. With shared size groups, rows using the same ListGuid
			// can share column widths under a shared-size scope.
			if (this.ColumnDefinitions.Count == 0) {
				for (int n = 0; n < 12; n++) {
					ColumnDefinition cd = new ColumnDefinition() { SharedSizeGroup = ListGuid + n, Width = new GridLength(0.0) };
					this.ColumnDefinitions.Add(cd);

					// Each splitter sits on its column's right edge as a 1-pixel divider and
					// ignores hit testing, so it cannot be dragged. The Tag holds the column index
					// for the margin pass below.
					GridSplitter gs = new GridSplitter() { Background = IoWPFPreferences.ColorFormBkg, HorizontalAlignment = HorizontalAlignment.Right, Width = 1, IsHitTestVisible = false, Tag = n };
					gs.SetValue(Grid.ColumnProperty, n);
					this.Children.Add(gs);
				}

				this.CreateSettings();

			}

			if (this.GroupPanel != null) {
				// For example, a TextOffset of 20 gives an offset of 5: the primary item gets a
				// right margin of 5, and every other item is pulled 5 left and padded 5 right.
				var offset = GroupPanel.TextOffset * 0.25;
				int index = 0;

				this.Children.OfType<FieldItemCore>().Where(p => (p as SelectionFieldItem) == null).ToList().ForEach(item => {
					if (item.IsPrimary)  {
						item.Margin = new Thickness(0, 0, offset, 0);
						index = this.Children.IndexOf(item);
					}
					else {
						item.Margin = new Thickness((offset * (-1)), 0, offset, 0);
					}
				});

				// index keeps 0 when no item is primary, so then every splitter is shifted.
				this.Children.OfType<GridSplitter>().Where(p => p.Tag is int && (int)(p.Tag) >= index).ToList().ForEach(p => {
					p.Margin = new Thickness(0, 0, GroupPanel.TextOffset * 0.25, 0);
				});
			}
		}

		public static object GetData(DependencyObject obj) { return obj.GetValue(DataProperty); }
		public static void SetData(DependencyObject obj, object value) { obj.SetValue(DataProperty, value); }
		[Browsable(true)][Bindable(true, BindingDirection.TwoWay)][Category(" IO Data")]
		public object Data
		{
			get { return data; }
			set {
				// The hook runs before the field is replaced, so it receives the data being
				// replaced.
				this.OnPreviewSetData(data);
				this.data = value;
				Type t = data != null ? data.GetType() : null;
				if (t != null) {
					var props = t.GetProperties();
					foreach(PropertyInfo info in props)	{
						// Only the part of a field's Type before the first dot is matched. For
						// example, "Address.City" binds to the property Address.
						var items = this.Children.OfType<FieldItemCore>().Where(p => p.Type != null && p.Type.Split('.')[0] == info.Name);
					
						foreach (FieldItemCore item in items) {
							Binding binding = new Binding();
							// Without a DataContext, the binding reads from data directly.
							// Otherwise it resolves the path against the DataContext. A null Data
							// makes no new bindings and leaves existing ones in place.
							if (this.DataContext == null) {
								binding.Source = data;
								}
							binding.Mode = BindingMode.TwoWay;
							binding.BindsDirectlyToSource = true;
							// "-" is shown when the path cannot be resolved.
							binding.FallbackValue ="-";
							binding.Path = new PropertyPath(info.Name,null);
							item.SetBinding(FieldItemCore.ValueProperty, binding);
						}

					}
				}
				this.OnSetData(value);
			}
		}
		public virtual void OnPreviewSetData(object value)
		{
		}
		public virtual void OnSetData(object value)
		{
		}
		bool isSelectionShown = true;
		[Browsable(true)][DefaultValue(true)][Category(" IO Design")]
		public bool IsSelectionShown
		{
			get { return isSelectionShown; }
			set {
				isSelectionShown = value;
				if (value) {
					// Adds a selection item only if none exists, so setting true twice does not
					// duplicate it. Setting false removes all of them.
					if (this.Children.OfType<SelectionFieldItem>().Count() == 0) {
						this.Children.Add(new SelectionFieldItem());
					}
				}
				else {
					this.Children.OfType<SelectionFieldItem>().ToList().ForEach(p => this.Children.Remove(p));
				}
			}
		}
		[Category(" IO Design")][Browsable(true)]
		public bool HideDesignTimeElements { get; set; }
		void RowGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{

		}
		long doubleClickTimer = 0;
		public EntityItemTemplate()
		{
			this.ShowGridLines = false;
			this.Loaded += (RowGrid_Loaded);
			this.DataContextChanged += (RowGrid_DataContextChanged);
			this.Children.Add(new SelectionFieldItem());
		}

		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			base.OnVisualChildrenChanged(visualAdded, visualRemoved);
			CreateDesignSettings();
		}
		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			DateTime t = DateTime.Now;
			// Ticks are 100-nanosecond units. A second mouse-up within 300 ms raises the event,
			// and resetting the timer to 0 makes a third click start a new pair. Because the timer
			// starts at 0, the first click can never qualify.
			if (new TimeSpan(t.Ticks - doubleClickTimer).TotalMilliseconds < 300) {
				if (MouseDoubleClick != null) { MouseDoubleClick(this, null); }
				doubleClickTimer = 0;
			}
			else {
				doubleClickTimer = DateTime.Now.Ticks;
			}
		
			base.OnMouseUp(e);
		}
		IIoWPFGroupPanel groupPanel;
		public IIoWPFGroupPanel GroupPanel
		{
			get
			{
				return groupPanel;
			}
			set
			{
				if (value == groupPanel)
				{
					return;
				}
				groupPanel = value;
			}
		}
		/// <summary>
		/// Frozen so that the static pen and brush can be shared by every row; brushHidden is red
		/// with alpha 150, so a bar drawn under it still shows through.
		/// </summary>
		static readonly Pen pen = new Pen(Brushes.DimGray, 1).GetAsFrozen() as Pen;
		static readonly Brush brushHidden = new SolidColorBrush(Color.FromArgb(150,255,0,0)).GetAsFrozen() as SolidColorBrush;
		protected override void OnRender(DrawingContext dc)
		{
			if (this.IoEntityList != null) {
				if (this.IoEntityList.IsExpandable) {
					if (this.IoEntityList.IsExpanded) {
						// A collapsed expandable list clears the splitter backgrounds, which hides
						// the column dividers.
						this.Children.OfType<GridSplitter>().ToList().ForEach(p => p.Background = IoWPFPreferences.ColorFormBkg);
					}
					else {
						this.Children.OfType<GridSplitter>().ToList().ForEach(p => p.Background = null);
					}
				}
			}
			if (DesignerProperties.GetIsInDesignMode(this) && !HideDesignTimeElements) {
				bool odd = false;
				double left = 0, top = 0;
				// The design overlay is drawn above the row at negative y: the title at -100,
				// header bars at -40 (10 high), and counters at -20.
				ft = new FormattedText(
					"EntityItemTemplate Designer for IoEntityList",

					System.Globalization.CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					new Typeface("Arial"),
					15,
					Brushes.DimGray);
				ft.SetFontWeight(FontWeights.Bold);
				dc.DrawText(ft, new Point(0, -100)); ;

				foreach (HeaderField p in this.headerFields) {
					odd = !odd;
					// Orange marks columns shown when collapsed. Other columns alternate between
					// blue and cyan, counting every header toward the alternation.
					if (p.IsShownWhenCollapsed) {
						dc.DrawRectangle(Brushes.DarkOrange, pen, new Rect(p.Left, -40, p.Width, 10));
					}
					else if (odd) {
						dc.DrawRectangle(Brushes.SteelBlue, pen, new Rect(p.Left, -40, p.Width, 10));
					}
					else {
						dc.DrawRectangle(Brushes.DarkCyan, pen, new Rect(p.Left, -40, p.Width, 10));
					}
					if (p.IsHidden) {
						dc.DrawRectangle(brushHidden, null, new Rect(p.Left, -40, p.Width, 10));
					}

					if (!string.IsNullOrEmpty(p.Title)) {
						ft = new FormattedText(
							p.Title,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new Typeface("Arial"),
							10,
							Brushes.White);
						dc.DrawText(ft, new Point(p.Left, -40));
						}
				}

				ft = new FormattedText(
						countL + "/" + countUI + "/" + count++,
						System.Globalization.CultureInfo.CurrentCulture,
						FlowDirection.LeftToRight,
						new Typeface("Arial"),
						10,
						Brushes.Green);
				dc.DrawText(ft, new Point(0, -20)); ;
				top = 50;
				left = 0;
				odd = false;
				if (this.FieldTypes.Count > 0) {
					drawBoxText(dc,
							"Source: " + this.Entity,
							Brushes.Black,
							Brushes.White,
							new Rect(left + 0, top - 10, 199, 10));
					drawBoxText(dc,
							"Bounded Fields: ",
							Brushes.Black,
							Brushes.White,
							new Rect(left + 200, top - 10, 199, 10));
					drawBoxText(dc,
							"Un-Bounded Fields: ",
							Brushes.Black,
							Brushes.White,
							new Rect(left + 400, top - 10, 200, 10));
					// Bounded flags are reset on each render and set again below, so the unbound
					// list reflects the current children.
					foreach (FieldItemCore fi in this.Children.OfType<FieldItemCore>()) {
						fi.Bounded = false;
					}
					foreach (FieldType ft in FieldTypes) {
						odd = !odd;
						drawBoxText(dc,
							ft.Name + "  : " + ft.Type,
							odd ? Brushes.DimGray : Brushes.DarkGray,
							Brushes.White,
							new Rect(left + 0, top, 199, 10));
						int c = 0;
						// This match uses the whole Type string, unlike the first-segment match in
						// Data. The first matching item is listed, and a red square marks that
						// more items share the property.
						foreach (FieldItemCore fi in this.Children.OfType<FieldItemCore>().Where(p => p.Type == ft.Name)) {
							if (c == 0) {
								fi.Bounded = true;
								drawBoxText(dc,
								" > " + fi.ColumnName,
								odd ? Brushes.DarkGreen : Brushes.Green,
								Brushes.White,
								new Rect(left + 200, top, 199, 10));
								c++;
							}
							else {
								dc.DrawRectangle(Brushes.Red, null, new Rect(left + 202, top, 10, 10));
								break;
							}

						}

						top += 10;
					}

					top = 100;
					odd = true;
					// Unbound items are listed in the third column, starting at y 100.
					foreach (FieldItemCore fi in this.Children.OfType<FieldItemCore>().Where(p => !p.Bounded)) {
						odd = !odd;
						drawBoxText(dc,
								" > " + fi.ColumnName,
								odd ? Brushes.DarkRed : Brushes.Red,
								Brushes.White,
								new Rect(left + 400, top, 199, 10));
						top += 10;
					}
				}
				else {
					drawBoxText(dc,
						" !!! NO OBJECT TYPE DEFINED OR TYPE INVALID!!! ",
						Brushes.Red,
						Brushes.White,
						new Rect(left + 0, top - 10, 400, 10));
				}
			}
			base.OnRender(dc);
		}
		/// <summary>
		/// Fills rect, then draws the text 2 pixels in from the left and 1 pixel up. Empty text
		/// gives only the box.
		/// </summary>
		void drawBoxText(DrawingContext dc, string text, Brush bkg, Brush frg, Rect rect)
		{
			dc.DrawRectangle(bkg, null, rect);
			if (!string.IsNullOrEmpty(text)) {
				ft = new FormattedText(
						text,
						System.Globalization.CultureInfo.CurrentCulture,
						FlowDirection.LeftToRight,
						new Typeface("Arial"),
						10,
						frg);
				dc.DrawText(ft, new Point(rect.Left + 2, rect.Top - 1));
				}
		}

		FormattedText ft;
		bool t;

		private IoEntityList ioEntityList;
		public IoEntityList IoEntityList
		{
			get
			{
				return ioEntityList;
			}
			set
			{
				if (value == ioEntityList)
				{
					return;
				}
				ioEntityList = value;
			}
		}
		
		string entity;
		
		[Browsable(true)][Category(" IO Data")]
		public string Entity
		{
			get { return entity; }
			set { entity = value; 
				// Outside the designer, the name is only stored and FieldTypes stays empty.
				if (DesignerProperties.GetIsInDesignMode(this)) { this.setEntity(value); }
				
		       }
		}
		
		object data;
		
		void setEntity(string entity)
		{
			// Type.GetType returns null for a name it cannot resolve. FieldTypes is then left
			// empty, and the render shows the no-type warning.
			Type t = Type.GetType(entity);
			this.FieldTypes.Clear();
			if (t != null) {
				var props = t.GetProperties();
				foreach (PropertyInfo i in props) {
					string post = "";
					if (i.PropertyType.IsGenericType) {
						// Only the first generic argument is appended, after the CLR type name.
						// For example, List<int> gives "List`1<Int32>".
						post = "<" + i.PropertyType.GetGenericArguments()[0].Name+">";
					}
					this.FieldTypes.Add(new FieldType() { Name = i.Name, Type = i.PropertyType.Name + post });
				}
			}
			this.InvalidateVisual();
		}

	}
}
