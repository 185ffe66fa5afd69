/*
 * Works the block manager palette as a user does: it selects grid rows, types into cells through
 * the grid's own edit cycle, clicks tool buttons and answers the question dialog, then checks the
 * drawing and what the grids show. The References tab lists block references of the current space
 * with their scales and attributes; the Definitions tab lists definitions, their tags and each
 * tag's counted values. Grids are read back as comma-joined cell texts, so row order and
 * formatting such as two decimals are part of every assertion. Changes are also made straight in
 * the database through Change, to check that the tabs follow the drawing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BM;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace ZWToolbox.Tests
{
    /// <summary>The block manager's References and Definitions tabs, used as a user uses them.</summary>
    public class BlockManagerPaletteTests
    {
        static BlockReferences_tab RefTab => Cad.Find<BlockReferences_tab>();
        static References_Grid Refs => Cad.Find<References_Grid>(RefTab);
        static Attributes_Grid RefAttributes => Cad.Find<Attributes_Grid>(RefTab);
        static Definitions_Grid Defs => Cad.Find<Definitions_Grid>();
        static AttributeDefinitions_Grid Tags => Cad.Find<AttributeDefinitions_Grid>();
        static Values_Grid Values => Cad.Find<Values_Grid>();

        /// <summary>The rows as "cell,cell" texts of the columns given.</summary>
        static string[] Rows(DataGridView grid, params string[] columns) => grid.Rows.Cast<DataGridViewRow>()
            .Select(r => string.Join(",", columns.Select(c => Convert.ToString(r.Cells[c].Value)))).ToArray();

        /// <summary>
        /// Finds the first row whose TEXT cell holds the text; the Values grid is read through the
        /// same column name as the attributes grid.
        /// </summary>
        static DataGridViewCell Cell(DataGridView grid, string text) =>
            grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[Attributes_Grid.TEXT].Value == text).Cells[Attributes_Grid.TEXT];

        static void Select(DataGridView grid, params DataGridViewRow[] rows)
        {
            grid.ClearSelection();
            // Selecting rows raises the grid's selection change, which the tests then see in the
            // drawing selection and in the attribute grids.
            Array.ForEach(rows, r => r.Selected = true);
        }

        /// <summary>Types the text into the cell (the rows selected before stay selected) and commits it;
        /// false when the cell refuses it.</summary>
        static bool Edit(DataGridView grid, DataGridViewCell cell, object value)
        {
            // The rows are remembered because making the cell current can change the selection,
            // and an edit is meant to reach every row selected beforehand.
            var selected = grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct().ToList();
            grid.CurrentCell = cell;
            selected.ForEach(r => r.Selected = true);
            grid.BeginEdit(true);
            // Check box cells edit in place and take their value through IDataGridViewEditingCell,
            // which is why Explodable is passed a bool; text cells go through the editing text
            // box.
            if (cell is IDataGridViewEditingCell box)
                box.EditingCellFormattedValue = value;
            else
                grid.EditingControl.Text = (string)value;
            // Marking the cell dirty makes EndEdit commit the value and run the grid's validation.
            grid.NotifyCurrentCellDirty(true);
            if (grid.EndEdit())
                return true;
            // EndEdit gives false when validation refuses the value; CancelEdit puts the old value
            // back and the second EndEdit leaves edit mode, so the next edit starts clean.
            grid.CancelEdit();
            grid.EndEdit();
            return false;
        }

        /// <summary>Clicks a tool of the References tab with the typed answers; returns what the command line
        /// showed. The tab is enabled again afterwards.</summary>
        static string Click(string tool, params string[] answers)
        {
            string output = Cad.Click(RefTab.Controls[tool], answers);
            // The tab must be enabled again once the click returns, whatever the command did.
            Assert.True(RefTab.Enabled);
            return output;
        }

        /// <summary>Runs the action while a timer answers the question dialog with the button of that text.</summary>
        static void Answering(string button, Action action)
        {
            using (var timer = new Timer { Interval = 100 })
            {
                // A Windows Forms timer ticks on the UI thread, also while a modal dialog opened
                // by the action runs its message loop, so it can answer that dialog before the
                // action returns.
                timer.Tick += (s, e) =>
                {
                    Form dialog = System.Windows.Forms.Application.OpenForms.OfType<Library.Dialog.QuestionDialog>().FirstOrDefault();
                    // Buttons are searched exactly three control levels below the dialog.
                    Button b = dialog?.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>())
                        .SelectMany(c => c.Controls.OfType<Button>()).FirstOrDefault(x => x.Text == button);
                    // Until a dialog is open each tick does nothing and the timer keeps running.
                    if (dialog == null)
                        return;
                    // Stopped at the first dialog, so only one question is answered per action.
                    timer.Stop();
                    // A button not found closes the dialog, so that no test hangs on it.
                    if (b == null)
                        dialog.Close();
                    else
                        b.PerformClick();
                };
                timer.Start();
                action();
            }
        }

        /// <summary>
        /// Two lines and one attribute definition per tag, so a definition with one tag counts 3
        /// entities.
        /// </summary>
        static ObjectId Square(string name, params string[] tags) =>
            Cad.Block(name, id => new[] { Cad.Line(0, 0, 1, 0, id), Cad.Line(1, 0, 1, 1, id) }, tags);

        /// <summary>
        /// Counts the definition's entities that are not erased, attribute definitions included.
        /// </summary>
        static int Entities(ObjectId def) => Cad.Open<BlockTableRecord>(def).Cast<ObjectId>().Count();

        /// <summary>
        /// Attribute texts in the order of the reference's attribute collection.
        /// </summary>
        static string[] Texts(ObjectId reference) => Cad.Open<BlockReference>(reference).AttributeCollection.Cast<ObjectId>()
            .Select(id => Cad.Open<AttributeReference>(id).TextString).ToArray();

        static void Change(ObjectId id, Action<DBObject> change)
        {
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                // Opened with erased objects allowed, so an erased object can be un-erased; the
                // tabs react once the transaction commits.
                change(tr.GetObject(id, OpenMode.ForWrite, true));
                tr.Commit();
            }
        }

        [Fact]
        public void TheReferencesOfTheCurrentSpaceAreListedWithTheirScales()
        {
            Cad.Start();
            ObjectId door = Square("Door");
            // Door at scale 1.5 in model space.
            Cad.Insert(door, 1, 1, 1.5);
            // A reference to the excluded block, which neither tab lists.
            Cad.Insert(Square("_ZCAD_DYNDIM_ARROWDOT_ZCAD"), 2, 2);
            // A reference in paper space, left out as the References tab lists the current space
            // only.
            Cad.Add(new BlockReference(Point3d.Origin, door), SymbolUtilityServices.GetBlockPaperSpaceId(Cad.Db));
            // Dynamic is empty (null converts to ""), hence the double comma; scales show with two
            // decimals.
            Assert.Equal(new[] { "Door,,1.50,1.50,1.50" }, Rows(Refs, "Name", "Dynamic", "ScaleX", "ScaleY", "ScaleZ"));
            // Model space, paper space and the excluded block are not listed as definitions.
            Assert.Equal(new[] { "Door" }, Rows(Defs, "Name"));
        }

        [Fact]
        public void TheFilterKeepsShortTextsAndMatchesNamesFromThreeCharacters()
        {
            Cad.Start();
            foreach (string name in new[] { "Door", "Dome", "Wall" })
                Cad.Insert(Square(name), 0, 0);
            var filter = (TextBox)RefTab.Controls["_filters"];
            try
            {
                // The wildcard in D*e matches only Dome.
                filter.Text = "D*e";
                Assert.Equal(new[] { "Dome" }, Rows(Refs, "Name"));
                // Shorter than three characters, the text does not filter, so the rows stay as for
                // D*e.
                filter.Text = "Do";
                Assert.Equal(new[] { "Dome" }, Rows(Refs, "Name"));
                // Matching ignores case.
                filter.Text = "do*";
                Assert.Equal(new[] { "Door", "Dome" }, Rows(Refs, "Name"));
                // Without a wildcard the text must match a whole name, so Wal finds nothing.
                filter.Text = "Wal";
                Assert.Empty(Rows(Refs, "Name"));
            }
            finally
            {
                // Cleared even on failure, so the rows can be checked unfiltered below.
                filter.Text = "";
            }
            Assert.Equal(new[] { "Door", "Dome", "Wall" }, Rows(Refs, "Name"));
        }

        [Fact]
        public void SelectedRowsSelectTheReferencesAndShowTheirAttributesCountedWhoseTextsCanBeEdited()
        {
            Cad.Start();
            ObjectId tag = Square("Tag", "A", "B");
            // Tags A then B: r1 holds x,y; r2 x,x; r3 x,z.
            ObjectId r1 = Cad.Insert(tag, 0, 0, 1, 0, "x", "y"), r2 = Cad.Insert(tag, 5, 0, 1, 0, "x", "x");
            ObjectId r3 = Cad.Insert(tag, 9, 0, 1, 0, "x", "z");
            // Selecting rows selects the same references in the drawing.
            Select(Refs, Refs.GetRow(r1), Refs.GetRow(r2));
            Assert.Equal(new[] { r1, r2 }, Cad.Selected());
            // Rows group tag and text over the selected references: A with x on r1 and r2 counts
            // 2, B with y and B with x one each; r3 is not selected and not counted.
            Assert.Equal(new[] { "A,x,2", "B,y,1", "B,x,1" }, Rows(RefAttributes, "Tag", "Text", "Count"));
            // The edited tag only, on the selected references only.
            Assert.True(Edit(RefAttributes, Cell(RefAttributes, "x"), "new"));
            Assert.Equal(new[] { "new", "y", "new", "x", "x", "z" }, new[] { r1, r2, r3 }.SelectMany(Texts));

            // A selection made in the drawing selects the matching row and rebuilds the attribute
            // list from it.
            Cad.Select(r3);
            Assert.Equal(new[] { Refs.GetRow(r3) }, Refs.SelectedRows.Cast<DataGridViewRow>());
            Assert.Equal(new[] { "A,x,1", "B,z,1" }, Rows(RefAttributes, "Tag", "Text", "Count"));
        }

        [Fact]
        public void ADrawingSelectionWithoutARowLeavesTheFilteredRowsSelectingTheDrawing()
        {
            Cad.Start();
            ObjectId door = Square("Door");
            ObjectId d1 = Cad.Insert(door, 0, 0), d2 = Cad.Insert(door, 5, 0), wall = Cad.Insert(Square("Wall"), 9, 0);
            var filter = (TextBox)RefTab.Controls["_filters"];
            try
            {
                // Doo* hides Wall's row.
                filter.Text = "Doo*";
                // wall has no row, yet the filtered rows stay listed.
                Cad.Select(wall);
                Select(Refs, Refs.GetRow(d2));
                // Selecting a row then replaces the drawing selection, so wall is no longer
                // selected.
                Assert.Equal(new[] { d2 }, Cad.Selected());
            }
            finally
            {
                filter.Text = "";
            }
        }

        [Fact]
        public void AScaleTypedInACellIsSetOnEverySelectedReferenceAndTextIsRefused()
        {
            Cad.Start();
            ObjectId door = Square("Door");
            ObjectId r1 = Cad.Insert(door, 0, 0), r2 = Cad.Insert(door, 5, 0), r3 = Cad.Insert(door, 9, 0);
            Select(Refs, Refs.GetRow(r1), Refs.GetRow(r2));
            // A value typed in one row is set on every selected reference; r3 is not selected and
            // keeps 1.
            Assert.True(Edit(Refs, Refs.GetRow(r2).Cells["ScaleY"], "2.5"));
            Assert.Equal(new[] { 2.5, 2.5, 1 }, new[] { r1, r2, r3 }.Select(r => Cad.Open<BlockReference>(r).ScaleFactors.Y));
            Assert.Equal(new[] { "2.50", "2.50", "1.00" }, Rows(Refs, "ScaleY"));

            // Text that is no number is refused and the scale stays.
            Assert.False(Edit(Refs, Refs.GetRow(r2).Cells["ScaleX"], "two"));
            Assert.Equal(new Scale3d(1, 2.5, 1), Cad.Open<BlockReference>(r2).ScaleFactors);
        }

        [Fact]
        public void ANewNameInTheNameCellPutsTheReferenceOnACopyOfItsDefinition()
        {
            Cad.Start();
            ObjectId reference = Cad.Insert(Square("Door", "A"), 3, 4, 2, 0, "x");
            // A name that no definition has yet.
            Assert.True(Edit(Refs, Refs.GetRow(reference).Cells["Name"], "Gate"));

            // The old reference is gone: model space holds only the new one.
            var copy = (BlockReference)Cad.ModelSpace().Single();
            // The new reference keeps position (3,4), scale 2 and the attribute text.
            Assert.Equal(("Gate", new Point3d(3, 4, 0), 2.0, "x"), (copy.Name, copy.Position, copy.ScaleFactors.X, Texts(copy.ObjectId).Single()));
            // Door's two lines and its attribute definition, copied.
            Assert.Equal(3, Entities(copy.BlockTableRecord));
            Assert.Equal(new[] { "Gate" }, Rows(Refs, "Name"));
            // Door stays as a definition, though no reference uses it.
            Assert.Equal(new[] { "Door", "Gate" }, Rows(Defs, "Name"));
        }

        [Fact]
        public void AnExistingNameAsksToReplaceOverwriteOrCancel()
        {
            Cad.Start();
            ObjectId door = Square("Door"), gate = Cad.Block("Gate", id => new[] { Cad.Line(0, 0, 9, 9, id) });
            ObjectId r1 = Cad.Insert(door, 0, 0), r2 = Cad.Insert(door, 5, 0);

            // Cancel leaves both references on Door.
            Answering("Cancel", () => Edit(Refs, Refs.GetRow(r1).Cells["Name"], "Gate"));
            Assert.False(Cad.Open<BlockReference>(r1).IsErased);
            Assert.Equal(new[] { "Door", "Door" }, Rows(Refs, "Name"));

            // Replace puts r1 on the existing Gate, whose single line is kept; r2's row stays
            // first and Gate's row follows.
            Answering("Replace", () => Edit(Refs, Refs.GetRow(r1).Cells["Name"], "Gate"));
            Assert.True(Cad.Open<BlockReference>(r1).IsErased);
            Assert.Equal(1, Entities(gate));
            Assert.Equal(new[] { "Door", "Gate" }, Rows(Refs, "Name"));

            // Overwrite puts r2 on Gate and replaces Gate's single line by Door's contents, two
            // lines.
            Answering("Overwrite", () => Edit(Refs, Refs.GetRow(r2).Cells["Name"], "Gate"));
            Assert.Equal(2, Entities(gate));
            Assert.Equal(new[] { "Gate", "Gate" }, Cad.ModelSpace().Select(e => ((BlockReference)e).Name));
            Assert.Equal(new[] { "Gate", "Gate" }, Rows(Refs, "Name"));

            // Overwritten by its own name, the definition keeps its objects.
            Answering("Overwrite", () => Edit(Refs, Refs.Rows[0].Cells["Name"], "Gate"));
            Assert.Equal(2, Entities(gate));
        }

        [Fact]
        public void TheButtonsRunTheCommandsPurgeAndSendTheOthersToTheCommandLine()
        {
            Cad.Start();
            ObjectId used = Square("Used"), unused = Square("Unused");
            string door = Cad.Handle(Cad.Insert(used, 0, 0));
            // Each as far as its first answers, as typed: nothing picked, or the reference and then nothing.
            foreach (var (tool, command, answer) in new[] { ("_create_img", "BlockManager:CreateBlock", ""),
                ("_explode_img", "BlockManager:ExplodeBlock", ""), ("_add_img", "BlockManager:AddToBlock", door),
                ("_zoom_img", "Zoom:Selected", ""), ("_basePoint_img", "BlockManager:ReBase", door), ("_color_img", "BlockManager:ForceColor", "") })
            {
                // The command typed with the same answers gives the output the button must
                // reproduce; an empty output would make the comparison prove nothing.
                string typed = Cad.Run(command, answer, "");
                Assert.NotEqual("", typed);
                Assert.Equal(typed, Click(tool, answer, ""));
            }

            // Purge erases only the definition that no reference uses.
            Click("_purge_img");
            Assert.Equal((false, true), (Cad.Open<BlockTableRecord>(used).IsErased, Cad.Open<BlockTableRecord>(unused).IsErased));
            Assert.Equal(new[] { "Used" }, Rows(Defs, "Name"));

            foreach (var (tool, command) in new[] { ("_eattext_img", "EATTEXT"), ("_bcount_img", "BCOUNT"), ("_xRefRelative_img", "XMAN"),
                ("_extraExplode_img", "EXTRAEXPLODE"), ("_importBlocks_img", "T_IMPORTBLOCKS") })
                Assert.Equal("\nUnknown command \"" + command + "\".", Click(tool));
        }

        [Fact]
        public void TheDefinitionsTabRenamesAndSetsExplodable()
        {
            Cad.Start();
            ObjectId door = Square("Door");
            ObjectId reference = Cad.Insert(door, 0, 0);
            // Explodable shows as True by default.
            Assert.Equal(new[] { "Door,True" }, Rows(Defs, "Name", "Explodable"));

            // Renaming the definition renames every reference to it.
            Assert.True(Edit(Defs, Defs.GetRow(door).Cells["Name"], "Gate"));
            Assert.Equal("Gate", Cad.Open<BlockReference>(reference).Name);
            Assert.True(Edit(Defs, Defs.GetRow(door).Cells["Explodable"], false));
            Assert.False(Cad.Open<BlockTableRecord>(door).Explodable);
        }

        [Fact]
        public void SelectedDefinitionsListTheirTagsAndTheTagsTheirCountedValuesWhichCanBeEdited()
        {
            Cad.Start();
            ObjectId tag = Square("Tag", "A", "B"), other = Square("Other", "A");
            ObjectId r1 = Cad.Insert(tag, 0, 0, 1, 0, "x", "y"), r2 = Cad.Insert(tag, 5, 0, 1, 0, "x", "x");
            ObjectId r3 = Cad.Insert(other, 9, 0, 1, 0, "x");
            // Selecting a definition lists its tags.
            Select(Defs, Defs.GetRow(tag));
            Assert.Equal(new[] { "A", "B" }, Rows(Tags, "Name"));
            Select(Tags, Tags.Rows[0]);
            // Values of A over Tag's references only: x on r1 and r2; r3 belongs to Other and is
            // not counted.
            Assert.Equal(new[] { "A,x,2" }, Rows(Values, "Tag", "Text", "Count"));

            Assert.True(Edit(Values, Cell(Values, "x"), "new"));
            // Only Tag's references change; r3 on Other keeps x though it has the same tag and
            // text.
            Assert.Equal(new[] { "new", "y", "new", "x", "x" }, new[] { r1, r2, r3 }.SelectMany(Texts));
        }

        [Fact]
        public void BothTabsFollowAppendsErasesUnerasesAndChangesInTheDrawing()
        {
            Cad.Start();
            ObjectId door = Square("Door"), wall = Square("Wall");
            ObjectId r1 = Cad.Insert(door, 0, 0), r2 = Cad.Insert(wall, 5, 0);
            Assert.Equal(new[] { "Door", "Wall" }, Rows(Defs, "Name"));
            // A scale set in a transaction shows in the row.
            Change(r1, o => ((BlockReference)o).ScaleFactors = new Scale3d(3, 3, 3));
            Assert.Equal(new[] { "Door,3.00", "Wall,1.00" }, Rows(Refs, "Name", "ScaleX"));
            Change(r1, o => o.Erase());
            // An erased reference loses its row.
            Assert.Equal(new[] { "Wall" }, Rows(Refs, "Name"));
            Change(r1, o => o.Erase(false));
            // An un-erased reference comes back at the end of the list.
            Assert.Equal(new[] { "Wall", "Door" }, Rows(Refs, "Name"));
            Change(r2, o => o.Erase());
            // An erased definition leaves the Definitions tab; its only reference r2 is erased
            // first.
            Change(wall, o => o.Erase());
            Assert.Equal(new[] { "Door" }, Rows(Defs, "Name"));
        }

        [Fact]
        public void TheTabsAreRebuiltAtTheEndOfBeditAndBcloseAndOnASwitchOfDocument()
        {
            Document mine = Cad.Start();
            ObjectId wall = Square("Wall");
            Cad.Insert(wall, 0, 0);
            // BM_Reactors watch the document that was active at the start. The rebuilds leave out the
            // layouts and the excluded block, as the reactors do.
            Application.DocumentManager.MdiActiveDocument = Application.DocumentManager.First();
            // From here the drawing is built in the first document rather than in mine.
            ObjectId door = Square("Door");
            Cad.Insert(door, 0, 0);
            // The excluded block, which the rebuilds must leave out.
            Cad.Insert(Square("_ZCAD_DYNDIM_ARROWDOT_ZCAD"), 2, 2);
            foreach (string command in new[] { "BEDIT", "BCLOSE" })
            {
                // A new name, as the block editor gives it, reaches the tabs only through the rebuild.
                string name = command + "Door";
                // Renamed in the database only.
                Change(door, o => ((BlockTableRecord)o).Name = name);
                Cad.Run(command);
                // Only the active document is listed: Wall, drawn in mine, is absent.
                Assert.Equal(new[] { name }, Rows(Refs, "Name"));
                Assert.Equal(new[] { name }, Rows(Defs, "Name"));
            }
            // Switching back to mine rebuilds the tabs from it.
            Application.DocumentManager.MdiActiveDocument = mine;
            Assert.Equal(new[] { "Wall" }, Rows(Refs, "Name"));
        }
    }
}
