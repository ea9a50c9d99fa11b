/*
 * A grid that shows a source object list and a target object list beside a canvas, and keeps a
 * list of LinkVisual items drawn for the links. Scrolling either list redraws every link visual.
 * The mouse wheel over the canvas scrolls both lists together. The Handler property must be set
 * before any item is added, because each add method ends by asking the handler to refresh the link
 * visuals.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WelroNex.WPF.Gui.BindingEditorComponent
{
	public partial class BindingEditor : Grid, IDisposable
	{
		public IoWPFObjectList OlSource;
		public IoWPFObjectList OlTarget;
		public Canvas Canvas;
		public List<LinkVisual> LinkVisuals = new List<LinkVisual>();

		BindingEditorHandler handler;

		public BindingEditor()
		{
			InitializeComponent();

			// The parts come from the SingleContent of the named panels through an `as` cast. The
			// subscriptions below need both lists and the canvas to be present.
			OlSource = gpSource.SingleContent as IoWPFObjectList;
			OlTarget = gpTarget.SingleContent as IoWPFObjectList;
			Canvas = gpCanvas.SingleContent as Canvas;

			OlSource.ListScrollViewer.ScrollChanged += ListScrollViewer_ScrollChanged;
			OlTarget.ListScrollViewer.ScrollChanged += ListScrollViewer_ScrollChanged;

			Canvas.MouseWheel += Canvas_MouseWheel;
			
			// A transparent background lets the canvas take mouse input, such as the wheel and box
			// selection, over its empty areas.
			Canvas.Background = Brushes.Transparent;
			var selectionHandler = new IoWPFBoxSelectionHandler(Canvas, true);
			selectionHandler.LookupLevel = 2;
		}

		void Canvas_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			// A quarter of the wheel delta is used, so one standard notch of 120 moves each list
			// 30 units. Subtracting the delta means wheeling up scrolls up.
			OlSource.ListScrollViewer.ScrollToVerticalOffset(OlSource.ListScrollViewer.VerticalOffset - e.Delta / 4);
			OlTarget.ListScrollViewer.ScrollToVerticalOffset(OlTarget.ListScrollViewer.VerticalOffset - e.Delta  / 4);
		}

		private void ListScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Link positions depend on the scroll offsets of the lists, so each link is
			// invalidated to redraw against its items' new places.
			foreach (var _link in LinkVisuals)
			{
				_link.InvalidateVisual();
			}
		}

		public void Dispose()
		{
			OlSource.ListScrollViewer.ScrollChanged -= ListScrollViewer_ScrollChanged;
			OlTarget.ListScrollViewer.ScrollChanged -= ListScrollViewer_ScrollChanged;
		}

		public Grid BindingEditorGrid
		{
			get { return bindingEditorGrid; }
			set { bindingEditorGrid = value; }
		}

		public Grid PreferencesGrid
		{
			get { return preferencesGrid; }
			set { preferencesGrid = value; }
		}

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("Must be set to a Handler")]
		public BindingEditorHandler Handler
		{
			get { return handler; }
			set { handler = value; }
		}

		public void AddSourceItem(BindingItem item)
		{
			// The item is added to the list before the handler check, so when the handler is
			// missing the item stays in the list and the exception is thrown afterwards.
			item.IsSource = true;
			OlSource.Add(item);

			if (handler == null)
			{
				throw new NotImplementedException("Define BindingEditorHandler!");
			}
			Handler.RefreshLinkVisuals();
		}

		public void AddTargetItem(BindingItem item)
		{
			item.IsSource = false;
			OlTarget.Add(item);

			if (handler == null)
			{
				throw new NotImplementedException("Define BindingEditorHandler!");
			}
			Handler.RefreshLinkVisuals();
		}

		public void AddItem(BindingItem item)
		{
			// The IsSource value already on the item picks the list here, and the item is left
			// unchanged. AddItem throws a plain Exception, not NotImplementedException.
			if (item.IsSource)
			{
				OlSource.Add(item);
			}
			else
			{
				OlTarget.Add(item);
			}

			if (handler == null)
			{
				throw new System.Exception("Define BindingEditorHandler!");
			}
			Handler.RefreshLinkVisuals();
		}
	}
}
