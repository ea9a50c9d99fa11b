/*
 * Base for a binding-editor converter: by default it passes input through unchanged and draws its
 * image as an icon. ShowPreferences places the preferences control over a blurred editor grid and
 * subscribes to its Saved and Canceled events. Either event ends in HidePreferences, which removes
 * the blur, clears the grid and unsubscribes. A save first stores the stream's bytes in
 * AssemblyPreferences and redraws the linked converter.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui.BindingEditorComponent {
    public class ConverterCore {

        public BitmapImage Image { get; set; }

        public PreferencesControlCore PreferencesControl  { get; set; }

        public virtual byte[] AssemblyPreferences { get; set; }

        public string Title { get; set; }
        
        public virtual object Data { get; set; }

        public LinkVisual LinkVisual { get; set; }

        public BindingEditor BindingEditor { get; set; }
        
        public virtual void Init() {
        }
        
        public virtual object Execute(object inputValue) {
            return inputValue;
        }

        public virtual void DrawConverter(DrawingContext dc) {
            // The image is drawn as a 16×16 icon inset by 2 units from the top-left corner.
            dc.DrawImage(Image, new Rect(2, 2, 16, 16));
        }

        public void ShowPreferences() {
            BindingEditor.BindingEditorGrid.Effect = new System.Windows.Media.Effects.BlurEffect { Radius = 4, KernelType = System.Windows.Media.Effects.KernelType.Box };
            this.BindingEditor.PreferencesGrid.Children.Add(this.LinkVisual.Converter.ConverterCore.PreferencesControl);
            // NaN width and height let the control size itself to the grid cell, and the column
            // span of 3 stretches it across three columns.
            this.LinkVisual.Converter.ConverterCore.PreferencesControl.Width = double.NaN;
            this.LinkVisual.Converter.ConverterCore.PreferencesControl.Height = double.NaN;
            this.LinkVisual.Converter.ConverterCore.PreferencesControl.Opacity = 0.7;
            this.LinkVisual.Converter.ConverterCore.PreferencesControl.SetValue(Grid.ColumnSpanProperty, 3);
            PreferencesControl.Saved += MappingBindingHandler_Saved;
            PreferencesControl.Canceled += MappingBindingHandler_Canceled;
        }

        public void HidePreferences() {
            BindingEditor.BindingEditorGrid.Effect = null;
            // Clears every child of PreferencesGrid, not only the control added by
            // ShowPreferences.
            this.BindingEditor.PreferencesGrid.Children.Clear();
            // Unsubscribing keeps a later ShowPreferences from attaching these handlers a second
            // time.
            PreferencesControl.Saved -= MappingBindingHandler_Saved;
            PreferencesControl.Canceled -= MappingBindingHandler_Canceled;       
        }

        void MappingBindingHandler_Canceled(object sender, RoutedEventArgs e) {
            HidePreferences();
        }
        public virtual void SaveToPreferences() {

        }
        public virtual void MappingBindingHandler_Saved(object sender, SaveConverterEventArgs e) {
            // MemoryStream.ToArray copies the whole stream's contents regardless of its current
            // position.
            AssemblyPreferences = e.memoryStream.ToArray();
            LinkVisual.Converter.Redraw();
            HidePreferences();
        }

    }

}
