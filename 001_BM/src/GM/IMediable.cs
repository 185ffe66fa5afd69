/*
 * Declares update, erase and create notifications about Group objects for an implementer.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace GM
{
    public interface IMediable
    {
        void MiUpdate();
        void MiUpdate(Group gr);
        void Erased(Group gr);
        void Created(Group group);
    }
}
