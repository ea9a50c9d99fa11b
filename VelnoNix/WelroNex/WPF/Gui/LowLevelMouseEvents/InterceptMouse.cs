namespace WelroNex.WPF.Gui.LowLevelMouseEvents
{
    /// <summary>
    /// Process-wide switch of the low-level mouse interception: a control pressed with
    /// IsIgnoreLowLevelMouseEvents set raises it, so the interception lets the press pass.
    /// </summary>
    public static class InterceptMouse
    {
        public static bool IngoreMouseEvents { get; set; }
    }
}
