/*
 * Row control that shows a message and an action, with each setter storing its string and copying
 * it into a matching label so the display follows the stored value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelroNex.WPF.Gui.Exceptions
{
    public partial class ActionItem : IoWPFRowItem
    {
        private String message;
        public String Message
        {
            get { return this.message; }
            set
            {
                this.message = value;
                this.lMessage.Content = value;
            }
        }

        private String action;
        public String Action
        {
            get { return this.action; }
            set
            {
                this.action = value;
                this.lAction.Content = value;
            }
        }

        public ActionItem()
        {
            // Must run before either setter, because it creates the lMessage and lAction labels
            // that the setters write to.
            this.InitializeComponent();
        }
    }
}
