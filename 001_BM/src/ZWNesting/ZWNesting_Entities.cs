/*
 * Summarizes a set of selected object ids for the nesting panel. It produces a localized count
 * label, the copy count shared by all entities and whether all are rotatable. Copy counts and
 * rotation states are read one entity at a time through ZWNesting_Entity, and any disagreement
 * gives a "various" result. An empty or null set yields empty strings or Various.
 */
using ZWLibrary;

using Z = ZwSoft.ZwCAD.DatabaseServices;
using Library;

namespace ZWNesting
{
  public class ZWNesting_Entities
  {
    public ITextProvider Texts;
    Z.ObjectIdCollection _ids;
    public enum Rotables
    {
      Yes,
      No,
      Various,
    }

    /// <summary>
    /// With null ids, Texts is left unset; the empty collection makes IsInitialized false, so Count
    /// and Copies return before they use Texts.
    /// </summary>
    public ZWNesting_Entities(Z.ObjectIdCollection ids, ITextProvider texts)
    {
      if (ids == null)
      {
        _ids = new Z.ObjectIdCollection();
      }
      else
      {
        _ids = ids;
        Texts = texts;
      }
    }

    public bool IsInitialized()
    {
      return _ids.Count>0;
    }
    public string Count()
    {
      if (!IsInitialized()) return "";
      string Ret = Texts.get("IDS_Selected");
      Ret += ": ("+_ids.Count.ToString()+")";
      // Two ids give the IDS_Selected text followed by ": (2)" and then the
      // IDS_ElementsSelected_dual text; 1 and 2 get their own forms and every other count uses the
      // plural.
      if (_ids.Count == 1) Ret += Texts.get("IDS_ElementsSelected_singular");
      else if (_ids.Count == 2) Ret += Texts.get("IDS_ElementsSelected_dual");
      else Ret += Texts.get("IDS_ElementsSelected_plural");
      return Ret;
    }

    public string Copies()
    {
      if (!IsInitialized()) return "";

      ZWNesting_Entity e= new ZWNesting_Entity(_ids[0]);
      int copies = e.Copies();
      // Starting at 0 compares the first entity with itself once; copies 3, 3 and 5 return the
      // IDS_Various text at the third id.
      for (int i=0;i<_ids.Count;i++)
      {
        ZWNesting_Entity ei = new ZWNesting_Entity(_ids[i]);
        if (copies!=ei.Copies())
        {
          return Texts.get("IDS_Various");
        }
      }
      return copies.ToString();
    }

    public Rotables Rotable()
    {
      // An empty set reports Various rather than Yes or No.
      if (!IsInitialized()) return Rotables.Various;

      ZWNesting_Entity e = new ZWNesting_Entity(_ids[0]);
      bool rotable = e.Rotable();
      for (int i = 1; i < _ids.Count; i++)
      {
        ZWNesting_Entity ei = new ZWNesting_Entity(_ids[i]);
        if (rotable != ei.Rotable())
        {
          return Rotables.Various;
        }
      }
      if (rotable)
        return Rotables.Yes;
      return Rotables.No;
    }

  }
}
