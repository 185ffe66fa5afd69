using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
    /// <summary>
    /// Asks the user to pick one block reference.
    /// </summary>
    public class BlockSelector
    {
        private readonly string _prompt;
        private readonly string _rejectMessage;

        public BlockSelector(string prompt, string rejectMessage)
        {
            _prompt = prompt;
            _rejectMessage = rejectMessage;
        }

        public ObjectId Selected { get; private set; }

        /// <summary>
        /// Other objects are refused with the reject message. Throws UserBreakError when the user
        /// cancels or picks nothing, so callers can leave their prompt loops.
        /// </summary>
        public void Evaluate()
        {
            // The prompt may be started from a palette, which has the focus until now.
            ZWDrawing.Focus();
            var options = new PromptEntityOptions(_prompt);
            options.SetRejectMessage(_rejectMessage);
            options.AddAllowedClass(typeof(BlockReference), true);
            var result = Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(options);
            if (result.Status != PromptStatus.OK)
                throw new UserBreakError();
            Selected = result.ObjectId;
        }
    }
}
