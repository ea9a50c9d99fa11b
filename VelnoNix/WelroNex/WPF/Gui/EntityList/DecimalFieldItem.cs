/*
 * Shows a field value as a label and swaps in a number text box for editing. The base class drives
 * the swap through OnIsEditMode and passes values through OnSetValue. The editor is built on first
 * edit. When it loads, it takes keyboard focus, copies the current value and selects its text.
 * Each text change is written back to Value, and losing focus ends edit mode, which brings the
 * label back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using WelroNex.WPF.Gui.Resources;

namespace WelroNex.WPF.Gui.EntityList
{
	public class DecimalFieldItem : FieldItemCore, IStringHighlightable
	{
		
		public readonly IoWPFControlLabel Label;
		
		/// <summary>
		/// Handlers are detached only if the editor was ever created, since the Editor getter is
		/// what creates and wires it.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (editor != null) {
				editor.LostFocus -= (editor_LostFocus);
				editor.Loaded -= (editor_Loaded);
				editor.TextChanged -= (editor_TextChanged);
			}
		}
		
		private TextBox editor;
		public TextBox Editor 
		{ 
		get { 
			if (editor == null) {
				// Created lazily, so rows that are never edited carry no text box. The three
				// handlers are attached once, here.
				editor = new IoWPFNumberTextBox() { 
					Background = IoWPFPreferences.ColorSelected,
					Foreground = IoWPFPreferences.ColorSelectedFgr,
					};
				editor.LostFocus += (editor_LostFocus);
				editor.Loaded += (editor_Loaded);
				editor.TextChanged += (editor_TextChanged);
				editor.Padding = new Thickness(0);
			
			}
			return editor; 
		} 
		}
			
		public DecimalFieldItem()
		{
			Label = new IoWPFControlLabel() { Padding = new Thickness(2), Foreground = IoWPFPreferences.ColorControlFgr };
			Content = Label;

		}
		void editor_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Unhooking around the assignment stops any text update caused by setting Value from
			// re-entering this handler.
			editor.TextChanged -= (editor_TextChanged);
			this.Value = editor.Text;
			editor.TextChanged += (editor_TextChanged);
		}
		void editor_LostFocus(object sender, RoutedEventArgs e)
		{
			// Leaving edit mode makes OnIsEditMode put the label back as Content.
			this.IsEditMode = false;
		}
		void editor_Loaded(object sender, RoutedEventArgs e)
		{
			// Focus and select-all let typing replace the shown value at once. A null Value leaves
			// the text box's current text unchanged.
			Keyboard.Focus(editor);
			if (Value != null) {
				editor.Text = Value.ToString();
			}
		editor.SelectAll();

		}
		public override void OnSetValue(object value)
		{
			base.OnSetValue(value);
			
			// A null value shows as empty.
			this.Label.Content = value != null ? value.ToString() : "";
		}
		public override void OnIsEditMode(bool isEditMode)
		{
			base.OnIsEditMode(isEditMode);
			if (isEditMode) {
				Content = Editor;
			}
			else {
				Content = Label;
			}
		}
		public override bool OnCheckChange(object initialValue, object currentValue)
		{
			// A change is reported when the text of the current value differs from the initial one;
			// null counts as empty text.
			return System.Convert.ToString(initialValue) != System.Convert.ToString(currentValue);
		}
	

		public string FoundHighlight
		{
			set { 
				Label.FoundHighlight = value; 
			}
		}
		
		public string Text { 
			// Reads the label, so it returns the last displayed value, or empty text when the
			// label holds none.
			get { return (Label.Content != null) ? Label.Content.ToString() : "";  }
		}
		
	}
}
