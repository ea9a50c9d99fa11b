/*
 * One header cell of an entity list. A left click sorts by this field's Type, and a right click
 * offers a context menu to sort either way or to group. Before setting its own flag, each action
 * clears the sort or group flags on every header field in the same grid, so only one field shows
 * the active state. The menu items and icons are static, so they are shared by all fields, and
 * each new menu unhooks the previous items whichever field built them. Icon bitmaps load once per
 * file name and are then reused from a cache.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections;

namespace WelroNex.WPF.Gui.EntityList
{
    /// <summary>
    /// A single header item of an IoWPFEntityList
    /// </summary>
    public partial class EntityHeaderField : IoWPFButton
	{
		/// <summary>
		/// Keyed by resource file name and holding frozen BitmapImage values, shared by every
		/// field.
		/// </summary>
		static readonly Hashtable imageCache = new Hashtable();
		static Image iconSort;
		static Image iconSortDec;
		static Image iconGroup;

		bool isGroupBy;
		bool isOrderBy;
		bool isOrderByDec;

		ContextMenu menu;
		static MenuItem miSort;
		static MenuItem miSortDec;
		static MenuItem miGroup;

		public string Type { get; set; }
		public bool IsGroupBy
		{
			get { return isGroupBy; }
			set 
			{
				isGroupBy = value; 
				imgGroupBy.Visibility = value ? Visibility.Visible : Visibility.Collapsed; 
			}
		}

		public bool IsOrderBy
		{
			get { return isOrderBy; }
			set 
			{ 
				isOrderBy = value; 
				imgOrderBy.Visibility = value ? Visibility.Visible : Visibility.Collapsed; 
			}
		}
		public bool IsOrderByDec
		{
			get { return isOrderByDec; }
			set 
			{ 
				isOrderByDec = value; 
				imgOrderByDec.Visibility = value ? Visibility.Visible : Visibility.Collapsed; 
			}
		}

		public EntityHeader EntityHeader { get; set; }

		public EntityHeaderField()
		{
			// Each constructor puts new static Image elements in place. Their sources come from
			// the cache, so the same bitmap is reused each time.
			iconSort = new Image()
			           {
			           	Height = 16, Width = 16,
			           	Source = (BitmapImage) CreateBitmapImage("sort_az_descending_16.png")
			           };
			iconSortDec = new Image()
			              {
			              	Height = 16, Width = 16,
			              	Source = (BitmapImage) CreateBitmapImage("sort_az_ascending_16.png")
			              };
			iconGroup = new Image()
			            {
			            	Height = 16, Width = 16,
			            	Source = (BitmapImage) CreateBitmapImage("pin2_blue_16.png")
			            };

			InitializeComponent();
		}

		public override void Dispose()
		{
			base.Dispose();

			// The menu items are static, so this detaches items that another field may have
			// created as well.
			if (miSort != null) { miSort.Click -= miSort_Click; miSort.Icon = null; }
			if (miSortDec != null) { miSortDec.Click -= miSortDec_Click; miSortDec.Icon = null; }
			if (miGroup != null) { miGroup.Click -= miGroup_Click; miGroup.Icon = null; }
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown(e);

			// The menu is built at preview time so that it reflects the header's current
			// IsGroupable and IsSortable. With neither set, the menu is removed so no empty menu
			// opens.
			if (e.RightButton == MouseButtonState.Pressed)
			{
				if (EntityHeader.IsGroupable || EntityHeader.IsSortable)
				{
					ContextMenu = CreateContextMenu();
				}
				else
				{
					ContextMenu = null;
				}
			}
		}

		private ContextMenu CreateContextMenu()
		{
			menu = new ContextMenu();

			// Unhook the previous items before replacing them, so discarded items keep no handler and give back their icons.
			if (miSort != null) { miSort.Click -= miSort_Click; miSort.Icon = null; }
			if (miSortDec != null) { miSortDec.Click -= miSortDec_Click; miSortDec.Icon = null; }
			if (miGroup != null) { miGroup.Click -= miGroup_Click; miGroup.Icon = null; }

			// Both sort items are added only together, and grouping is added on its own, so a menu
			// can hold one, two or three items.
			if (EntityHeader.IsSortable)
			{
				miSort = new MenuItem() { Header = "Sort A-Z", Icon = iconSort };
				miSort.Click += new RoutedEventHandler(miSort_Click);
				menu.Items.Add(miSort);

				miSortDec = new MenuItem() { Header = "Sort Z-A", Icon = iconSortDec };
				miSortDec.Click += new RoutedEventHandler(miSortDec_Click);
				menu.Items.Add(miSortDec);
			}

			if (EntityHeader.IsGroupable)
			{
				miGroup = new MenuItem() { Header = "Group By", Icon = iconGroup };
				miGroup.Click += new RoutedEventHandler(miGroup_Click);
				menu.Items.Add(miGroup);
			}

			return menu;
		}

		private void miSort_Click(object sender, RoutedEventArgs e)
		{
			// The second argument is false here and true in the Z-A handler, which passes the same
			// Type.
			EntityHeader.EntityList.SortBy(Type, false);

			ResetHeaderStatusSort();
			IsOrderBy = true;
		}

		private void miSortDec_Click(object sender, RoutedEventArgs e)
		{
			EntityHeader.EntityList.SortBy(Type, true);

			ResetHeaderStatusSort();
			IsOrderByDec = true;
		}

		private void miGroup_Click(object sender, RoutedEventArgs e)
		{
			// Grouping passes the field's display Text along with its Type.
			EntityHeader.EntityList.GroupBy(Type, Text);

			ResetHeaderStatusGroup();
			IsGroupBy = true;
		}

		private void ResetHeaderStatusSort()
		{
			// Only EntityHeaderField children of the header grid are cleared. The caller then sets
			// the flag on the clicked field.
			foreach (EntityHeaderField _header in EntityHeader.Grid.Children.OfType<EntityHeaderField>())
			{
				_header.IsOrderBy = false;
				_header.IsOrderByDec = false;
			}
		}
		private void ResetHeaderStatusGroup()
		{
			foreach (EntityHeaderField _header in EntityHeader.Grid.Children.OfType<EntityHeaderField>())
			{
				_header.IsGroupBy = false;
			}
		}

		public override void OnClick()
		{
			base.OnClick();

			if (EntityHeader.IsSortable)
			{
				// The click only toggles away from ascending: an ascending field becomes
				// descending, and a descending or unsorted field becomes ascending.
				if (isOrderBy)
				{
					EntityHeader.EntityList.SortBy(Type, true);
					ResetHeaderStatusSort();
					IsOrderByDec = true;
				}
				else
				{
					EntityHeader.EntityList.SortBy(Type, false);
					ResetHeaderStatusSort();
					IsOrderBy = true;
				}
			}
		}

		public static BitmapImage CreateBitmapImage(string fileName)
		{
			// A repeated file name returns the same cached instance. Only BitmapImage values are
			// stored, so the `as` cast finds one.
			if (imageCache.ContainsKey(fileName))
			{
				return imageCache[fileName] as BitmapImage;
			}

			var _bitmapImage = new BitmapImage(
				new Uri("pack://application:,,,/VelnoNix;component/Resources/" + fileName, UriKind.RelativeOrAbsolute));
			// Freezing makes the bitmap read-only, which lets one instance be shared by every icon
			// and used from other threads.
			_bitmapImage.Freeze();
			imageCache.Add(fileName, _bitmapImage);
			return _bitmapImage;
		}
    }
}
