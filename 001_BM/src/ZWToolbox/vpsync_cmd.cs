/*
 * Matches target paper-space viewports to a picked source viewport. The vpsync command runs
 * Initialize, which asks for the source and then the targets and stops on any non-OK status.
 * Evaluate then copies scale and twist to each target and sets its view center. Evaluate and
 * calCenter share the open viewports through fields.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;

using ZWLibrary;

using App = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWToolbox
{
    public class vpsync_cmd : ZWToolbox_cmd
    {
        private ObjectId source;
        private ObjectIdCollection targets;

        private Transaction tr;

        private Viewport sourceVp;
        private Viewport targetVp;

        [CommandMethod("vpsync")]
        public static void vpsync()
        {
            var instance = new vpsync_cmd();
            if (instance.Initialize() != ErrorStatus.OK)
                return;

            instance.Evaluate();
        }

        protected override string cmdName()
        {
            return "vpsync";
        }

        protected override ErrorStatus Initialize()
        {
            var er = base.Initialize();
            if (er != ErrorStatus.OK)
                return er;

            er = askForViewport(ZWToolbox_cmd.Texts.get("IDS_vpsync_Base_prompt"), out source);
            if (er != ErrorStatus.OK)
                return er;

            er = askForViewports(ZWToolbox_cmd.Texts.get("IDS_vpsync_Target_prompt"));
            if (er != ErrorStatus.OK)
                return er;

            return ErrorStatus.OK;
        }

        private ErrorStatus askForViewport(string prompt, out ObjectId id)
        {
            id = ObjectId.Null;

            PromptEntityOptions opt = new PromptEntityOptions(prompt);
            // The allowed-class filter requires a reject message to be set first. Passing true
            // limits picks to Viewport itself, not derived classes.
            opt.SetRejectMessage("");
            opt.AddAllowedClass(typeof(Viewport), true);

            var ed = App.DocumentManager.MdiActiveDocument.Editor;
            var res = ed.GetEntity(opt);

            if (res.Status != PromptStatus.OK) return ErrorStatus.Cancel;
            id = res.ObjectId;
            return ErrorStatus.OK;
        }

        private ErrorStatus askForViewports(string prompt)
        {
            SSGet ssget = new SSGet();
            if (ssget.AskFor(prompt, "Viewport") != PromptStatus.OK) return ErrorStatus.Cancel;

            targets = ssget.Items;
            // A selection with no items is treated as a cancel, so Evaluate never runs with an
            // empty target list.
            if (targets == null) return ErrorStatus.Cancel;
            if (targets.Count == 0) return ErrorStatus.Cancel;

            return ErrorStatus.OK;
        }

        private ErrorStatus Evaluate()
        {
            var db = App.DocumentManager.MdiActiveDocument.Database;

            using (var tr = this.tr = db.TransactionManager.StartTransaction())
            {
                sourceVp = tr.GetObject(source, OpenMode.ForRead) as Viewport;

                foreach (ObjectId item in targets)
                {
                    targetVp = tr.GetObject(item, OpenMode.ForWrite) as Viewport;

                    targetVp.CustomScale = sourceVp.CustomScale;
                    targetVp.TwistAngle = sourceVp.TwistAngle;
                    // calCenter reads the targetVp field, so it has to be assigned before this
                    // line.
                    targetVp.ViewCenter = calCenter();
                    targetVp.UpdateDisplay();
                }

                tr.Commit();
            }

            return ErrorStatus.OK;
        }

        /// <summary>
        /// Places the target view so it continues the source view across the sheet. The paper-space
        /// offset between the viewport centers is divided by the source scale to give a model
        /// offset from the source view center, and Z is dropped. For example, at scale 0.5 with the
        /// target center 100 units right of the source, the view center moves 200 units right.
        /// </summary>
        private Point2d calCenter()
        {
            var sc = sourceVp.CustomScale;

            var targetCenter = targetVp.CenterPoint;
            var sourceCenter = sourceVp.CenterPoint;

            var dist = targetCenter - sourceCenter;
            Vector2d dist2d = new Vector2d(dist.X, dist.Y) ;
            var dist2dm = dist2d * (1d/sc);

            return sourceVp.ViewCenter + dist2dm;
        }
    }
}
