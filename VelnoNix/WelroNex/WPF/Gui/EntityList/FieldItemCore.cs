using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace WelroNex.WPF.Gui.EntityList
{
    /// <summary>
    /// this semi-abstract class contains all attributes that are shared between all extensions of FieldItemCoreBase
    /// </summary>
    public class FieldItemCore : UserControl, IFieldItem, IDisposable
    {
        #region fields

        // was the initial value changed?
        [Category(" IO Data")]
        [Browsable(false)]
        private bool hasChanged;

        // is this text-item in text-edit mode?
        private bool isEditMode;

        // is this data-field a primary-key (database term)? 
        public bool Bounded;

        // type of this data-field (e.g. int, string)
        protected string type = "";

        // width of this data-frame
        private double columnWidth = 0;

        // is this data-frame optimized for list view?
        private bool isShownWhenCollapsed = false;

        // is this data-frame invisible?
        private bool isHidden = false;

        // this string contains the name of the shared size group definition
        private string sharedSizeGroupId;

        
        #endregion

        #region naked members

        /// <summary>
        /// OnHasChanged runs only when the flag actually flips.
        /// </summary>
        public bool HasChanged
        {
            get { return hasChanged; }
            set
            {
                if (value != hasChanged)
                {
                    hasChanged = value;
                    OnHasChanged(value);
                }
            }
        }

        [Category(" IO Data"), Browsable(true)]
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set
            {
                // Null values are dropped without notice, so a field can never be cleared to null
                // through this setter.
                if (value == null)
                    return;

                // store old value for rendering reasons
                OnPreviewSetValue(GetValue(ValueProperty));
                // backup initial timestamp
                if (InitValue == null)
                {
                    // The first value that is not null becomes the baseline for change detection,
                    // and it is never reset here.
                    InitValue = value;
                }

                // set if value was changed (omit empty string if that used to be null)
                HasChanged = OnCheckChange(InitValue, value);

                // SetValue calls valueChanged, which sets Value again with the same value; the
                // second pass compares the same pair again and rewrites the same value.
                SetValue(ValueProperty, value);

                // do some special actions
                OnSetValue(value);
            }
        }

        /// <summary>
        /// A value set by binding or styling enters through here and runs the same logic as the
        /// setter.
        /// </summary>
        private static void valueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IFieldItem)
            {
                ((FieldItemCore)d).Value = e.NewValue;
            }
        }

        private bool isEditable = true;
        /// <summary>
        /// is an entity-attribute editable?
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        [Category(" IO Design")]
        public bool IsEditable
        {
            get { return isEditable; }
            set { isEditable = value; }
        }

        /// <summary>
        /// Indicates if this entity-list-item is currently in edit-mode (changing value has to be allowed as well) 
        /// </summary>
        [Browsable(false)]
        public bool IsEditMode
        {
            get { return isEditMode; }
            set
            {
                // A field that is not editable is always forced out of edit mode, whatever value
                // is requested.
                bool tempMode = false;
                // check if item is editable at all
                if (IsEditable)
                    tempMode = value;
                if (tempMode != isEditMode)
                {
                    isEditMode = tempMode;
                    // The stored mode is passed on, so a field that is not editable never shows its
                    // editor.
                    OnIsEditMode(isEditMode);
                }
            }
        }

        [Category(" IO Data"), Browsable(true)]
        public virtual string Type
        {
            get { return type; }
            set
            {
                type = value;
                NotifyParent();
            }
        }

        private string columnName = "-";

        [Browsable(true)]
        [Category(" IO Design")]
        public double ColumnWidth
        {
            get { return columnWidth; }
            set
            {
                columnWidth = value;
                NotifyParent();
            }
        }

        [Category(" IO Design"), Browsable(true)]
        public string ColumnName
        {
            get { return columnName; }
            set
            {
                columnName = value;
                NotifyParent();
            }
        }

        [Category(" IO Design"), Browsable(true)]
        public bool IsPrimary { get; set; }

        /// <summary>
        /// is item shown if the list is collapsed?
        /// </summary>
        [Category(" IO Design"), Browsable(true)]
        public bool IsShownWhenCollapsed
        {
            get { return isShownWhenCollapsed; }
            set
            {
                isShownWhenCollapsed = value;
                NotifyParent();
            }
        }

        /// <summary>
        /// is item hidden from display?
        /// </summary>
        [Category(" IO Design"), Browsable(true)]
        [DefaultValue(false)]
        public bool IsHidden
        {
            get { return isHidden; }
            set
            {
                isHidden = value;
                NotifyParent();
            }
        }

        /// <summary>
        /// an items sharedSizeGroup is dynamically set by the parent and has not to be referred directly
        /// </summary>
        [Browsable(false)]
        public string SharedSizeGroupId
        {
            get { return sharedSizeGroupId; }
            set { sharedSizeGroupId = value; }
        }
        #endregion

        #region constructor

        /// <summary>
        /// NotifyParent does nothing at run time; it only refreshes the parent template in the
        /// designer.
        /// </summary>
        public FieldItemCore()
        {
            Focusable = true;
            Background = null;

            NotifyParent();

            SetValue(TabIndexProperty, 1);
        }
        #endregion

        #region virtual methods

        /// <summary>
        /// if an item is clicked (e.g. with mouse), then it has to be focussed automatically
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Calls the base mouse-down handler from the preview override; focus is taken before
            // the child gets the event.
            base.OnMouseDown(e);
            // only set focus, when the item is not in edit-mode (prevent from making the textbox disappear)
            if (!isEditMode)
                Focus();
        }

        /// <summary>
        /// if this item gains focus, then go into edit-mode
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Getting focus always asks for edit mode; IsEditMode drops the request if the field
            // is not editable.
            IsEditMode = true;
        }

        /// <summary>
        /// returns a string of the values contained (for e.g. database)
        /// </summary>
        /// <returns></returns>
        public virtual string ValueAsString()
        {
            if (Value == null)
                return "-";
            return Value.ToString();
        }

        /// <summary>
        /// this event is fired when the value is about to change
        /// used e.g. for content-rendering while still in edit-mode (after leaving edit mode the rendered content so far is lost and is created again afresh, and in edit mode this is all too expensive)
        /// </summary>
        /// <param name="value"></param>
        public virtual void OnPreviewSetValue(object value)
        {
        }

        /// <summary>
        /// this event is fired when a new value is set
        /// </summary>
        /// <param name="value"></param>
        public virtual void OnSetValue(object value)
        {
        }

        /// <summary>
        /// this event fires when the text item is in edit mode or the edit mode is left
        /// </summary>
        /// <param name="isEditMode"></param>
        public virtual void OnIsEditMode(bool isEditMode)
        {
        }

        /// <summary>
        /// does the passed value differ from the initial value?
        /// </summary>
        /// <param name="initialValue"></param>
        /// <param name="currentValue"></param>
        /// <returns></returns>
        public virtual bool OnCheckChange(object initialValue, object currentValue)
        {
            // Compares by value, so two equal boxed numbers or separate but equal strings count as
            // unchanged.
            return !(object.Equals(initialValue, currentValue));
        }

        /// <summary>
        /// this event fires when the text item has been changed
        /// </summary>
        /// <param name="hasChanged"></param>
        public virtual void OnHasChanged(bool hasChanged)
        {
            if (!IsEditable)
                return;
            // Only editable fields show the changed color; clearing the flag removes the
            // background.
            Background = hasChanged ? IoWPFPreferences.ColorSelected : null;
        }
        #endregion

        public void NotifyParent()
        {
            // This only acts in design mode; at run time layout and property changes do nothing
            // here.
            if (!DesignerProperties.GetIsInDesignMode(this))
                return;
            if (Parent != null && Parent is EntityItemTemplate)
            {
                ((EntityItemTemplate)Parent).CreateDesignSettings();
            }
            else
                Console.WriteLine("no");
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            NotifyParent();
        }

        public virtual void Dispose() { }

        // using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(FieldItemCore),
            new FrameworkPropertyMetadata("..", FrameworkPropertyMetadataOptions.Journal, new PropertyChangedCallback(valueChanged)));

        /// <summary>
        /// Set by the Value setter from the first value that is not null; callers can reset it to
        /// start a new baseline.
        /// </summary>
        internal object InitValue;
    }
}
