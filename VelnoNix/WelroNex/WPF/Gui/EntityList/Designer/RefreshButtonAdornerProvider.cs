using System.ComponentModel;
using System.Windows.Media;
using Microsoft.Windows.Design.Interaction;
using Microsoft.Windows.Design.Model;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Microsoft.Windows.Design.Metadata;
using Microsoft.Windows.Design.Features;

namespace WelroNex.WPF.Gui.EntityList.Designer
{
	/// <summary>
	/// Shows a Refresh button on the selected control in the designer. The click and mouse handlers
	/// currently do nothing.
	/// </summary>
	class RefreshButtonAdornerProvider : PrimarySelectionAdornerProvider
	{
		/// <summary>
		/// The designer item that is being adorned. Save for deactivation.
		/// </summary>
		private ModelItem adornedControlModel;
		private ModelEditingScope batchedChange;
		/// <summary>
		/// The refresh button shown on the adorned control.
		/// </summary>
		private Button refreshButton;
		/// <summary>
		/// The panel that hosts the refresh button.
		/// </summary>
		private AdornerPanel skewButtonAdornerPanel;


		/// <summary>
		/// Called as a new Adorner to be associated with the design time control.
		/// The first adorner provided will be the primary selection adorner.
		/// </summary>
		public RefreshButtonAdornerProvider()
		{
			this.refreshButton = new Button();
		}

		/// <summary>
		/// Called by Cider designer when the provider is initially created and associated with the designer item.
		/// </summary>
		/// <param name="item">The design time item.</param>
		/// <param name="view">The view of the design item, same as <paramref name="item"/>.View.</param>
		protected override void Activate(ModelItem item, System.Windows.DependencyObject view)
		{
			this.adornedControlModel = item;

			//consider all changes on the adorned item
			this.adornedControlModel.PropertyChanged += new PropertyChangedEventHandler(this.AdornedControlModel_PropertyChanged);

			//configure visual aspects
			this.refreshButton.Background = AdornerColors.RailFillBrush;
			this.refreshButton.Height = 20;
			this.refreshButton.Content = "Refresh";

			//configure host layout aspects
			AdornerPanel panel = this.Panel;
			// The button spans half the control's width and is offset by half its own width, so it
			// is centred. It uses its desired height and sits one full height below its position,
			// just under the control.
			AdornerPlacementCollection placementCollection = new AdornerPlacementCollection();


			AdornerPanel.SetHorizontalStretch(this.refreshButton, AdornerStretch.Stretch);
			AdornerPanel.SetVerticalStretch(this.refreshButton, AdornerStretch.None);

			// Layout coordinates make the placement follow the control's layout size and ignore
			// render transforms.
			panel.CoordinateSpace = AdornerCoordinateSpaces.Layout;

			placementCollection.SizeRelativeToContentWidth(0.5, 0);
			placementCollection.PositionRelativeToAdornerWidth(0.5, 0);
			placementCollection.SizeRelativeToAdornerDesiredHeight(1.0, 0);
			placementCollection.PositionRelativeToAdornerHeight(1.0, 0);
			AdornerPanel.SetPlacements(this.refreshButton, placementCollection);

			this.refreshButton.Click += new RoutedEventHandler(this.refreshButton_Click);
			this.refreshButton.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.slider_MouseLeftButtonUp);
			this.refreshButton.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.slider_MouseLeftButtonDown);

			base.Activate(item, view);
		}

		/// <summary>
		/// Get the nested AdornerPanel that hosts the refresh button.
		/// </summary>
		public AdornerPanel Panel
		{
			get
			{
				if (this.skewButtonAdornerPanel == null)
				{
					// Created on first access and added to Adorners once. Activate reaches this
					// through Panel, so repeated activations reuse the same panel.
					this.skewButtonAdornerPanel = new AdornerPanel();
					this.skewButtonAdornerPanel.Children.Add(this.refreshButton);
					this.Adorners.Add(this.skewButtonAdornerPanel);
				}
				return this.skewButtonAdornerPanel;
			}
		}

		/// <summary>
		/// Called by Cider designer when the selected control is removed from model tree, but allowed to be added again.
		/// AdornerProvider is deactivated until the adorned item is added to model tree again.
		/// </summary>
		protected override void Deactivate()
		{
			//detatch from events
			this.adornedControlModel.PropertyChanged -= new PropertyChangedEventHandler(this.AdornedControlModel_PropertyChanged);
			base.Deactivate();
		}

		/// <summary>
		/// Event handler to monitor properties of the adorned control.
		/// </summary>
		private void AdornedControlModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			
		}

		/// <summary>
		/// Event handler of refreshButton Click.
		/// </summary>
		private void refreshButton_Click(object sender, RoutedEventArgs e)
		{
		}

		private void slider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{

		}

		private void slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			
		}

	}
}
