/*
 * After the mediator lock is taken and the groups are known, each group ID is turned into a group
 * with GroupFactory.Get and passed to GroupExpander.Explode under a document lock. Finalize then
 * releases the lock and the views are refreshed.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using Library;
using ZWLibrary;

namespace GM
{
    /// <summary>
    /// Breaks up groups, either passed in or picked by the user when Run() has no argument.
    /// </summary>
    class GroupExploder_cmd : GroupManipulation_cmd
    {
        static public void Run(ObjectIdCollection groups) 
        {
            new GroupExploder_cmd() { _groups = groups }.Evaluate();
        }

        [CommandMethod("Group:Explode")]
        static public void Run()
        {
            new GroupExploder_cmd() { _groups = null }.Evaluate();
        }


        override protected string cmdName()
        {
            return "Group:Explode";
        }


        protected GroupExploder_cmd() : base()
        {
            _pickmem = new PickStyle();
        }

        override protected void Evaluate()
        {
            if (Initialize() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                return;
            }
            // A failed group pick has already taken the lock, so Finalize is needed here, unlike
            // after a failed Initialize.
            if (_groups == null && SelectGroups() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                Finalize();
                return;
            }

            var doc = Application.DocumentManager.MdiActiveDocument;
            try
            {
                using(doc.LockDocument())
                {
                    foreach (var itemId in _groups)
                    {
                        GroupExpander.Explode(GroupFactory.Get((ObjectId)itemId));
                    }
                }
            }
            finally
            {
                // Releases the lock even if an Explode throws. The exception still leaves the
                // method, so the Update below runs only after a pass with no exception.
                Finalize();
            }
            GM_Mediator.Update();
        }

        override protected void Finalize()
        {
            base.Finalize();
            GM_Mediator.UnLock();
        }

    }
}
