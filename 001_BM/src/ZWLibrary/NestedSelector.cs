using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
    /// <summary>
    /// Picks an entity inside a block reference.
    /// </summary>
    public static class NestedSelector
    {
        /// <summary>
        /// The id of the picked entity in its block definition, or ObjectId.Null when the user
        /// cancels or picks nothing.
        /// </summary>
        public static ObjectId AskForNestedItems(string prompt)
        {
            ZWDrawing.Focus();
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            var result = editor.GetNestedEntity(prompt);
            if (result.Status != PromptStatus.OK)
                return ObjectId.Null;
            return result.ObjectId;
        }
    }
}
