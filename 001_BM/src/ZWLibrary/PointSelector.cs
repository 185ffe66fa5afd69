using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    /// <summary>
    /// Asks the user for one point.
    /// </summary>
    public class PointSelector
    {
        private readonly string _prompt;

        public PointSelector(string prompt)
        {
            _prompt = prompt;
        }

        /// <summary>
        /// The point in world coordinates.
        /// </summary>
        public Point3d Selected { get; private set; }

        /// <summary>
        /// Throws UserBreakError when the user cancels or gives no point.
        /// </summary>
        public void Evaluate()
        {
            ZWDrawing.Focus();
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            var result = editor.GetPoint(new PromptPointOptions(_prompt));
            if (result.Status != PromptStatus.OK)
                throw new UserBreakError();
            // Typed points are in the user coordinate system.
            Selected = result.Value.TransformBy(editor.CurrentUserCoordinateSystem);
        }
    }
}
