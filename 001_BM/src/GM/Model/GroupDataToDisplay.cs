/*
 * Snapshot of one group's id, name, description and selectable flag, read through a
 * caller-supplied transaction for display.
 */
using Z = ZwSoft.ZwCAD;
namespace GM.Model
{
  public class GroupDataToDisplay
  {
    public Z.DatabaseServices.ObjectId Id;
    public string Description;
    public string Name;
    public bool Selectable;

    public GroupDataToDisplay(Z.DatabaseServices.ObjectId groupId, Z.DatabaseServices.Transaction tr)
    {
      Id = groupId;
      // If the id does not open as a Group, only Id is set; Name and Description stay null and
      // Selectable stays false.
      if (!(tr.GetObject(groupId, Z.DatabaseServices.OpenMode.ForRead) is Z.DatabaseServices.Group dg)) { return; }
      Description = dg.Description;
      Selectable = dg.Selectable;

      Name = dg.Name;
    }
  }
}
