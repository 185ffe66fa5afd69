/*
 * Drives the block manager commands and Zoom:Selected the way a user types them: each test builds
 * a drawing, runs a command through Cad.Run with the answers for its prompts, then checks the
 * database and the printed output. Geometry is compared as the lines a reference shows once
 * exploded, so a command may rearrange a definition freely as long as nothing moves on screen.
 * TwoReferences gives a plain and a turned, scaled reference of one definition, which shows
 * whether a command converts world points into block coordinates. The licence is a static field,
 * so the test that swaps it puts it back in a finally block.
 */
using System;
using System.Linq;
using BM;
using Xunit;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace ZWToolbox.Tests
{
    /// <summary>The BM commands typed at the host, behind the licence.</summary>
    public class BlockManagerCommandTests
    {
        /// <summary>The lines a reference shows on screen, as "x1,y1-x2,y2" rounded, sorted.</summary>
        static string[] Shown(ObjectId reference)
        {
            // Explode only fills the collection with new, transformed objects and leaves the
            // reference in the drawing, so Shown can be read both before and after a command runs.
            var pieces = new DBObjectCollection();
            Cad.Open<BlockReference>(reference).Explode(pieces);
            // Only lines count; rounding to six places and sorting make the result independent of
            // floating error and of entity order, so a turned reference still compares equal to an
            // exact expectation.
            return pieces.OfType<Line>().Select(Text).OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// Invariant formatting keeps the dot as decimal mark whatever the machine culture, which
        /// the commas between coordinates depend on.
        /// </summary>
        static string Text(Line l) =>
            FormattableString.Invariant($"{Math.Round(l.StartPoint.X, 6)},{Math.Round(l.StartPoint.Y, 6)}-{Math.Round(l.EndPoint.X, 6)},{Math.Round(l.EndPoint.Y, 6)}");

        /// <summary>
        /// Expected messages come from the command's own text table, so the assertions do not
        /// depend on the wording.
        /// </summary>
        static string Message(string id) => BM_cmd.Texts.get(id);

        /// <summary>
        /// Position of the first attribute reference; TwoReferences must be given a tag for this
        /// index to exist.
        /// </summary>
        static Point3d Attribute(ObjectId reference) =>
            Cad.Open<AttributeReference>(Cad.Open<BlockReference>(reference).AttributeCollection[0]).Position;

        /// <summary>A block "Part" of two lines and two references: at (10,0), and at (30,10) turned 90° and scaled 2.</summary>
        static (ObjectId def, ObjectId plain, ObjectId turned) TwoReferences(params string[] tags)
        {
            Cad.Start();
            ObjectId def = Cad.Block("Part", id => new[] { Cad.Line(0, 0, 4, 0, id), Cad.Line(0, 0, 0, 2, id) }, tags);
            // The turned copy maps a block point p to (30,10) plus p scaled by 2 and turned 90°:
            // the line to (4,0) shows as 30,10-30,18 and the one to (0,2) as 30,10-26,10, while
            // the plain copy shows 10,0-14,0 and 10,0-10,2.
            return (def, Cad.Insert(def, 10, 0), Cad.Insert(def, 30, 10, 2, Math.PI / 2));
        }

        [Fact]
        public void CreateBlockMakesNumberedBlocksAtTheLowerLeftAndKeepsTheDrawingInPlace()
        {
            Cad.Start();
            ObjectId a = Cad.Line(2, 5, 6, 9), b = Cad.Add(new Circle(new Point3d(3, 4, 0), Vector3d.ZAxis, 1));
            // Both objects are picked by handle at the selection prompt; no block exists yet, so
            // the name ends in 1.
            Cad.Run("BlockManager:CreateBlock", Cad.Handles(a, b));
            var first = Cad.ModelSpace().OfType<BlockReference>().Single();
            Assert.Equal("Block1", first.Name);
            // The insertion point is the lower left of the picked extents: x is 2 from the line's
            // start (the circle also reaches 2), y is 3 from the circle's bottom at 4 - 1.
            Assert.Equal(new Point3d(2, 3, 0), first.Position);
            Assert.True(Cad.Open<Entity>(a).IsErased && Cad.Open<Entity>(b).IsErased);
            // The line still shows where it was drawn, so the definition holds it shifted by
            // -(2,3) to make up for the insertion point.
            Assert.Equal(new[] { "2,5-6,9" }, Shown(first.ObjectId));

            ObjectId c = Cad.Line(-1, 1, 1, 1);
            Cad.Select(c);
            // With an object already selected the command asks nothing and takes that selection.
            Cad.Run("BlockManager:CreateBlock");
            // Last, because the reference from the first run is still in model space.
            var second = Cad.ModelSpace().OfType<BlockReference>().Last();
            Assert.Equal("Block2", second.Name);
            Assert.Equal(new[] { "-1,1-1,1" }, Shown(second.ObjectId));
        }

        [Fact]
        public void CreateBlockWithAnEmptySelectionEndsQuietly()
        {
            Cad.Start();
            Cad.Line(0, 0, 1, 1);
            // An empty answer gives an empty selection.
            string output = Cad.Run("BlockManager:CreateBlock", "");
            // "xception" matches both "Exception" and "exception", so no exception text of either
            // kind may reach the output.
            Assert.DoesNotContain("xception", output);
            // The line is neither erased nor turned into a block.
            Assert.IsType<Line>(Cad.ModelSpace().Single());
        }

        [Fact]
        public void ExplodeBlockExplodesTheReferencesInPlaceAndLeavesOtherObjects()
        {
            var (_, plain, turned) = TwoReferences();
            ObjectId line = Cad.Line(50, 50, 60, 60);
            // Read before the run, since the run erases the reference.
            string[] shown = Shown(turned);
            Cad.Run("BlockManager:ExplodeBlock", Cad.Handles(turned, line));
            Assert.True(Cad.Open<Entity>(turned).IsErased);
            Assert.False(Cad.Open<Entity>(line).IsErased);
            Assert.False(Cad.Open<Entity>(plain).IsErased);
            // Every line in model space apart from the untouched one comes from the explode and
            // must match what the reference showed.
            Assert.Equal(shown, Cad.ModelSpace().OfType<Line>().Where(l => l.ObjectId != line).Select(Text).OrderBy(s => s));
        }

        [Fact]
        public void AddToBlockMovesTheObjectsIntoTheDefinitionWhereTheyWereDrawn()
        {
            var (def, plain, turned) = TwoReferences();
            ObjectId line = Cad.Line(30, 10, 30, 20);
            // The first answer picks the target reference; the second picks the objects to add,
            // including that reference itself, which is refused with a message while the line
            // still goes in.
            string output = Cad.Run("BlockManager:AddToBlock", Cad.Handle(turned), Cad.Handles(line, turned));
            Assert.Contains(Message("IDS_AddToblock_CantAddMyself"), output);
            Assert.True(Cad.Open<Entity>(line).IsErased);
            Assert.Contains("30,10-30,20", Shown(turned));
            // in block coordinates: 10 up, turned back and halved, is 5 along X; the other reference shows it so
            Assert.Contains("10,0-15,0", Shown(plain));
            // The two original lines plus the added one.
            Assert.Equal(3, Cad.Open<BlockTableRecord>(def).Cast<ObjectId>().Count());
        }

        [Fact]
        public void AddToBlockRefusesAnUnevenlyScaledReference()
        {
            var (def, plain, _) = TwoReferences();
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                ((BlockReference)tr.GetObject(plain, OpenMode.ForWrite)).ScaleFactors = new Scale3d(1, 3, 1);
                tr.Commit();
            }
            ObjectId line = Cad.Line(0, 0, 5, 5);
            string output = Cad.Run("BlockManager:AddToBlock", Cad.Handle(plain), Cad.Handle(line));
            Assert.Contains(Message("IDS_Failed_On_NotUniformScaledBlock"), output);
            Assert.False(Cad.Open<Entity>(line).IsErased);
            // The refusal leaves both the line and the definition as they were.
            Assert.Equal(2, Cad.Open<BlockTableRecord>(def).Cast<ObjectId>().Count());
        }

        [Fact]
        public void AddToBlockThatFailsOnAPreSelectedLineErasesNothing()
        {
            var (def, _, _) = TwoReferences();
            ObjectId w1 = Cad.Line(0, 0, 5, 5), w2 = Cad.Line(1, 1, 6, 6);
            Cad.Select(w1);
            // The preselection is a line, not a reference; the test pins that the command then
            // stops with an InvalidCastException in its output and neither erases w2 nor changes
            // the definition.
            string output = Cad.Run("BlockManager:AddToBlock", Cad.Handle(w2));
            Assert.Contains("InvalidCastException", output);
            Assert.False(Cad.Open<Entity>(w2).IsErased);
            Assert.Equal(2, Cad.Open<BlockTableRecord>(def).Cast<ObjectId>().Count());
        }

        [Fact]
        public void AddToBlockWithSeveralObjectsPreSelectedSaysSoAndPrompts()
        {
            var (_, plain, turned) = TwoReferences();
            ObjectId line = Cad.Line(10, 0, 10, 5);
            Cad.Select(plain, turned);
            // Two preselected objects are not taken as the target: the command says only a block
            // will do, prompts for one, and then takes plain and the line as typed.
            string output = Cad.Run("BlockManager:AddToBlock", Cad.Handle(plain), Cad.Handle(line));
            Assert.Contains(Message("IDS_AddToBlock_OnlyBlockIsValidForThisOperation"), output);
            Assert.Contains(Message("IDS_AddToBlock_PromptForBlock"), output);
            // plain sits at (10,0) unturned and unscaled, so the added line shows exactly where it
            // was drawn.
            Assert.Contains("10,0-10,5", Shown(plain));
        }

        [Fact]
        public void ReBaseMakesThePickedPointTheInsertionPointAndNothingMoves()
        {
            // The tag "N" gives each reference one attribute, whose position must not move either.
            var (_, plain, turned) = TwoReferences("N");
            string[] plainShown = Shown(plain), turnedShown = Shown(turned);
            Point3d plainTag = Attribute(plain), turnedTag = Attribute(turned);
            // (28,12) lies at (-2,2) from the turned reference's position; turned back by 90° that
            // is (2,2), and halved it is (1,1) in block coordinates, so the unturned, unscaled
            // plain reference has to end at (11,1) for its lines to stay put.
            Cad.Run("BlockManager:ReBase", Cad.Handle(turned), "28,12");
            Assert.Equal(new Point3d(28, 12, 0), Cad.Open<BlockReference>(turned).Position);
            Assert.Equal(turnedShown, Shown(turned));
            Assert.Equal(plainShown, Shown(plain));
            // Compared within 1e-9, as the positions pass through turned and scaled transforms.
            Assert.True(Attribute(turned).DistanceTo(turnedTag) < 1e-9 && Attribute(plain).DistanceTo(plainTag) < 1e-9);
        }

        [Fact]
        public void ForceColorColoursPickedBlocksTheirAttributesAndNestedBlocks()
        {
            Cad.Start();
            ObjectId inner = Cad.Block("Inner", id => new[] { Cad.Line(0, 0, 1, 0, id) });
            ObjectId nested = ObjectId.Null;
            // nested is assigned inside the lambda so the test can reach the reference that lives
            // in Outer's definition rather than in model space.
            ObjectId outer = Cad.Block("Outer", id => new[] { Cad.Line(0, 0, 0, 1, id), nested = Cad.Add(new BlockReference(Point3d.Origin, inner), id) }, "TAG");
            ObjectId a = Cad.Insert(outer, 0, 0, 1, 0, "x"), b = Cad.Insert(outer, 5, 0, 1, 0, "y");
            // Colour index 3, then the two references picked one by one, then an empty answer to
            // end picking.
            Cad.Run("BlockManager:ForceColor", "3", Cad.Handle(a), Cad.Handle(b), "");
            foreach (ObjectId id in new[] { a, b, nested })
                Assert.Equal(3, Cad.Open<Entity>(id).ColorIndex);
            // Every entity in both definitions except attribute definitions must carry colour 3,
            // so the colour reaches Inner through Outer's nested reference.
            foreach (ObjectId def in new[] { outer, inner })
                foreach (ObjectId id in Cad.Open<BlockTableRecord>(def))
                    if (!(Cad.Open<Entity>(id) is AttributeDefinition))
                        Assert.Equal(3, Cad.Open<Entity>(id).ColorIndex);
            // The attribute references on a are coloured as well.
            foreach (ObjectId id in Cad.Open<BlockReference>(a).AttributeCollection)
                Assert.Equal(3, Cad.Open<Entity>(id).ColorIndex);
        }

        [Fact]
        public void ForceColorCancelledAtTheColourAsksForNoBlock()
        {
            var (_, plain, _) = TwoReferences();
            // Cancelling at the colour prompt ends the command, so the handle meant for the block
            // prompt is never read.
            string output = Cad.Run("BlockManager:ForceColor", "", Cad.Handle(plain));
            // Trimmed so that white space around the message text does not decide the match.
            Assert.DoesNotContain(Message("IDS_ForceColor_PromptForBlock").Trim(), output);
            Assert.NotEqual(3, Cad.Open<Entity>(plain).ColorIndex);
        }

        [Fact]
        public void ZoomSelectedFitsTheViewToThePreSelectionOrThePick()
        {
            Cad.Start();
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            // Together the lines span x 100 to 120 and y 90 to 110, so the fitted view is centred
            // at (110,100) and is at least 20 wide and high.
            ObjectId a = Cad.Line(100, 100, 120, 100), b = Cad.Line(100, 90, 100, 110);
            Cad.Select(a, b);
            Cad.Run("Zoom:Selected");
            ViewTableRecord view = editor.GetCurrentView();
            Assert.Equal(new Point2d(110, 100), view.CenterPoint);
            // At least, since the view may leave a margin around the objects.
            Assert.True(view.Width >= 20 && view.Height >= 20);

            // Clears the selection so the next run prompts for a pick.
            Cad.Select();
            Cad.Run("Zoom:Selected", Cad.Handle(b));
            // b alone spans (100,90)-(100,110), centre (100,100).
            Assert.Equal(new Point2d(100, 100), editor.GetCurrentView().CenterPoint);
            // An empty answer leaves the view where it was.
            Cad.Run("Zoom:Selected", "");
            Assert.Equal(new Point2d(100, 100), editor.GetCurrentView().CenterPoint);
        }

        [Fact]
        public void WithoutALicenceTheBlockCommandsTouchNothing()
        {
            var (def, plain, _) = TwoReferences();
            ObjectId line = Cad.Line(0, 0, 9, 9);
            // Static and shared by every test, so it is put back in the finally block.
            License.LicenseStateComponent licence = BM_cmd.License;
            BM_cmd.License = new License.InactiveState();
            try
            {
                foreach (string command in new[] { "CreateBlock", "ExplodeBlock", "AddToBlock", "ReBase", "ForceColor" })
                {
                    // Selected again for each command, in case a run clears it.
                    Cad.Select(line, plain);
                    // One list of answers that would suit any of the commands: a colour, the
                    // reference, the line, a base point and an end.
                    string output = Cad.Run("BlockManager:" + command, "1", Cad.Handle(plain), Cad.Handle(line), "5,5", "");
                    // A colon would mean a prompt was printed, so the output must hold none.
                    Assert.DoesNotContain(":", output);
                }
            }
            finally
            {
                BM_cmd.License = licence;
            }
            // plain, turned and the line: nothing was created, erased or exploded.
            Assert.Equal(3, Cad.ModelSpace().Count);
            Assert.Equal(new Point3d(10, 0, 0), Cad.Open<BlockReference>(plain).Position);
            Assert.Equal(2, Cad.Open<BlockTableRecord>(def).Cast<ObjectId>().Count());
            // The "1" offered as a colour was not applied.
            Assert.NotEqual(1, Cad.Open<Entity>(plain).ColorIndex);
        }
    }
}
