/*
 * Carries a reference to dragged data: a pointer and type for the data, plus an optional memory
 * stream and an optional pointer and type for its host. The four constructors fill different
 * subsets of these. Members that are not passed keep their defaults, IntPtr.Zero for pointers and
 * null for types and the stream.
 */
using System;

namespace WelroNex.WPF.Gui
{

    #region Passed Data
       [Serializable]
       public class IoRefDragObj
       {
           public IntPtr DataIntPtr { get; set; }
           public Type DataType { get; set; }
           public System.IO.MemoryStream DataStream { get; set; }
           public IntPtr HostIntPtr { get; set; }
           public Type HostType { get; set; }
    
           public IoRefDragObj(IntPtr dataIntPtr, Type dataType) { DataIntPtr = dataIntPtr; DataType = dataType; }
           public IoRefDragObj(IntPtr dataIntPtr, Type dataType, System.IO.MemoryStream dataStream) { DataIntPtr = dataIntPtr; DataType = dataType; DataStream = dataStream; }
           public IoRefDragObj(IntPtr dataIntPtr, Type dataType, IntPtr hostIntPtr, Type hostType) { DataIntPtr = dataIntPtr; DataType = dataType; HostIntPtr = hostIntPtr; HostType = hostType; }
           public IoRefDragObj(IntPtr dataIntPtr, Type dataType, IntPtr hostIntPtr, Type hostType, System.IO.MemoryStream dataStream) { DataIntPtr = dataIntPtr; DataType = dataType; HostIntPtr = hostIntPtr; HostType = hostType; DataStream = dataStream; }
       }
    #endregion
}
