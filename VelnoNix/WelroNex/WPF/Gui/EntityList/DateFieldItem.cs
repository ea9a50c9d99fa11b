using System;

namespace WelroNex.WPF.Gui.EntityList
{
    /// <summary>
    /// A data field that exposes as DateTime
    /// </summary>
    public class DateFieldItem : FieldItemCore, IStringHighlightable
    {
        /// <summary>
        /// The UI for this
        /// </summary>
        public readonly IoDateTimePicker DatePicker;

        /// <summary>
        /// Disposess automatically
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // The picker keeps a reference to this item through the handler, so detaching it here
            // lets the item be collected.
            DatePicker.dateTimePicker.ValueChanged -= new EventHandler(dateTimePicker_ValueChanged);
        }


        /// <summary>
        /// Initializes the field item as a DateTime field
        /// </summary>
        public DateFieldItem()
        {
            DatePicker = new IoDateTimePicker();
            // Each picker change writes straight back to Value, which pushes it through the
            // binding.
            DatePicker.dateTimePicker.ValueChanged += new EventHandler(dateTimePicker_ValueChanged);
            Content = DatePicker;
        }
        /// <summary>
        /// Sets the date into the FieldItem, which will update the source based on the binding
        /// If you bind the Value to a string, you may get a conversion error.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // A binding to a string target may fail to convert this DateTime.
            Value = DatePicker.dateTimePicker.Value;
        }

        /// <summary>
        /// A new source datetime has arrived, so reflect that in the PEM UI
        /// </summary>
        /// <param name="value">the actual datetime</param>
        public override void OnSetValue(object value)
        {
            base.OnSetValue(value);
            // Null and non-DateTime values leave the picker showing its previous date.
            if (value == null || value.GetType() != typeof(DateTime))
                return;
            DatePicker.dateTimePicker.Value = (DateTime)value;
        }

        /// <summary>
        /// This determines whether a change has actually occurs
        /// </summary>
        /// <param name="initialValue"></param>
        /// <param name="currentValue"></param>
        /// <returns></returns>
        public override bool OnCheckChange(object initialValue, object currentValue)
        {
            // A null or non-DateTime starting value always counts as unchanged.
            if (initialValue == null || initialValue.GetType() != typeof(DateTime))
                return false;
	        DateTime starting = (DateTime)initialValue;
            // Ticks are compared, so a difference of one tick counts as a change; a current value
            // that is no DateTime counts as a change too.
            return !(currentValue is DateTime) || (starting.Ticks !=((DateTime)currentValue).Ticks);
        }

        #region IStringHighlightable Members

        public string FoundHighlight { set {} }
        public string Text
        {
            get { return DatePicker.dateTimePicker.Value.ToString(); } 
        }

        #endregion
    }
}
