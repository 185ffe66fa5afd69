using System.Linq;
using Xunit;
using ZwSoft.ZwCAD.DatabaseServices;
using ZWLibrary;

namespace ZWToolbox.Tests
{
    /// <summary>
    /// ZWMetric: erasing a numbered legend renumbers the legends above it. ZWMetric.ini beside the
    /// plug-in names the legend blocks LEGEND_AREAL, LEGEND_LINEAR and LEGEND_COUNT, numbered in NR.
    /// </summary>
    public class MetricTests
    {
        static ObjectId[] Legends(params string[] names) =>
            names.Select(n => Cad.Block(n, null, "NR")).ToArray();

        /// <summary>The NR text of each reference (null for an erased one).</summary>
        static string[] Numbers(params ObjectId[] refs) => refs.Select(r =>
        {
            var br = Cad.Open<BlockReference>(r);
            return br.IsErased ? null : br.AttributeCollection.Cast<ObjectId>()
                .Select(a => Cad.Open<AttributeReference>(a)).FirstOrDefault(a => a.Tag == "NR")?.TextString;
        }).ToArray();

        [Fact]
        public void ErasingALegendInANewDrawingRenumbersTheOnesAboveAndCallsTheLisp()
        {
            Cad.Start(); // a drawing created after the start: the reactor follows it (DocumentCreated)
            ObjectId[] defs = Legends("LEGEND_AREAL", "LEGEND_LINEAR", "LEGEND_COUNT");
            ObjectId[] refs =
            {
                Cad.Insert(defs[0], 0, 0, 1, 0, "1"), Cad.Insert(defs[1], 0, 5, 1, 0, "2"),
                Cad.Insert(defs[2], 0, 10, 1, 0, "3"), Cad.Insert(defs[0], 0, 15, 1, 0, "4"),
                Cad.Insert(defs[2], 0, 20, 1, 0, "5"),
            };

            string output = Cad.Run("ERASE", Cad.Handle(refs[1]));

            Assert.Equal(new[] { "1", null, "2", "3", "4" }, Numbers(refs));
            Assert.Contains("no function definition: AUTONRDECRESE", output);

            // Unerased, as UNDO does it, the legend renumbers nothing again.
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                ((Entity)tr.GetObject(refs[1], OpenMode.ForWrite, true)).Erase(false);
                tr.Commit();
            }
            Assert.Equal(new[] { "1", "2", "2", "3", "4" }, Numbers(refs));
        }

        [Fact]
        public void ErasingAPlainBlockOrAnUnnumberedLegendChangesNothing()
        {
            Cad.Start();
            ObjectId[] defs = Legends("LEGEND_AREAL", "LEGEND_LINEAR", "LEGEND_COUNT", "Door");
            ObjectId[] kept = { Cad.Insert(defs[0], 0, 0, 1, 0, "1"), Cad.Insert(defs[1], 0, 5, 1, 0, "2") };
            ObjectId door = Cad.Insert(defs[3], 0, 10, 1, 0, "1");
            ObjectId zero = Cad.Insert(defs[2], 0, 15, 1, 0, "0");
            ObjectId blank = Cad.Insert(defs[2], 0, 20);

            string output = Cad.Run("ERASE", Cad.Handles(door)) + Cad.Run("ERASE", Cad.Handles(zero))
                + Cad.Run("ERASE", Cad.Handles(blank));

            Assert.Equal(new[] { "1", "2" }, Numbers(kept));
            Assert.DoesNotContain("AUTONRDECRESE", output);
        }

        /// <summary>The drawing's own settings: the texts as the xdata of that application on the Przedmiar dictionary.</summary>
        static void Record(string application, params string[] texts)
        {
            var przedmiar = new DBDictionary();
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)tr.GetObject(Cad.Db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                nod.SetAt("Przedmiar", przedmiar);
                tr.AddNewlyCreatedDBObject(przedmiar, true);
                tr.Commit();
            }
            XData.Save(przedmiar.ObjectId, new ResultBuffer(new[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, application) }
                .Concat(texts.Select(l => new TypedValue((int)DxfCode.ExtendedDataAsciiString, l))).ToArray()), application);
        }

        [Fact]
        public void TheDrawingsIniLinesReplaceTheFilesSection()
        {
            Cad.Start();
            Record("ZWMetric_Settings", "; legends of this drawing", "[ArealDescription] ; plan",
                "Template=legends/PLAN.dwg ; was areal.dwg", "AutoNrAttrName=NR");
            ObjectId[] defs = Legends("PLAN", "LEGEND_AREAL", "LEGEND_LINEAR", "LEGEND_COUNT");
            ObjectId[] refs =
            {
                Cad.Insert(defs[0], 0, 0, 1, 0, "1"), Cad.Insert(defs[1], 0, 5, 1, 0, "2"),
                Cad.Insert(defs[0], 0, 10, 1, 0, "3"), Cad.Insert(defs[2], 0, 15, 1, 0, "4"),
            };

            Cad.Run("ERASE", Cad.Handle(refs[1])); // the file's areal legend is no legend in this drawing
            Assert.Equal(new[] { "1", null, "3", "4" }, Numbers(refs));

            Cad.Run("ERASE", Cad.Handle(refs[0])); // the drawing's areal legend, beside the file's linear one
            Assert.Equal(new[] { null, null, "2", "3" }, Numbers(refs));
        }

        [Fact]
        public void AnOlderDrawingsSettingsValuesNameItsLegendsAndAddTheirSections()
        {
            Cad.Start();
            // Size, hatch pattern, hatch scale, units, (unused), the template of all three legends, their number tag.
            Record("P_Ustawienia", "2.5", "ANSI31", "1", "m", "", "PLAN.dwg", "NR");
            ObjectId plan = Legends("PLAN")[0];
            ObjectId[] refs = { Cad.Insert(plan, 0, 0, 1, 0, "1"), Cad.Insert(plan, 0, 5, 1, 0, "2") };

            Cad.Run("ERASE", Cad.Handle(refs[0]));
            Assert.Equal(new[] { null, "1" }, Numbers(refs));
        }
    }
}
