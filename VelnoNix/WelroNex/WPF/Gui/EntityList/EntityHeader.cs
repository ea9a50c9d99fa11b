/*
 * Builds the column header strip of an entity list from an item template. Assigning EntityTemplate
 * disposes and removes the previous header cells. It then rebuilds, inside one grid, a header
 * field and a resize splitter for each FieldItemCore of the template. The grid's columns carry
 * size-group names built from the template's ListGuid, so other grids in the same shared-size
 * scope that use those names keep matching widths. IsSortable and IsGroupable only store their
 * value and raise PropertiesChanged.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using WelroNex.WPF.Gfx;

namespace WelroNex.WPF.Gui.EntityList
{
    /// <summary>
    /// The Header at the top of the Entity List
    /// </summary>
    public class EntityHeader : IoWPFToolBar
    {
        public event RoutedEventHandler PropertiesChanged;
        public IoEntityList EntityList { get; set; }

        /// <summary>
        /// The constructor adds this grid to the toolbar's children, and the template setter
        /// rebuilds its content in place, so the same grid instance serves the header for its whole
        /// lifetime.
        /// </summary>
        public System.Windows.Controls.Grid Grid = new Grid();

        EntityItemTemplate entityTemplate;
        [Browsable(false), Category(" IO Data")]
        public EntityItemTemplate EntityTemplate
        {
            get { return entityTemplate; }
            set
            {
                // A null template is ignored, so the current columns and entityTemplate stay as
                // they are.
                if (value == null) return;
                Grid.Children.OfType<IDisposable>().ToList().ForEach(p => p.Dispose());
                Grid.Children.Clear();
                Grid.ColumnDefinitions.Clear();
                entityTemplate = value;

                // Column index; only FieldItemCore children of the template get a column, so other
                // child types do not advance it.
                int i = 0;

                //INSERTING COLUMNS
                foreach (FieldItemCore col in value.Children.OfType<FieldItemCore>())
                {
                    EntityHeaderField h = new EntityHeaderField() { Text = col.ColumnName, Type = col.Type, EntityHeader = this};
                    h.Margin = new Thickness(1);
                    h.SetValue(Grid.ColumnProperty, i);
                    Grid.Children.Add(h);
                    // The group name is the ListGuid text followed by the column index; for
                    // example, column 2 gets ListGuid + "2". The starting width comes from the
                    // field's ColumnWidth.
                    Grid.ColumnDefinitions.Add(new ColumnDefinition() { SharedSizeGroup = (value.ListGuid + "" + i), Width = new GridLength(col.ColumnWidth) });
                    col.SharedSizeGroupId = ("c" + i);
                    // The splitter sits on the right edge of the same column, and the -3 right
                    // margin lets it reach 3 px past that edge. A transparent background still
                    // takes mouse input, so the splitter is invisible but can be dragged.
                    GridSplitter s = new GridSplitter() { Width =4, HorizontalAlignment = HorizontalAlignment.Right, Background = Brushes.Transparent, Margin = new Thickness(0,0,-3,0) };
                    s.SetValue(Grid.ColumnProperty, i);
                    Grid.Children.Add(s);
                    
                    i++;
                }
            }
        }
        private bool isSortable = true;
        /// <summary>
        /// Default is true. when set to false the columns cant be sorted by clicking them
        /// </summary>
        [DefaultValue(true), Browsable(false)]
        [Category(" IO Design")]
        public bool IsSortable
        {
            get { return isSortable; }
            // Listeners get the header as sender and null args, and the event fires on every
            // assignment, even when the value is unchanged.
            set { isSortable = value; if (PropertiesChanged != null) PropertiesChanged(this, null); }
        }

        private bool isGroupable = true;
        /// <summary>
        /// Default is true. when set to false the columns cant be grouped by right-clicking them
        /// </summary>
        [DefaultValue(true)]
        [Category(" IO Design"), Browsable(false)]
        public bool IsGroupable
        {
            get { return isGroupable; }
            set { isGroupable = value; if (PropertiesChanged != null) PropertiesChanged(this, null); }
        }

        public EntityHeader()
        {
            Children.Add(Grid);
        }

        public void SetVisibility()
        {
        }
    }
}
