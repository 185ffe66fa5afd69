/*
 * Declares the notifications an implementer receives as block references or definitions are
 * created, selected, erased or updated, plus clearing, refreshing and swapping one id for another.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    public interface IBMediable
    {
        void Created(BlockReference reference);
        void Created(BlockTableRecord definition);

        void Selected(ObjectIdCollection ids);

        void Erased(BlockReference reference);
        void Erased(BlockTableRecord definition);

        void Updated(BlockReference block, Transaction tr);
        void Updated(BlockTableRecord block, Transaction tr);

        void Clear();
        void Refresh();

        void Replace(ObjectId oldId, ObjectId newId);
    }
}
