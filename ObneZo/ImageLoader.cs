/*
 * Turns a symbolic icon identifier into a WPF bitmap loaded from the ObneZo assembly's embedded
 * resources. Callers pass an ImageDefinitions value to GetBitmapImage, whose switch picks a file
 * name and hands it to CreateBitmapImage. CreateBitmapImage looks the name up in a static
 * Hashtable shared by all callers. On a miss it loads and freezes the bitmap and stores it there,
 * so later requests for the same file get the same instance. Identifiers that map to the same file
 * also share one bitmap.
 */
using System.Drawing.Imaging;
using System;
using System.Windows.Media.Imaging;
using System.Collections;

namespace WelroNex.WPF.Resources
{
    /// <summary>
    /// Each member except NONE and undefined values selects one resource file in GetBitmapImage.
    /// Several members share a file, so adding a member also needs a matching case in that switch,
    /// or it silently yields null.
    /// </summary>
    public enum ImageDefinitions
    {
        /// <summary>
        /// As the first member, NONE has the underlying value 0 and is the enum's default. An
        /// uninitialised field of this type therefore asks for no image and gets null.
        /// </summary>
        NONE,
        Apply,
        Cancel,
        Help,
        Add,
        Delete,
        Delete2,
        Refresh,
        Save,
        SaveAs,
        New,
        Undo,
        Redo,
        ABC,
        Error_14,
        Warning_14,
        Search_24,
        Navigate_down,
        Navigate_up,
        Run,
        Gear_run,
        ArrowDown,
        ArrowLeftBlue,
        ArrowRightGreen,
        HumanResource,

        ArrowDown_14,
        ArrowUp_14,
        ArrowRight_14,
        ArrowLeft_14,


        W_Expand_14,
        W_Collapse_14,

        BW_Gears_14,
        BW_Home_14,
        BW_Phase_14,
        BW_Step_14,
        BW_Phase,
        BW_Step,
        BW_HumanResource_14,
        BW_NodeIn_14,
        BW_NodeOut_14,
        BW_Lock,

        EL_Condition,
        EL_EventInfo,
        EL_StartInfo,
        EL_EndInfo,
        EL_Note,
        EL_Task,
        EL_Link,
        EL_MapLink,
        EL_MapProcessLink,

        EL_Document,
        EL_DocumentGroup,

        EL_Role,
        EL_RoleGroup,

        EL_ITSystem,
        EL_ITSystemGroup,

        EL_BusinessEntity,
        EL_BusinessEntityGroup,

        img16x16_icons_savefile_page_add,
        rt_standard_bt_arrow_alt_down_16,
        rt_standard_bt_arrow_alt_right_16,
        rt_standard_bt_arrow_right_16,
        GroupCollapse,
        GroupExpand,
        GroupExpandable,
        ico_3_color_8x8,
    }

    public class ImageLoader
    {
        /// <summary>
        /// Maps a resource file name (string key, case-sensitive by the default comparer) to its
        /// frozen BitmapImage. Entries are only ever added, so every bitmap loaded stays referenced
        /// for the lifetime of the static class.
        /// </summary>
        private static readonly Hashtable imageCache = new Hashtable();

        /// <summary>
        /// Returns the bitmap for the given identifier, or null when no picture applies. The result
        /// may be an instance already handed to other callers, so it must be treated as shared and
        /// read-only.
        /// </summary>
        public static BitmapImage GetBitmapImage(ImageDefinitions images)
        {
            switch (images)
            {
                // Null here is deliberate, so consumers must accept a null image source.
                case ImageDefinitions.NONE :
                    return null;
                case ImageDefinitions.Apply :
                    return CreateBitmapImage("apply.png");
                case ImageDefinitions.Cancel :
                    return CreateBitmapImage("cancel.png");
                case ImageDefinitions.Help :
                    return CreateBitmapImage("help2.png");
                case ImageDefinitions.Add :
                    return CreateBitmapImage("add.png");
                case ImageDefinitions.Delete :
                    return CreateBitmapImage("delete.png");
                case ImageDefinitions.Delete2 :
                    return CreateBitmapImage("delete2.png");
                case ImageDefinitions.Refresh :
                    return CreateBitmapImage("refresh.png");
                case ImageDefinitions.Save :
                    return CreateBitmapImage("save.png");
                case ImageDefinitions.SaveAs :
                    return CreateBitmapImage("saveAs.png");
                case ImageDefinitions.New :
                    return CreateBitmapImage("new.png");
                case ImageDefinitions.Undo :
                    return CreateBitmapImage("undo.png");
                case ImageDefinitions.Redo :
                    return CreateBitmapImage("redo.png");
                case ImageDefinitions.Error_14 :
                    return CreateBitmapImage("Error_14.png");
                // The resource file name does not follow the member name. The same holds for Help,
                // which loads help2.png, so the file to edit is the one in the string, not one
                // named after the member.
                case ImageDefinitions.ABC :
                    return CreateBitmapImage("dictionary.png");
                case ImageDefinitions.Warning_14 :
                    return CreateBitmapImage("Warning_14.png");
                case ImageDefinitions.Search_24 :
                    return CreateBitmapImage("Search_24.png");
                case ImageDefinitions.Navigate_up :
                    return CreateBitmapImage("Navigate_up.png");
                case ImageDefinitions.Navigate_down :
                    return CreateBitmapImage("Navigate_down.png");
                case ImageDefinitions.Run :
                    return CreateBitmapImage("run.png");
                case ImageDefinitions.Gear_run :
                    return CreateBitmapImage("gear_run.png");
                case ImageDefinitions.ArrowDown :
                    return CreateBitmapImage("arrow_down.png");
                case ImageDefinitions.ArrowLeftBlue :
                    return CreateBitmapImage("arrow_left_blue.png");
                case ImageDefinitions.ArrowRightGreen :
                    return CreateBitmapImage("arrow_right_green.png");
                case ImageDefinitions.HumanResource :
                    return CreateBitmapImage("humanResource.png");
                case ImageDefinitions.ArrowDown_14 :
                    return CreateBitmapImage("ArrowDown_14.png");
                case ImageDefinitions.ArrowUp_14 :
                    return CreateBitmapImage("ArrowUp_14.png");
                case ImageDefinitions.ArrowRight_14 :
                    return CreateBitmapImage("ArrowRight_14.png");
                case ImageDefinitions.ArrowLeft_14 :
                    return CreateBitmapImage("ArrowLeft_14.png");
                case ImageDefinitions.W_Expand_14 :
                    return CreateBitmapImage("W_Expand_14.png");
                case ImageDefinitions.W_Collapse_14 :
                    return CreateBitmapImage("W_Collapse_14.png");
                case ImageDefinitions.BW_Gears_14 :
                    return CreateBitmapImage("BW_Gears_14.png");
                case ImageDefinitions.BW_Home_14 :
                    return CreateBitmapImage("BW_Home_14.png");
                case ImageDefinitions.BW_Phase_14 :
                    return CreateBitmapImage("BW_Phase_14.png");
                case ImageDefinitions.BW_Step_14 :
                    return CreateBitmapImage("BW_Step_14.png");
                case ImageDefinitions.BW_Phase :
                    return CreateBitmapImage("BW_Phase.png");
                case ImageDefinitions.BW_Step :
                    return CreateBitmapImage("BW_Step.png");
                case ImageDefinitions.BW_HumanResource_14 :
                    return CreateBitmapImage("BW_HumanResource_14.png");
                case ImageDefinitions.BW_NodeIn_14 :
                    return CreateBitmapImage("BW_NodeIn_14.png");
                case ImageDefinitions.BW_NodeOut_14 :
                    return CreateBitmapImage("BW_NodeOut_14.png");
                case ImageDefinitions.BW_Lock :
                    return CreateBitmapImage("BW_Lock.png");
                case ImageDefinitions.EL_Condition :
                    return CreateBitmapImage("EL_Condition.png");
                case ImageDefinitions.EL_EventInfo :
                    return CreateBitmapImage("EL_EventInfo.png");
                // Start and end markers load EL_Start.png and EL_End.png, without the "Info"
                // suffix that the member names carry.
                case ImageDefinitions.EL_StartInfo :
                    return CreateBitmapImage("EL_Start.png");
                case ImageDefinitions.EL_EndInfo :
                    return CreateBitmapImage("EL_End.png");
                case ImageDefinitions.EL_Note :
                    return CreateBitmapImage("EL_Note.png");
                case ImageDefinitions.EL_Task :
                    return CreateBitmapImage("EL_Task.png");
                case ImageDefinitions.EL_Link :
                    return CreateBitmapImage("EL_Link.png");
                // Both EL_MapLink and EL_MapProcessLink reuse EL_Link.png. Because the cache is
                // keyed by file name, all three link identifiers return the very same BitmapImage
                // object.
                case ImageDefinitions.EL_MapLink :
                    return CreateBitmapImage("EL_Link.png");
                case ImageDefinitions.EL_MapProcessLink :
                    return CreateBitmapImage("EL_Link.png");
                case ImageDefinitions.EL_Document :
                    return CreateBitmapImage("EL_Document.png");
                case ImageDefinitions.EL_DocumentGroup :
                    return CreateBitmapImage("EL_DocumentGroup.png");
                case ImageDefinitions.EL_Role :
                    return CreateBitmapImage("EL_Role.png");
                case ImageDefinitions.EL_RoleGroup :
                    return CreateBitmapImage("EL_RoleGroup.png");
                case ImageDefinitions.EL_ITSystem :
                    return CreateBitmapImage("EL_ITSystem.png");
                case ImageDefinitions.EL_ITSystemGroup :
                    return CreateBitmapImage("EL_ITSystemGroup.png");
                // Business entities and their groups reuse the IT-system pictures. For example,
                // GetBitmapImage(EL_BusinessEntity) and GetBitmapImage(EL_ITSystem) both end in
                // CreateBitmapImage("EL_ITSystem.png") and return one shared instance.
                case ImageDefinitions.EL_BusinessEntity :
                    return CreateBitmapImage("EL_ITSystem.png");
                case ImageDefinitions.EL_BusinessEntityGroup :
                    return CreateBitmapImage("EL_ITSystemGroup.png");
                case ImageDefinitions.img16x16_icons_savefile_page_add :
                    return CreateBitmapImage("img16x16_icons_savefile_page_add.png");
                case ImageDefinitions.rt_standard_bt_arrow_alt_down_16 :
                    return CreateBitmapImage("rt_standard_bt_arrow_alt_down_16.png");
                case ImageDefinitions.rt_standard_bt_arrow_alt_right_16 :
                    return CreateBitmapImage("rt_standard_bt_arrow_alt_right_16.png");
                case ImageDefinitions.rt_standard_bt_arrow_right_16 :
                    return CreateBitmapImage("rt_standard_bt_arrow_right_16.png");
                case ImageDefinitions.GroupCollapse :
                    return CreateBitmapImage("GroupCollapse.png");
                case ImageDefinitions.GroupExpand :
                    return CreateBitmapImage("GroupExpand.png");
                case ImageDefinitions.GroupExpandable :
                    return CreateBitmapImage("GroupExpandable.png");
                case ImageDefinitions.ico_3_color_8x8 :
                    return CreateBitmapImage("ico_3_color_8x8.png");
                // Reached by any integer cast to ImageDefinitions that has no case above, for
                // example (ImageDefinitions)999. The result is null rather than an exception.
                default :
                    return null;
            }
        }

        /// <summary>
        /// Public so callers can load any file in the Resources folder by name, including files
        /// without an enum member. The file name alone is the cache key, so "save.png" and
        /// "Save.png" are cached separately even if they resolve to the same resource.
        /// </summary>
        public static BitmapImage CreateBitmapImage(String fileName)
        {
            // The check must precede the Add below, because Hashtable.Add throws ArgumentException
            // when the key is already present.
            if (imageCache.ContainsKey(fileName))
            {
                // Only frozen BitmapImage values are ever stored under these keys, so the cast
                // succeeds for entries added by this method.
                return imageCache[fileName] as BitmapImage;
            }
            // The pack URI points into the ObneZo assembly's Resources folder. The picture must
            // therefore be compiled into that assembly as a resource under that folder with
            // exactly this file name.
            BitmapImage res = new BitmapImage(new Uri("pack://application:,,,/ObneZo;component/Resources/" + fileName, System.UriKind.RelativeOrAbsolute));
            // Freezing makes the bitmap immutable and usable from any thread. That is what allows
            // one cached instance to be shared by many elements and returned to every caller.
            res.Freeze();
            // The entry is added only after construction and freezing succeed. If loading the
            // resource throws, nothing is cached, and the next call for that name tries to load it
            // again.
            imageCache.Add(fileName, res);
            return res;
        }
    }
}
