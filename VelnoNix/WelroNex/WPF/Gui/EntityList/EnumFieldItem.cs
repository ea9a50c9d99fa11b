/*
 * Shows an enum value in a list cell as a label and edits it through a drop-down of the type's
 * members. OnIsEditMode swaps the cell content between the label and a combo box that is built on
 * first use. When the combo box loads, it is filled by reflection from the value's type and
 * preselected. Picking an entry writes that member to Value, and OnSetValue then refreshes the
 * label and leaves edit mode. isSelecting stops a focus loss caused by the open drop-down from
 * ending the edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using WelroNex.WPF.Gfx;
using System.Windows;
using System.Reflection;

namespace WelroNex.WPF.Gui.EntityList
{
    public class EnumFieldItem : FieldItemCore, IStringHighlightable
    {
        /// <summary>
        /// True only while the drop-down is open; it is cleared when the drop-down closes, when a
        /// selection is made and when a value is set.
        /// </summary>
        bool isSelecting = false;

        public readonly IoWPFControlLabel Label;
        ComboBox editor;
        /// <summary>
        /// Unhooks the handlers attached in the Editor getter; when the editor was never built
        /// there is nothing to detach.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (editor != null)
            {
                editor.LostFocus -= new RoutedEventHandler(editor_LostFocus);
                editor.Loaded -= new RoutedEventHandler(editor_Loaded);
                editor.SelectionChanged -= new SelectionChangedEventHandler(editor_SelectionChanged);
                editor.DropDownClosed -= new EventHandler(editor_DropDownClosed);
                editor.DropDownOpened -= new EventHandler(editor_DropDownOpened);
            }
        }

        public String FoundHighlight
        { set {  Label.FoundHighlight = value; } }

        /// <summary>
        /// Gives an empty string when the label has no content.
        /// </summary>
        public String Text
        { 
            get 
            {
                if (Label.Content == null)
                    return "";
                return Label.Content.ToString();
            } 
        }

        public ComboBox Editor
        {
            get
            {
                // The combo box is built on the first read and reused afterwards, and its handlers
                // are attached only here.
                if (editor == null)
                {
                    editor = new ComboBox();
                    editor.Background = IoWPFPreferences.ColorSelected;
                    editor.Foreground = IoWPFPreferences.ColorSelectedFgr;
                    editor.LostFocus += new RoutedEventHandler(editor_LostFocus);
                    editor.Loaded += new RoutedEventHandler(editor_Loaded);
                    editor.SelectionChanged += new SelectionChangedEventHandler(editor_SelectionChanged);
                    editor.Padding = new Thickness(0);
                    editor.DropDownClosed += new EventHandler(editor_DropDownClosed);
                    editor.DropDownOpened += new EventHandler(editor_DropDownOpened);
                }

                // Every read of Editor moves focus to this item, including the read made by
                // OnIsEditMode.
                this.Focus();
                return editor;
            }
        }

        void editor_DropDownOpened(object sender, EventArgs e)
        {
            isSelecting = true;
        }

        public EnumFieldItem()
        {
            Label = new IoWPFControlLabel() { Padding = new Thickness(2), Foreground = IoWPFPreferences.ColorControlFgr };
            Content = Label;
        }

        void editor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            isSelecting = false;
            // The handler detaches itself while it writes Value and leaves edit mode, so selection
            // changes raised by those steps do not re-enter it; it reattaches at the end.
            editor.SelectionChanged -= new SelectionChangedEventHandler(editor_SelectionChanged);
            // SelectedItem is a KeyValuePair from the dictionary built in editor_Loaded. The first
            // .Value unwraps the nullable and the second takes the member object.
            Value = (editor.SelectedItem as KeyValuePair<string, object>?).Value.Value;

            IsEditMode = false;
            editor.SelectionChanged += new SelectionChangedEventHandler(editor_SelectionChanged);
        }

        void editor_LostFocus(object sender, RoutedEventArgs e)
        {
            // While the drop-down is open, focus moves into its popup, so the edit is kept until a
            // selection is made or the drop-down closes.
            if (!isSelecting)
                IsEditMode = false;
        }

        void editor_DropDownClosed(object sender, EventArgs e)
        {
            isSelecting = false;
        }

        void editor_Loaded(object sender, RoutedEventArgs e)
        {
            // Detached while ItemsSource and SelectedValue are set, so the initial preselection is
            // not handled as a user choice.
            editor.SelectionChanged -= new SelectionChangedEventHandler(editor_SelectionChanged);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Takes the public fields of the value's type except value__, which on an enum holds
            // the underlying number rather than a member; for static members GetValue ignores its
            // argument. For an enum with members A and B, the dictionary becomes {"A": A, "B": B}.
            foreach (FieldInfo f in Value.GetType().GetFields().Where(p => p.Name != "value__"))
            {
                dict.Add(f.Name, f.GetValue(Value));
            }

            editor.ItemsSource = dict;
            editor.DisplayMemberPath = "Value";
            editor.SelectedValuePath = "Key";
            // Selects by key, that is, the entry whose member name equals Value.ToString(); for
            // value B that is "B".
            editor.SelectedValue = Value.ToString();
            editor.SelectionChanged += new SelectionChangedEventHandler(editor_SelectionChanged);

            // The member equal to the stored value is assigned with OnSetValue suppressed, so the
            // label and edit mode stay untouched.
            ignoreOnSetValue = true;
            // If no member equals the value, FirstOrDefault gives null and the current Value is
            // kept.
            Value = dict.Values.FirstOrDefault(v => v.Equals(Value)) ?? Value;
            ignoreOnSetValue = false;
        }

        bool ignoreOnSetValue = false;
        public override void OnSetValue(object value)
        {
            if (ignoreOnSetValue) return;
            base.OnSetValue(value);
            // The label shows the value's text form, which for an enum member is its name.
            Label.Content = value.ToString();
            isSelecting = false;
            IsEditMode = false;
        }

        public override void OnIsEditMode(bool isEditMode)
        {
            base.OnIsEditMode(isEditMode);

            if (isEditMode)
            {
                Content = Editor;
            }
            else
            {
                Content = Label;
            }
        }

        /// <summary>
        /// Values count as changed only when their text forms differ, so two objects with the same
        /// text count as unchanged.
        /// </summary>
        public override bool OnCheckChange(object initialValue, object currentValue)
        {
            return initialValue.ToString() != currentValue.ToString();
        }
    }
}
