using ZwSoft.ZwCAD.ApplicationServices;

namespace ZWLibrary
{
    /// <summary>
    /// Redraws the active drawing.
    /// </summary>
    public static class Regen
    {
        /// <summary>
        /// A full regeneration, so changed block definitions show in every reference.
        /// </summary>
        public static void Run()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            doc.Editor.Regen();
        }

        /// <summary>
        /// A cheap redraw of what changed, for edits made from a palette.
        /// </summary>
        public static void UpdateScreen()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            doc.Editor.UpdateScreen();
        }
    }
}
