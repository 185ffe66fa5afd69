namespace ZWLibrary
{
    /// <summary>
    /// The drawing window of the active document.
    /// </summary>
    public static class ZWDrawing
    {
        /// <summary>
        /// Gives the keyboard focus to the drawing, so prompts started from a palette get the
        /// user's input.
        /// </summary>
        public static void Focus()
        {
            ZwSoft.ZwCAD.Internal.Utils.SetFocusToDwgView();
        }
    }
}
