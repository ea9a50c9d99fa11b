using System;

namespace WelroNex.WPF.Gui.BindingEditorComponent
{
	/// <summary>
    /// The delegate for the Saved event, which gets fired when the Save button is clicked in the control.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">the arguments providing the memorystream of the converter.</param>
    public delegate void SaveConverterEventHandler(PreferencesControlCore sender, SaveConverterEventArgs e);

    /// <summary>
    /// A class that handle those aspects of the Binding Editor that need to know what kind of elements it is paired up with
    /// </summary>
    public class BindingEditorHandler
    {
        /// <summary>
        /// The Binding Editor this handler deals with
        /// </summary>
        public BindingEditor BindingEditor;

        /// <summary>
        /// Stored the Binding Editor that this deals with
        /// </summary>
        /// <param name="bindingEditor">the Binding Editor this handler deals with</param>
        public BindingEditorHandler(BindingEditor bindingEditor)
        {
            // The editor is stored as given, with no null check.
            BindingEditor = bindingEditor;
        }


        /// <summary>
        /// To be overridden, aligns the lines to the correct visual elements, and sets the content appropriately.
        /// Not implementing this method means that nothing will happen.
        /// </summary>
        /// <exception cref="NotImplementedException">DEV-Only exception warning you've not yet set this method for your application</exception>
        public virtual void RefreshLinkVisuals()
        {
            // The base always throws, so each application must override this along with
            // AddLinkVisual and RemoveLinkVisual.
            throw new NotImplementedException("Implement RefreshLinkVisuals!  Don't forget to set Source- and TargetVisual in new LinkVisual");
        }

        /// <summary>
        /// To be over-ridden, creates a LinkVisual between the two items
        /// </summary>
        /// <exception cref="NotImplementedException">DEV-Only exception warning you've not yet set this method for your application</exception>
        public virtual void AddLinkVisual(BindingItem item, BindingItem bindingItem)
        {
            // Overrides must set both SourceVisual and TargetVisual on the new LinkVisual.
            throw new NotImplementedException("Implement AddLinkVisual! Don't forget to set Source- and TargetVisual in new LinkVisual");
        }

        /// <summary>
        /// To be overriden, removes a linkVisual that's passed in
        /// </summary>
        /// <param name="linkVisual"></param>
        /// <exception cref="NotImplementedException">DEV-Only exception warning you've not yet set this method for your application</exception>
        public virtual void RemoveLinkVisual(LinkVisual linkVisual)
        {
            // Calling the base from an override throws.
            throw new NotImplementedException("Implement RemoveLinkVisual! Don't forget to set Source- and TargetVisual in new LinkVisual");
        }
    }
    
}
