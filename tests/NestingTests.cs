/*
 * Checks the nesting command, which writes copy count and rotation xdata on a picked entity, and
 * the ZWNesting palette tab that summarises the current selection. Each test starts a drawing with
 * Cad.Start, adds circles, answers command prompts through Cad.Run and then reads the xdata back
 * or reads the tab through Tab. Order matters. The tab follows a drawing's selection only after
 * ZWNesting:SelectionChanged_Start has run in that drawing, and ZWNesting:SelectionChanged_Stop
 * detaches it again.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZWNesting;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace ZWToolbox.Tests
{
    /// <summary>ZWNesting: the entity command, the selection handler and the ZWNesting tab.</summary>
    public class NestingTests
    {
        /// <summary>
        /// Unit-radius circle centred at (x, 0) in model space; the callers space them 5 apart so
        /// they never overlap.
        /// </summary>
        static ObjectId Circle(double x) => Cad.Add(new Circle(new Point3d(x, 0, 0), Vector3d.ZAxis, 1));

        /// <summary>The tab's count text, copies text and rotation box ("" while the box is hidden).</summary>
        static string[] Tab()
        {
            // Tab reads labels[0] and labels[1] as the count and copies texts, so it relies on
            // that order in the tab's Controls collection.
            var tab = Cad.Find<ZWNesting_Paleta>();
            var tabs = Cad.Find<TabControl>();
            // The front tab is noted here and put back before returning, so reading the nesting
            // tab never leaves it in front for later checks.
            TabPage shown = tabs.SelectedTab;
            // A control reads as visible only on the tab in front, where the user looks at it.
            tabs.SelectedTab = (TabPage)tab.Parent;
            Label[] labels = tab.Controls.OfType<Label>().ToArray();
            CheckBox rotation = tab.Controls.OfType<CheckBox>().Single();
            // CheckState gives "Indeterminate" for a mixed selection, and the hidden box reads "",
            // so an empty selection yields three empty strings.
            string[] texts = { labels[0].Text, labels[1].Text, rotation.Visible ? rotation.CheckState.ToString() : "" };
            tabs.SelectedTab = shown;
            return texts;
        }

        [Fact]
        public void EntityGivesThePickedObjectThreeRotatableCopies()
        {
            Cad.Start();
            ObjectId picked = Circle(0), other = Circle(5);

            // The handle answers the "Select object" prompt; the returned command-line echo is
            // what the next two asserts search.
            string output = Cad.Run("ZWNesting:Entity", Cad.Handle(picked));

            Assert.Contains("Select object", output);
            Assert.DoesNotContain("exception", output);
            TypedValue[] data = Cad.Open<Entity>(picked).GetXDataForApplication("ZWNesting").AsArray();
            // The xdata holds the application name, then name/value pairs with short values: Count
            // 3 and Rotable 1.
            Assert.Equal(new object[] { "ZWNesting", "Count", (short)3, "Rotable", (short)1 }, data.Select(v => v.Value).ToArray());
            // Reading through ZWNesting_Entity must agree with the raw xdata written by the
            // command.
            Assert.Equal(3, new ZWNesting_Entity(picked).Copies());
            Assert.True(new ZWNesting_Entity(picked).Rotable());
            // Only the picked circle is tagged; the other one gets no xdata.
            Assert.Null(Cad.Open<Entity>(other).GetXDataForApplication("ZWNesting"));
            Assert.True(ZwSoft.ZwCAD.StandIn.Host.TryGetHelp("ZWNesting:Entity", out _, out _));
        }

        [Fact]
        public void ACancelledOrEmptyPickChangesNothing()
        {
            Cad.Start();
            ObjectId circle = Circle(0);

            // One run gives no answer at all and the other answers with an empty string; both
            // cancel the pick.
            Cad.Run("ZWNesting:Entity");
            Cad.Run("ZWNesting:Entity", "");

            // A cancelled pick writes no xdata and does not even register the ZWNesting
            // application name.
            Assert.Null(Cad.Open<Entity>(circle).XData);
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
                Assert.False(((RegAppTable)tr.GetObject(Cad.Db.RegAppTableId, OpenMode.ForRead)).Has("ZWNesting"));
        }

        [Fact]
        public void TheTabFollowsTheSelectionOnceTheHandlerIsStarted()
        {
            Cad.Start();
            ObjectId[] c = { Circle(0), Circle(5), Circle(10) };
            Cad.Run("ZWNesting:Entity", Cad.Handle(c[0]));
            Cad.Run("ZWNesting:Entity", Cad.Handle(c[1]));

            // The handler attached at start-up follows the first drawing only.
            string[] before = Tab();
            // This drawing was created after start-up, so selecting here leaves the tab as it was.
            Cad.Select(c[2]);
            Assert.Equal(before, Tab());

            // After the start command, the handler follows this drawing's selection.
            Cad.Run("ZWNesting:SelectionChanged_Start");
            Cad.Select(c[0]);
            Assert.Equal(new[] { "Selected: (1) object", "Copies: 3", "Checked" }, Tab());
            Cad.Select(c[0], c[1]);
            Assert.Equal(new[] { "Selected: (2) objects", "Copies: 3", "Checked" }, Tab());
            Cad.Select(c);
            // c[2] was never tagged, so it counts as one copy against the others' three, and the
            // copies text becomes "Various".
            Assert.Equal(new[] { "Selected: (3) objects", "Copies: Various", "Checked" }, Tab());
            Cad.Select();
            Assert.Equal(new[] { "", "", "" }, Tab());
        }

        [Fact]
        public void UnsetObjectsCountOneRotatableCopyAndMixedRotationShowsVarious()
        {
            Cad.Start();
            Cad.Run("ZWNesting:SelectionChanged_Start");
            ObjectId plain = Circle(0), fixedOne = Circle(5), fixedTwo = Circle(10);
            // Both saved with one copy and rotation off.
            ZWNesting_Entity.SaveParameters(fixedOne, 1, false);
            ZWNesting_Entity.SaveParameters(fixedTwo, 1, false);

            Cad.Select(plain);
            // An untagged object reads as one rotatable copy.
            Assert.Equal(new[] { "Selected: (1) object", "Copies: 1", "Checked" }, Tab());
            Cad.Select(fixedOne, fixedTwo);
            Assert.Equal(new[] { "Selected: (2) objects", "Copies: 1", "Unchecked" }, Tab());
            Cad.Select(plain, fixedOne);
            // One rotatable and one fixed object give Indeterminate, while both still have one
            // copy, so the copies text stays "1".
            Assert.Equal(new[] { "Selected: (2) objects", "Copies: 1", "Indeterminate" }, Tab());
        }

        [Fact]
        public void StopDetachesTheTabAndTTLeavesThePickSet()
        {
            Cad.Start();
            Cad.Run("ZWNesting:SelectionChanged_Start");
            ObjectId circle = Circle(0), other = Circle(5);
            Cad.Select(circle);

            string output = Cad.Run("ZWNesting:SelectionChanged_Stop") + Cad.Run("TT");

            // Neither the stop command nor TT writes anything to the command line.
            Assert.Equal("", output);
            // TT leaves the pick set as it was.
            Assert.Equal(new[] { circle }, Cad.Selected());
            // The tab no longer follows the selection.
            Cad.Select(circle, other);
            // After Stop, the count label keeps the earlier one-object text.
            Assert.Equal("Selected: (1) object", Tab()[0]);
        }
    }
}
