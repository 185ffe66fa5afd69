/*
 * Holds an ObjectId that is either given directly or found in the active drawing from a handle
 * string.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class ZWObjectId
    {
        private ObjectId _id;


        public ZWObjectId(ObjectId id)
        {
            _id = id;
        }
        public ZWObjectId(string handle)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            try
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // The handle is parsed as hexadecimal, so "1A3" becomes 419. A string that
                    // isn't hexadecimal, or any failure in the lookup, is swallowed below and
                    // leaves _id at its default value.
                    var h = new Handle(Convert.ToInt64(handle, 16));
                    _id = db.GetObjectId(false, h, 0);
                    tr.Commit();
                }
            }
            catch (System.Exception)
            {
            }
        }
        public ObjectId Id()
        {
            return _id;
        }
    }
}
