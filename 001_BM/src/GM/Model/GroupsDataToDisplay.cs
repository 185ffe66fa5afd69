/*
 * A list of group display rows that can start empty or from existing rows.
 */
using System.Collections.Generic;

namespace GM.Model
{
  public class GroupsDataToDisplay:List<GroupDataToDisplay>
  {
    public GroupsDataToDisplay()
    {
    }
    public GroupsDataToDisplay(List<GroupDataToDisplay> rows)
    {
      AddRange(rows);
    }
  }
}
