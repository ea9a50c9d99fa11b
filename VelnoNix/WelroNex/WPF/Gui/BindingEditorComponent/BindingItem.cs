/*
 * Represents one endpoint in a binding editor list that can be dragged onto another item to create
 * a link. Each item carries a title, a type that also becomes its group, an arbitrary Data payload
 * and an IsSource flag. During drag and drop, the dragged item is recovered from a pointer held in
 * an IoRefDragObj. A link is accepted only between one source item and one non-source item, and
 * the drop hands the pair to the owning editor's Handler with the source first.
 */
using System;
using System.Windows;
using WelroNex.WPF.Entity;
using System.Runtime.InteropServices;

namespace WelroNex.WPF.Gui.BindingEditorComponent
{
    public class BindingItem : IoWPFRowItem
    {
        protected string title;
        protected string type;

        public BindingEditor BindingEditor; 


        public override void Dispose()
        {
            base.Dispose();
        }

        public virtual string Title
        {
            get { return title; }
            set
            {
                title = value;
                 Text = value;
                 // Replaces the whole tooltip, so Type must be assigned after Title or its type
                 // line is lost.
                 this.ToolTip = "Name: "+value+"\n";
            }
        }

        public virtual object Data
        {
            get;
            set;
        }
        
        public virtual string Type
        {
            get { return type; }
            set
            {
                type = value;
                // The type string doubles as the row's group id.
                this.GroupId = value;         
                // Appends to the existing tooltip, so setting Type twice adds two type lines.
                this.ToolTip = this.ToolTip + "Type: "+value+"\n";
            }
        }

        public virtual bool IsSource
        {
            get;
            set;
        }

        /// <summary>
        /// Only this constructor enables dropping and makes the item its own drag payload; the
        /// parameterless one leaves BindingEditor unset, and OnDrop reads it.
        /// </summary>
        public BindingItem(BindingEditor bindingEditor)
            : base()
        {
            BindingEditor = bindingEditor;
            DragData = this; 
            AllowDrop = true;
        }

        public BindingItem()
            : base()
        {
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            if (e.Data.GetDataPresent(typeof(IoRefDragObj)))
            {
                // The drag data carries a pointer that Marshal.GetObjectForIUnknown turns back
                // into an object; the as-cast gives null for anything that is not a BindingItem.
                var dragObj = Marshal.GetObjectForIUnknown(((IoRefDragObj)e.Data.GetData(typeof(IoRefDragObj))).DataIntPtr) as BindingItem;
                // Both items are highlighted only when one is a source and the other is not; a
                // drag between two items on the same side shows no drop effect.
                if (dragObj != null && dragObj.IsSource!=IsSource)
                {
                    Console.WriteLine("Drag OK");
                    e.Effects = DragDropEffects.Link;
                    Selected = true;
                    dragObj.Selected = true;
                }
                else e.Effects = DragDropEffects.None;
            }
            else e.Effects = DragDropEffects.None;
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            Selected = false;
            if (e.Data.GetDataPresent(typeof(IoRefDragObj)))
            {
                // Clears the highlight on the item whose pointer is stored as the host in the drag
                // data.
                var hostObj = Marshal.GetObjectForIUnknown(((IoRefDragObj)e.Data.GetData(typeof(IoRefDragObj))).HostIntPtr) as BindingItem;
                if (hostObj != null) hostObj.Selected = false;
            }

            base.OnDragLeave(e);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(IoRefDragObj)))
            {
                var dragObj = Marshal.GetObjectForIUnknown(((IoRefDragObj)e.Data.GetData(typeof(IoRefDragObj))).DataIntPtr) as BindingItem;
                if (dragObj != null && dragObj.IsSource!=IsSource)
                {
                    // AddLinkVisual always receives the source item first: this item if it is the
                    // source, otherwise the dragged one.
                    if (IsSource)
                        BindingEditor.Handler.AddLinkVisual(this, dragObj);
                    else BindingEditor.Handler.AddLinkVisual(dragObj, this);
                }
                // Highlights are cleared whether or not a link was made.
                Selected = false;
                if (dragObj != null) dragObj.Selected = false;
            }
            base.OnDrop(e);
        }

    }
}
