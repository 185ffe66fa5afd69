/*
 * Takes picked entities out of groups; the groups come from the caller or from a group pick.
 * Initialize checks the license, takes the mediator lock and fills _groups and then _items from
 * prompts. Evaluate then passes each group, fetched by ID through GroupFactory, with the entity
 * list to GroupExpander.Exclude under a document lock, and Finalize releases the lock.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Internal;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices.Core;
using Library;
using ZWLibrary;

namespace GM
{
    /// <summary>
    /// Removes selected entities from groups; the groups come from the caller or from a pick.
    /// </summary>
    class RemoveEntFromGroup_cmd : GroupManipulation_cmd
    {
        [CommandMethod("Group:RemoveEntity")]
        static public void Run()
        {
            new RemoveEntFromGroup_cmd() { _groups = null }.Evaluate();
        }

        static public void Run(ObjectIdCollection groups)
        {
            new RemoveEntFromGroup_cmd() { _groups = groups }.Evaluate();
        }
        override protected string cmdName()
        {
            return "Group:RemoveEntity";
        }

        override protected ZwSoft.ZwCAD.Runtime.ErrorStatus Initialize()
        {
            var e = base.Initialize();
            if (e != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                return e;
            }

            // Only prompt for groups when none were passed in, as the append command does.
            if (_groups == null)
            {
                e = SelectGroups();
                if (e != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
                {
                    return e;
                }
            }
            // If this pick is empty, _items stays null or empty and IsInitialized stops the
            // command.
            Select(Texts.get("IDS_SelectEntitiesToRemoveFromGroup"));

            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }

        override protected void Evaluate()
        {
            if (Initialize() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
            {
                // The lock may already be held from the base Initialize, so it is released on this
                // path too.
                Finalize();
                return;
            }

            if (!IsInitialized())
            {
                Finalize();
                return;
            }

            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                foreach (var id in _groups)
                {
                    GroupExpander.Exclude(GroupFactory.Get((ObjectId)id), _items);
                }
            }

            Finalize();
        }

        bool IsInitialized()
        {
            // An empty entity pick ends the command without touching any group.
            if (_items == null || _items.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
