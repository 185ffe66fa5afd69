/*
 * Reads and writes the running number of a legend block. The number is kept in an attribute whose
 * name comes from settings for each block kind: areal, linear or count. DecrementAutoNrAfter
 * closes the gap in that numbering after a numbered block is removed. Each AutoNr access builds
 * its own CurentSettings and opens its own transaction.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZWLibrary;

namespace ZWMetric
{
    /// <summary>
    /// Работа с условным обозначением - подсчет объектов.
    /// </summary>
    class Description : ZWLibrary.Block
    {
        public Description(ZwSoft.ZwCAD.DatabaseServices.ObjectId id) : base(id)
        {
        }

        /// <summary>
        /// Если нумерация текущего описания больше назначенного lastNr, уменьшить на 1
        /// </summary>
        /// <param name="lastNr">последний редактируемый номер описания</param>
        internal void DecrementAutoNrAfter(int lastNr)
        {
            // Only numbers above lastNr shift. With lastNr 3, a block numbered 5 becomes 4, and
            // blocks numbered 3 or lower stay unchanged. The setter opens a second transaction
            // after the getter's.
            if (AutoNr > lastNr)
                AutoNr -= 1;
        }

        /// <summary>
        /// нумерация условного обозначения - для нумерации списков объектов под выноску
        /// </summary>
        public int AutoNr
        {
            get
            {
                try
                {
                    int nr = 0;
                    string str = "";
                    // A fresh CurentSettings reads the INI defaults and then this drawing's
                    // settings on every get.
                    var setts = new CurentSettings().Get();
                    var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                    //проверить по чертежам всех трех видов
                    using (tr)
                    {
                        // The block's kind is not known here, so the three attribute names are
                        // tried in turn and the first non-empty value wins. If all three are
                        // empty, the result is 0.
                        str = GetAttributeValue(setts.Get("ArealDescription", "AutoNrAttrName"),tr);
                        if (str == "")
                        {
                            str = GetAttributeValue(setts.Get("LinearDescription", "AutoNrAttrName"),tr);
                            if (str == "")
                            {
                                str = GetAttributeValue(setts.Get("CountDescription", "AutoNrAttrName"),tr);
                                if (str == "")
                                {
                                    tr.Commit();
                                    return 0;
                                }
                            }
                        }
                        tr.Commit();
                    }

                    // A value that is not an integer leaves nr at 0.
                    int.TryParse(str, out nr);
                    return nr;
                }
                catch (System.Exception Ex)
                {
                    ZWPrinter.Print(Ex);
                }
                return 0;
            }
            set
            {
                try
                {
                    var setts = new CurentSettings().Get();
                    //update all attributes
                    var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                    //проверить по чертежам всех трех видов
                    using (tr)
                    {
                        var val = value.ToString();
                        // The value is written under all three settings-named attributes,
                        // mirroring the three-way lookup in the getter.
                        SetAttributeValue(setts.Get("ArealDescription", "AutoNrAttrName"), val, tr);
                        SetAttributeValue(setts.Get("LinearDescription", "AutoNrAttrName"), val, tr);
                        SetAttributeValue(setts.Get("CountDescription", "AutoNrAttrName"), val, tr);
                        tr.Commit();
                    }
                }
                catch (System.Exception Ex)
                {
                    // Failures are only printed, and the setter does not rethrow.
                    ZWPrinter.Print(Ex);
                }
            }
        }
    }
}
