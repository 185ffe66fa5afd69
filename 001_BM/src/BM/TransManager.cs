/*
 * Starts a transaction on the active document's database; the caller owns it and must commit and
 * dispose it.
 */
using ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.DatabaseServices;

namespace BM
{
    class TransManager
    {
        internal static Transaction Start()
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            return db.TransactionManager.StartTransaction();
        }
    }
}
