/*
 * Shows a field value as a label and swaps in a lazily built TextBox while in edit mode. Gaining
 * focus puts the base into edit mode, OnIsEditMode replaces Content with the editor, and the
 * editor's Loaded handler takes keyboard focus and copies the value in. Each keystroke writes
 * Value back, which relabels through OnSetValue. Losing focus ends edit mode and shows the label
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelroNex.WPF.Gui.EntityList
{
    public class StringFieldItem : FieldItemCore, IStringHighlightable
    {
        #region fields

        public readonly IoWPFControlLabel Label;
        private TextBox editor;
        #endregion

        #region naked members

        /// <summary>
        /// Built on first use and then reused, so its three handlers are attached once; Dispose
        /// detaches them.
        /// </summary>
        public TextBox Editor
        {
            get
            {
                if (editor == null)
                {
                    editor = new TextBox();
                    editor.Background = IoWPFPreferences.ColorSelected;
                    editor.Foreground = IoWPFPreferences.ColorSelectedFgr;
                    editor.LostFocus += new RoutedEventHandler(editor_LostFocus);
                    editor.Loaded += new RoutedEventHandler(editor_Loaded);
                    editor.TextChanged += new TextChangedEventHandler(editor_TextChanged);
                    editor.Padding = new Thickness(0);

                }

                return editor;
            }
        }
        #endregion

        #region constructor

        public StringFieldItem()
        {
            Label = new IoWPFControlLabel
            { Padding = new Thickness(2), Foreground = IoWPFPreferences.ColorControlFgr };

            Content = Label;
        }
        #endregion

        public override void Dispose()
        {
            base.Dispose();
            if (editor != null)
            {
                editor.LostFocus -= new RoutedEventHandler(editor_LostFocus);
                editor.Loaded -= new RoutedEventHandler(editor_Loaded);
                editor.TextChanged -= new TextChangedEventHandler(editor_TextChanged);
            }
        }

        /// <summary>
        /// Detaches itself while Value is written, so a text change caused by that write cannot
        /// re-enter this handler.
        /// </summary>
        private void editor_TextChanged(object sender, TextChangedEventArgs e)
        {
            editor.TextChanged -= new TextChangedEventHandler(editor_TextChanged);
            Value = editor.Text;
            editor.TextChanged += new TextChangedEventHandler(editor_TextChanged);
        }

        private void editor_LostFocus(object sender, RoutedEventArgs e)
        {
            IsEditMode = false;
        }

        /// <summary>
        /// Runs each time the editor enters the visual tree, so every edit starts focused with the
        /// current value fully selected.
        /// </summary>
        private void editor_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(editor);
            if (Value != null)
                editor.Text = Value.ToString();
            editor.SelectAll();
        }

        public override void OnSetValue(object value)
        {
            base.OnSetValue(value);

            // value is never null here, since the Value setter returns early on null.
            Label.Content = value.ToString();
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
        /// Reports a change only when the initial value is a non-empty string whose text differs
        /// from the current value's. A null, empty or non-string initial value always counts as
        /// unchanged: initial "ab" with current "abc" gives true, while initial "" with current
        /// "abc" gives false.
        /// </summary>
        public override bool OnCheckChange(object initialValue, object currentValue)
        {
            return (!string.IsNullOrEmpty(initialValue as string)
                && !string.IsNullOrEmpty(initialValue as string)
                && !initialValue.ToString().Equals(currentValue.ToString()));
        }

        #region IStringHighlightable Members

        public string FoundHighlight
        {
            set { Label.FoundHighlight = value; }
        }
        public string Text { get { return Label.Content != null ? Label.Content.ToString() : ""; } }
        #endregion
    }
}
