using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace ZWToolbox.Tests
{
    using Groups_Grid = GM.Groups_Grid;
    using Groups_tab = GM.Groups_tab;
    using GMText = GM.GMText;

    /// <summary>The group manager: its commands typed at the host and the Groups tab used as a user uses it.</summary>
    public class GroupManagerTests
    {
        /// <summary>
        /// Line i runs from (10i, 0) to (10i+5, 5), so L[0] is (0,0)-(5,5) and L[5] is
        /// (50,0)-(55,5), and no two lines overlap.
        /// </summary>
        readonly ObjectId[] L;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own drawing and lines,
        /// while Cad.Start initialises the plug-in only on its first call.
        /// </summary>
        public GroupManagerTests()
        {
            Cad.Start();
            // These six lines are the whole of model space at the start, which is why later checks
            // expect a count of six or more.
            L = Enumerable.Range(0, 6).Select(i => Cad.Line(10 * i, 0, 10 * i + 5, 5)).ToArray();
        }

        /// <summary>
        /// Maps each group name to its entity ids in the dictionary's own order, so tests can
        /// compare Keys against an ordered array; the map is empty when the drawing has no group.
        /// </summary>
        static Dictionary<string, ObjectId[]> Groups()
        {
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                var d = (DBDictionary)tr.GetObject(Cad.Db.GroupDictionaryId, OpenMode.ForRead);
                // The id arrays are taken while the transaction is still open; only these arrays
                // leave the method.
                return d.ToDictionary(e => e.Key, e => ((Group)tr.GetObject(e.Value, OpenMode.ForRead)).GetAllEntityIds());
            }
        }

        /// <summary>
        /// The group is opened read-only and its transaction is disposed on return, so callers only
        /// read properties such as Description and Selectable from it.
        /// </summary>
        static Group GroupNamed(string name)
        {
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
                return (Group)tr.GetObject(((DBDictionary)tr.GetObject(Cad.Db.GroupDictionaryId, OpenMode.ForRead)).GetAt(name), OpenMode.ForRead);
        }

        static Groups_Grid Grid => Cad.Find<Groups_Grid>();
        /// <summary>
        /// Finds a control by its name anywhere under the Groups tab, including nested children;
        /// Single fails the test when the name is missing or appears more than once.
        /// </summary>
        static T Named<T>(string name) where T : Control => (T)Cad.Find<Groups_tab>().Controls.Find(name, true).Single();
        /// <summary>
        /// Lists the NAME cell of each grid row in display order, so the filter and the refresh
        /// checks see only the visible rows.
        /// </summary>
        static string[] Rows => Grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[Groups_Grid.NAME].Value).ToArray();
        static DataGridViewRow Row(string name) => Grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[Groups_Grid.NAME].Value == name);

        /// <summary>A click on the row's name cell.</summary>
        static void SelectRow(string name)
        {
            // Clearing the current cell first means that picking the row that is already current
            // still moves the current cell, so the grid reacts as it would to a fresh click.
            Grid.CurrentCell = null;
            Grid.CurrentCell = Row(name).Cells[Groups_Grid.NAME];
        }

        /// <summary>The tab's buttons are pictures: a click raises their Click as the mouse does; the answer feeds its prompt.</summary>
        static void Click(string button, string answer = "") => Cad.Click(Named<PictureBox>(button), answer);

        [Fact]
        public void CreateGroupsThePreselectionOrThePromptedObjectsAndTheTabFollows()
        {
            // With L[0] and L[1] preselected, Group:Create groups them without prompting; the
            // empty Cad.Select that follows clears the pickfirst set, so the second create has to
            // prompt and takes the typed handles instead.
            Cad.Select(L[0], L[1]);
            Cad.Run("Group:Create");
            Cad.Select();
            Cad.Run("Group:Create", Cad.Handles(L[2], L[3]));
            Assert.Equal(new[] { L[0], L[1] }, Groups()["*A0"]);
            Assert.Equal(new[] { L[2], L[3] }, Groups()["*A1"]);
            Assert.Equal(new[] { "*A0", "*A1" }, Rows);
            Assert.Equal("Groups: 2", Named<TextBox>("_GroupCount_txt").Text);

            // An empty answer ends the object prompt with nothing picked, and no third group is
            // created.
            string output = Cad.Run("Group:Create", "");
            Assert.DoesNotContain("exception", output);
            Assert.Equal(2, Groups().Count);

            // Names start at the count and skip those taken: with *A1 left alone, the next is *A2.
            Cad.Run("Group:Explode", Cad.Handle(L[0]));
            Cad.Run("Group:Create", Cad.Handle(L[4]));
            Assert.Equal(new[] { "*A1", "*A2" }, Groups().Keys.OrderBy(k => k));
        }

        [Fact]
        public void ExplodeRemovesThePickedObjectsGroupsOrTheSelectedRowsKeepingTheirEntities()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0], L[1]));
            Cad.Run("Group:Create", Cad.Handles(L[2], L[3]));
            Cad.Run("Group:Create", Cad.Handles(L[4]));

            // L[5] belongs to no group, so the prompt reports this and waits; the next answer,
            // L[1], then picks *A0 to explode.
            string output = Cad.Run("Group:Explode", Cad.Handle(L[5]), Cad.Handle(L[1]));
            Assert.Contains("Select an object of the target group", output);
            Assert.Equal(new[] { "*A1", "*A2" }, Groups().Keys);
            Assert.Equal(new[] { "*A1", "*A2" }, Rows);

            SelectRow("*A1");
            // With a row selected, the button explodes that row's group without prompting, which
            // is why no answer is typed.
            Click("_explode_img");
            Assert.Equal(new[] { "*A2" }, Groups().Keys);
            Assert.Equal(new[] { "*A2" }, Rows);

            // No row selected: the button asks for the groups as the typed command does.
            Grid.ClearSelection();
            Click("_explode_img", Cad.Handle(L[4]));
            Assert.Empty(Groups());
            // Exploding removes only the groups: all six lines are still in model space.
            Assert.Equal(6, Cad.ModelSpace().Count);
        }

        [Fact]
        public void AppendAddsToThePickedGroupAndReportsAnObjectAlreadyInIt()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0], L[1]));
            // The answers are the target first and then the objects; L[5] has no group and is not
            // taken as the target, so L[0] picks *A0 and L[2] and L[3] are appended in that order.
            Cad.Run("Group:AppendEntity", Cad.Handle(L[5]), Cad.Handle(L[0]), Cad.Handles(L[2], L[3]));
            Assert.Equal(new[] { L[0], L[1], L[2], L[3] }, Groups()["*A0"]);

            string output = Cad.Run("Group:AppendEntity", Cad.Handle(L[0]), Cad.Handle(L[1]));
            Assert.Contains("Object is already in the group.", output);
            Assert.Equal(4, Groups()["*A0"].Length);

            SelectRow("*A0");
            // With *A0 selected, the button asks only for the objects, so the single answer L[4]
            // raises the count from four to five.
            Click("_add_img", Cad.Handle(L[4]));
            Assert.Equal(5, Groups()["*A0"].Length);
        }

        [Fact]
        public void RemoveDropsTheObjectsFromTheChosenGroupsOnly()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0], L[1], L[2]));
            Cad.Run("Group:Create", Cad.Handles(L[3], L[4]));
            // L[0] picks *A0; of L[1] and L[4], only L[1] belongs to *A0, so *A1 keeps L[4].
            Cad.Run("Group:RemoveEntity", Cad.Handle(L[0]), Cad.Handles(L[1], L[4]));
            Assert.Equal(new[] { L[0], L[2] }, Groups()["*A0"]);
            Assert.Equal(new[] { L[3], L[4] }, Groups()["*A1"]);

            SelectRow("*A1");
            Click("_remove_img", Cad.Handle(L[4]));
            Assert.Equal(new[] { L[3] }, Groups()["*A1"]);
        }

        [Fact]
        public void PasteGroupsTheClipboardAtThePointAndErasesTheTemporaryBlock()
        {
            Cad.Run("COPYCLIP", Cad.Handles(L[0], L[1]));
            // Cancelled at the point: nothing is pasted, grouped or erased.
            Assert.DoesNotContain("Exception", Cad.Run("Group:Paste", ""));
            Assert.Empty(Groups());
            Assert.Equal(6, Cad.ModelSpace().Count);

            Cad.Run("Group:Paste", "100,50");
            // The group holds new copies, not the originals; model space grows from six entities
            // to eight, and no block reference is left behind by the paste.
            ObjectId[] pasted = Groups().Single().Value;
            Assert.Equal(2, pasted.Length);
            Assert.DoesNotContain(L[0], pasted);
            Assert.Equal(100, Cad.Open<Line>(pasted[0]).StartPoint.X, 6);
            Assert.Equal(8, Cad.ModelSpace().Count);
            Assert.DoesNotContain(Cad.ModelSpace(), e => e is BlockReference);

            // The tab's button goes through the command line.
            Click("_paste_img", "0,100");
            Assert.Equal(2, Groups().Count);
        }

        [Fact]
        public void EditingARowWritesValidNamesDescriptionsAndSelectable()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0], L[1]));
            // Each cell edit is written to the drawing. The rename to Doors is kept, but A*B is
            // not taken as a group name, so the cell shows A*B while the group is still named
            // Doors.
            Row("*A0").Cells[Groups_Grid.NAME].Value = "Doors";
            Row("Doors").Cells[Groups_Grid.NAME].Value = "A*B";
            Row("A*B").Cells[Groups_Grid.DESCRIPTION].Value = "front";
            Row("A*B").Cells[Groups_Grid.SELECTABLE].Value = false;
            Assert.Equal(new[] { "Doors" }, Groups().Keys);
            Group g = GroupNamed("Doors");
            Assert.Equal("front", g.Description);
            Assert.False(g.Selectable);
        }

        [Fact]
        public void GroupSelectionBoxShowsAndSwitchesPickStyle()
        {
            // For each PICKSTYLE value a new tab is built, and its only CheckBox shows whether the
            // value is 1; using disposes that extra tab.
            foreach (short style in new short[] { 0, 1 })
            {
                Application.SetSystemVariable("PICKSTYLE", style);
                using (var tab = new Groups_tab(new GMText()))
                    Assert.Equal(style == 1, tab.Controls.OfType<CheckBox>().Single().Checked);
            }
            var box = Named<CheckBox>("_pickstyle_check");
            // Toggling the box on the palette's tab writes PICKSTYLE back as 0 or 1.
            box.Checked = false;
            Assert.Equal(0, Convert.ToInt32(Application.GetSystemVariable("PICKSTYLE")));
            box.Checked = true;
            Assert.Equal(1, Convert.ToInt32(Application.GetSystemVariable("PICKSTYLE")));
        }

        [Fact]
        public void SelectedRowsSelectTheirEntitiesAndZoomAndADrawingSelectionMarksItsGroups()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0], L[1]));
            Cad.Run("Group:Create", Cad.Handles(L[2], L[3]));
            SelectRow("*A0");
            Assert.Equal(new[] { L[0], L[1] }, Cad.Selected());

            Click("_zoom_img");
            var view = Application.DocumentManager.MdiActiveDocument.Editor.GetCurrentView();
            // L[0] and L[1] together span (0,0)-(15,5), so zooming to the selected group centres
            // the view at (7.5, 2.5).
            Assert.Equal(7.5, view.CenterPoint.X, 6);
            Assert.Equal(2.5, view.CenterPoint.Y, 6);

            // L[3] belongs to *A1 and L[5] to no group, so this drawing selection marks only the
            // *A1 row.
            Cad.Select(L[3], L[5]);
            Assert.False(Row("*A0").Cells[1].Selected);
            Assert.True(Row("*A1").Cells[1].Selected);
        }

        [Fact]
        public void FilterOfThreeOrMoreCharactersMatchesTheNamePattern()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0]));
            Cad.Run("Group:Create", Cad.Handles(L[1]));
            Row("*A0").Cells[Groups_Grid.NAME].Value = "Doors";
            var filter = Named<TextBox>("Filter_txt");
            // Two characters leave the rows unfiltered; "doo*" matches Doors regardless of case;
            // empty text shows every row again.
            filter.Text = "Do";
            Assert.Equal(2, Rows.Length);
            filter.Text = "doo*";
            Assert.Equal(new[] { "Doors" }, Rows);
            filter.Text = "";
            Assert.Equal(2, Rows.Length);
        }

        [Fact]
        public void DrawingChangesAndDocumentSwitchesRefreshTheRows()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0]));
            // The rename and the new group are written straight to the database without any
            // command, and the grid still has to pick them up.
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                var d = (DBDictionary)tr.GetObject(Cad.Db.GroupDictionaryId, OpenMode.ForWrite);
                ((Group)tr.GetObject(d.GetAt("*A0"), OpenMode.ForWrite)).Name = "Kept";
                var g = new Group();
                g.Append(L[1]);
                d.SetAt("Added", g);
                tr.AddNewlyCreatedDBObject(g, true);
                tr.Commit();
            }
            // The renamed group keeps its place, and the added group is listed after it.
            Assert.Equal(new[] { "Kept", "Added" }, Rows);
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                tr.GetObject(GroupNamed("Kept").ObjectId, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
            Assert.Equal(new[] { "Added" }, Rows);

            Document first = Application.DocumentManager.MdiActiveDocument;
            // The new drawing becomes the active one and the grid shows its groups, of which it
            // has none; switching back shows the first drawing's groups again.
            Document other = Application.DocumentManager.Add("");
            Assert.Empty(Rows);
            Application.DocumentManager.MdiActiveDocument = first;
            Assert.Equal(new[] { "Added" }, Rows);

            // Closing the other drawing leaves this one followed.
            other.CloseAndDiscard();
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                ((Group)tr.GetObject(GroupNamed("Added").ObjectId, OpenMode.ForWrite)).Name = "Renamed";
                tr.Commit();
            }
            Assert.Equal(new[] { "Renamed" }, Rows);
        }

        [Fact]
        public void ACancelledCommandReleasesTheMediatorLock()
        {
            Cad.Run("Group:Create", Cad.Handles(L[0]));
            // Each command is cancelled by an empty answer, the second one after its target has
            // been picked; the row edit that follows must still be written to the group.
            Cad.Run("Group:AppendEntity", "");
            Cad.Run("Group:RemoveEntity", Cad.Handle(L[0]), "");
            Row("*A0").Cells[Groups_Grid.DESCRIPTION].Value = "still written";
            Assert.Equal("still written", GroupNamed("*A0").Description);
        }
    }
}
