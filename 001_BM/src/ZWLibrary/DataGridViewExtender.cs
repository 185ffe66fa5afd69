using System.Windows.Forms;

namespace ZWLibrary
{
    /// <summary>
    /// Grid helpers for cells being edited.
    /// </summary>
    public static class DataGridViewExtender
    {
        /// <summary>
        /// Moves the caret of the text being edited to pos and returns true; false when no text
        /// cell is being edited, so the key can be handled as usual.
        /// </summary>
        public static bool SetCursorPosition(this DataGridView grid, int pos)
        {
            var editor = grid.EditingControl as TextBox;
            if (!grid.IsCurrentCellInEditMode || editor == null)
                return false;
            if (pos < 0)
                pos = 0;
            if (pos > editor.TextLength)
                pos = editor.TextLength;
            editor.SelectionStart = pos;
            editor.SelectionLength = 0;
            return true;
        }
    }
}
