/*
 * Builds display rows for drawing groups. GetGroups opens its own transaction, gathers ids with
 * AllGroups, turns each id into a row and commits; the filter overload narrows that result by
 * name.
 */
using System;
using Library;
using GM.Model;

using Z = ZwSoft.ZwCAD;
namespace GM.Services
{
  class DataReader
  {
    Z.DatabaseServices.ObjectIdCollection _groups;
    Z.DatabaseServices.Transaction _tr;
    public DataReader(Z.DatabaseServices.ObjectIdCollection groups, Z.DatabaseServices.Transaction tr)
    {
      _groups = groups;
      _tr = tr;
    }
    
    internal GroupsDataToDisplay GetData()
    {
      GroupsDataToDisplay gdts = new GroupsDataToDisplay();

      foreach (Z.DatabaseServices.ObjectId g in _groups)
      {
        gdts.Add(new GroupDataToDisplay(g, _tr));
      }

      return gdts;
    }
    static public GroupsDataToDisplay GetGroups()
    {
      // Any exception while reading groups, including having no active document, yields an empty
      // list instead of propagating.
      try
      {
        using (Z.DatabaseServices.Transaction tr=Z.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
        {
          GroupsDataToDisplay gdts = new DataReader(new AllGroups(tr).Ids, tr).GetData();
          tr.Commit();
          return gdts;
        }
      }
      catch(Exception)
      {
        return new GroupsDataToDisplay();
      }
      
    }

    static public GroupsDataToDisplay GetGroups(string filter)
    {
      // The full list is read first, then only the rows whose Name passes the WCMatch test against
      // filter are kept.
      return new GroupsDataToDisplay(GetGroups().FindAll(n => n.Name.WCMatch(filter)));
    }
  }
}
