/*
 * Collects the object ids of every entry in the active document's group dictionary, reading that
 * dictionary through the transaction given to the constructor; the caller owns the transaction and
 * must keep it open while Ids is read.
 */
using Z = ZwSoft.ZwCAD;
namespace GM.Model
{
  public class AllGroups
  {
    Z.DatabaseServices.Transaction tr;
    public AllGroups(Z.DatabaseServices.Transaction tr)
    {
      this.tr = tr;
    }
    public Z.DatabaseServices.ObjectIdCollection Ids
    {
      get
      {
        // The database comes from whichever document is active when Ids is read, not from the
        // transaction.
        Z.DatabaseServices.Database db = Z.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
        Z.DatabaseServices.ObjectIdCollection groups = new Z.DatabaseServices.ObjectIdCollection();
        foreach (Z.DatabaseServices.DBDictionaryEntry entry in (Z.DatabaseServices.DBDictionary)tr.GetObject(db.GroupDictionaryId, Z.DatabaseServices.OpenMode.ForRead))
        {
          Z.DatabaseServices.ObjectId id = entry.Value;
          groups.Add(id);
        }
        return groups;
      }
    }
  }
}
