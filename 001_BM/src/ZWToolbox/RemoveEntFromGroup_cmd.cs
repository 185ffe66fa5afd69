/*
 * Removes picked entities from the given groups. Run stores the group ids and starts a selection
 * with a localized prompt. Evaluate then excludes the inherited item set from each listed group in
 * turn.
 */
using ZWLibrary;

using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Geometry;

using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;
using Exception = ZwSoft.ZwCAD.Runtime.Exception;
using PolyLine = ZwSoft.ZwCAD.DatabaseServices.Polyline;

namespace ZWToolbox
{
    class RemoveEntFromGroup_cmd : GroupManipulation_cmd
    {
        public static void Run(ObjectIdCollection groups)
        {
            new RemoveEntFromGroup_cmd { _groups = groups }.Select(ZWToolboxText.Get("IDS_SelectEntitiesToRemoveFromGroup"));
        }

        protected override void Evaluate()
        {
            foreach (ObjectId groupId in _groups)
                GroupExpander.Exclude(GroupFactory.Get(groupId), _items);
        }
    }
}
