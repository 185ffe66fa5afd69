/*
 * Runs toolbox commands end to end in the test host: the panel, the about box, viewport sync,
 * alignment, the AI module loader and reactor unloading. A command that opens a modal dialog
 * blocks until the dialog closes, so WithWindow reads and closes the dialog from a WinForms timer.
 * Most tests start a fresh drawing with Cad.Start and pass prompt answers to Cad.Run.
 * UnloadDetachesTheReactors reattaches the reactors in its finally block, because the tests after
 * it run in the same process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZWToolbox;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace ZWToolbox.Tests
{
    public class ToolboxTests
    {
        /// <summary>Runs the command; when a window it matches opens, <paramref name="read"/> reads it, then it is closed
        /// if still open. A fault while reading is thrown after the command, never inside the dialog's loop.</summary>
        static string WithWindow(Func<Form, bool> match, Func<Form, string> read, string command)
        {
            string seen = null;
            Exception fault = null;
            // A Forms timer ticks from the message loop, which keeps running inside the dialog's
            // modal loop, so the tick can find the dialog while Cad.Run is still blocked.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The timer polls every 100 ms until a visible matching form exists.
                Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null)
                    return;
                // The timer is stopped before reading, so read runs once and no later tick can
                // start a second read.
                timer.Stop();
                try { seen = read(form); }
                catch (Exception ex) { fault = ex; }
                // read may already have closed the form, for example by clicking its button.
                if (form.Visible)
                    form.Close();
            };
            timer.Start();
            try
            {
                Cad.Run(command);
            }
            finally
            {
                // Disposing in finally stops the timer even when the command throws, so it cannot
                // keep polling during later tests.
                timer.Dispose();
            }
            if (fault != null)
                throw fault;
            // Null when no matching window opened during the command.
            return seen;
        }

        static string WithWindow<T>(Func<T, string> read, string command) where T : Form =>
            WithWindow(f => f is T, f => read((T)f), command);

        /// <summary>
        /// Depth first: the control's own text, then each child's texts, all joined by newlines;
        /// callers search the result with Contains.
        /// </summary>
        static string Texts(Control c) =>
            c.Text + "\n" + string.Join("\n", c.Controls.Cast<Control>().Select(Texts));

        [Fact]
        public void PanelCommandShowsTheHiddenPaletteAndTurnsTheModulesOn()
        {
            Cad.Start();
            // Closing the palette hides it and disables the panel and both modules.
            Cad.Palette.Close();
            Assert.False(Cad.Palette.Visible);
            Assert.True(ZWToolbox_Panel_mem.IsDisabled && BM.BM_Module_mem.IsDisabled && GM.GM_Module_mem.IsDisabled);

            // A single panel command shows the palette and turns all three modules back on.
            Cad.Run("ZWToolbox:Panel");

            Assert.True(Cad.Palette.Visible);
            Assert.False(ZWToolbox_Panel_mem.IsDisabled || BM.BM_Module_mem.IsDisabled || GM.GM_Module_mem.IsDisabled);
        }

        [Fact]
        public void AboutBoxListsThePluginModulesAndTheHostVersion()
        {
            Cad.Start();
            string[] modules = null;
            bool closed = false;
            string text = WithWindow<Vernum_dlg>(dlg =>
            {
                // Each row is read as its name plus its first subitem, which the asserts below
                // treat as the version.
                modules = Cad.Find<ListView>(dlg).Items.Cast<ListViewItem>()
                    .Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
                string shown = Texts(dlg);
                // The dialog's single button should close it; closed records whether it did.
                Cad.Find<Button>(dlg).PerformClick();
                closed = !dlg.Visible;
                return shown;
            }, "ZWToolbox:Vernum");

            string dir = Path.GetDirectoryName(typeof(ZWToolbox_Module).Assembly.Location);
            Assert.Contains("All rights reserved.", text);
            Assert.Contains(dir, text);
            Assert.Contains("ZWCAD vernum: StandIn 1.0", text);
            // The first row is _ZWToolbox with the product version of its DLL.
            Assert.StartsWith("_ZWToolbox " + System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.Combine(dir, "_ZWToolbox.dll")).ProductVersion, modules[0]);
            Assert.Contains(modules, m => m.StartsWith("BMLP "));
            // Host ZwManaged assemblies are not listed.
            Assert.DoesNotContain(modules, m => m.StartsWith("ZwManaged"));
            Assert.True(closed);
        }

        /// <summary>
        /// A 50 by 40 paper-space viewport whose view centre is (1000, 2000); scale and twist
        /// default to 1 and 0.
        /// </summary>
        static ObjectId Viewport(double x, double y, double scale = 1, double twist = 0)
        {
            ObjectId paper = SymbolUtilityServices.GetBlockPaperSpaceId(Cad.Db);
            return Cad.Add(new Viewport { CenterPoint = new Point3d(x, y, 0), Width = 50, Height = 40, CustomScale = scale, TwistAngle = twist, ViewCenter = new Point2d(1000, 2000) }, paper);
        }

        [Fact]
        public void VpsyncGivesTheTargetsTheSourceScaleTwistAndALinedUpCentre()
        {
            Cad.Start();
            ObjectId source = Viewport(100, 100, 0.02, 0.3);
            ObjectId right = Viewport(200, 100);
            ObjectId below = Viewport(100, 50);
            ObjectId line = Cad.Line(0, 0, 5, 5);

            // Source viewport first, then the targets; the line in that selection is ignored.
            Cad.Run("vpsync", Cad.Handle(source), Cad.Handles(right, below, line));

            var r = Cad.Open<Viewport>(right);
            // The right viewport is 100 paper units to the right; at scale 0.02 that is 100 / 0.02
            // = 5000 model units, so its centre is 1000 + 5000 = 6000 with Y kept at 2000.
            Assert.Equal(new[] { 0.02, 0.3, 6000, 2000 }, new[] { r.CustomScale, r.TwistAngle, r.ViewCenter.X, r.ViewCenter.Y });
            // 50 paper units down at scale 0.02 is 2500 model units, so Y is 2000 - 2500 = -500.
            Assert.Equal(new Point2d(1000, -500), Cad.Open<Viewport>(below).ViewCenter);
        }

        [Fact]
        public void VpsyncCancelledAtEitherPromptChangesNothing()
        {
            Cad.Start();
            ObjectId source = Viewport(100, 100, 0.02, 0.3);
            ObjectId target = Viewport(200, 100);

            // Empty answer at the source prompt, then an empty answer at the target prompt, then
            // targets made of only a line.
            Cad.Run("vpsync", "");
            Cad.Run("vpsync", Cad.Handle(source), "");
            Cad.Run("vpsync", Cad.Handle(source), Cad.Handle(Cad.Line(0, 0, 1, 1)));

            var t = Cad.Open<Viewport>(target);
            // The target keeps its own scale of 1 and its original centre.
            Assert.Equal(1, t.CustomScale);
            Assert.Equal(new Point2d(1000, 2000), t.ViewCenter);
        }

        static Extents3d Extents(ObjectId id) => Cad.Open<Entity>(id).GeometricExtents;

        [Fact]
        public void AlignmentMovesEachObjectsEdgeToTheCommonEdge()
        {
            Cad.Start();
            ObjectId a = Cad.Line(0, 0, 10, 0);
            ObjectId b = Cad.Add(new Circle(new Point3d(30, 20, 0), Vector3d.ZAxis, 5));
            ObjectId c = Cad.Line(12, 40, 14, 44);

            // Vertical/Left moves every left edge to the leftmost one, x = 0 from line a.
            Cad.Run("T_Wyrownanie", "Vertical", "Left", Cad.Handles(a, b, c));
            Assert.All(new[] { a, b, c }, id => Assert.Equal(0, Extents(id).MinPoint.X, 9));

            Cad.Run("T_Wyrownanie", "Horizontal", "Top", Cad.Handles(a, b));
            // The circle's top is 20 + 5 = 25, the highest edge, so the flat line a moves up to y
            // = 25.
            Assert.Equal(25, Extents(a).MaxPoint.Y, 9);
            Assert.Equal(25, Extents(b).MaxPoint.Y, 9);
        }

        /// <summary>Answers one line at a time and notes OSMODE as each is read.</summary>
        class WatchingReader : StringReader
        {
            /// <summary>
            /// Entry i is the OSMODE value at the moment answer i is requested.
            /// </summary>
            public readonly List<object> Osmode = new List<object>();
            public WatchingReader(string s) : base(s) { }
            public override string ReadLine()
            {
                Osmode.Add(Application.GetSystemVariable("OSMODE"));
                return base.ReadLine();
            }
        }

        /// <summary>Also cancelled at the base point: nothing moves and the frame goes.</summary>
        [Fact]
        public void AlignmentGroupMovesThePickedCornerOfAGreyFrameToTheTarget()
        {
            Cad.Start();
            ObjectId a = Cad.Line(0, 0, 10, 5);
            ObjectId b = Cad.Add(new Circle(new Point3d(20, 10, 0), Vector3d.ZAxis, 2));
            Polyline frame = null;
            // a and b exist already, so the last polyline appended during the command is the
            // frame.
            Cad.Db.ObjectAppended += (s, e) => frame = e.DBObject as Polyline ?? frame;
            object osmode = Application.GetSystemVariable("OSMODE");

            // Answers: Group mode, the objects, the base point 22,12 (the circle's top-right
            // corner), then the target 100,100.
            var reader = new WatchingReader("Group\n" + Cad.Handles(a, b) + "\n22,12\n100,100\n");
            TextWriter output = Console.Out;
            // Host.Run takes its answers from Console, and its output is discarded.
            Console.SetIn(reader);
            Console.SetOut(new StringWriter());
            try
            {
                ZwSoft.ZwCAD.StandIn.Host.Run("T_Wyrownanie");
            }
            finally
            {
                Console.SetOut(output);
            }

            // The frame is drawn in colour 252 and erased once the move is done.
            Assert.Equal(252, frame.ColorIndex);
            Assert.True(frame.IsErased);
            // The mode answer is skipped; OSMODE is unchanged at the selection, 519 at the base
            // point, and restored at the target.
            Assert.Equal(new[] { osmode, (short)519, osmode }, reader.Osmode.Skip(1).Take(3).ToArray());
            Assert.Equal(new Point3d(100, 100, 0), Extents(b).MaxPoint);
            // The move is (100,100) - (22,12) = (78,88), so line a, which started at the origin,
            // now starts there.
            Assert.Equal(new Point3d(78, 88, 0), Cad.Open<Line>(a).StartPoint);

            // An empty base point cancels the command.
            Cad.Run("T_Wyrownanie", "Group", Cad.Handles(a, b), "");
            Assert.Equal(new Point3d(78, 88, 0), Cad.Open<Line>(a).StartPoint);
            // Only the two objects remain in model space, so the cancelled frame is gone too.
            Assert.Equal(2, Cad.ModelSpace().Count);
        }

        /// <summary>
        /// The folder the AI command looks in, beside the plug-in assembly.
        /// </summary>
        static string AiFolder => Path.Combine(Path.GetDirectoryName(typeof(ZWToolbox_Module).Assembly.Location), "ZWExtenderAI");

        [Fact]
        public void AiCommandWithoutTheModuleShowsTheNotInstalledDialog()
        {
            Cad.Start();
            // With no AI folder present, the command shows the not-installed dialog.
            string text = WithWindow<AI.ZWExtenderAI_NotInstalled_dlg>(dlg =>
            {
                string shown = Texts(dlg);
                Cad.Find<Button>(dlg).PerformClick();
                return shown;
            }, "ZWExtenderAI");

            Assert.Contains("ZWExtender AI is not installed.", text);
            // The folder path follows its prompt on a new line, and the next check looks for the
            // download address.
            Assert.Contains("Install it into this folder:" + Environment.NewLine + AiFolder, text);
            Assert.Contains("https://example.com/zwextender-ai", text);
        }

        class Url : Library.ITextProvider
        {
            /// <summary>
            /// Returns an http address for the download-url id and echoes every other id unchanged.
            /// </summary>
            public string get(string id) => id == "IDS_ZWExtenderAI_DownloadUrl" ? "http://example.com/ai" : id;
        }

        [Fact]
        public void TheDownloadLinkIsShownOnlyForAnHttpsAddress()
        {
            // With a non-https address, no link label is created.
            using (var dlg = new AI.ZWExtenderAI_NotInstalled_dlg(new Url(), "folder"))
                Assert.Null(Cad.Find<LinkLabel>(dlg));
        }

        /// <summary>Puts the file into the ZWExtenderAI folder beside the plug-in for the action, then removes it.</summary>
        static void WithAiFile(Action<string> put, Action act)
        {
            // The folder is deleted recursively in finally, so no later test finds a module there.
            Directory.CreateDirectory(AiFolder);
            try
            {
                put(Path.Combine(AiFolder, "ZWExtenderAI.dll"));
                act();
            }
            finally
            {
                Directory.Delete(AiFolder, true);
            }
        }

        /// <summary>The broken file first: once the module has loaded, the process keeps it.</summary>
        [Fact]
        public void AiCommandReportsABrokenModuleAndRunsTheInstalledOnesEntry()
        {
            Cad.Start();
            string message = null;
            // A text file stands in the module's place, so loading it fails.
            WithAiFile(dll => File.WriteAllText(dll, "not a module"), () =>
                message = WithWindow(box => box.Text == "ZWExtender AI" && box.GetType().Name == "MessageBoxForm",
                    // Mono's message box draws its text itself, kept in this field.
                    box => (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box),
                    "ZWExtenderAI"));
            // The message starts with the fixed text and carries more detail after the blank line.
            Assert.StartsWith("Could not load ZWExtender AI.\n\n", message);
            Assert.NotEqual("Could not load ZWExtender AI.\n\n", message);

            // The built module is copied from the ai output folder beside the tests.
            string built = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "ai", "ZWExtenderAI.dll");
            WithAiFile(dll => File.Copy(built, dll), () => Cad.Run("ZWExtenderAI"));
            // The real module's entry leaves exactly one window of that title open after the
            // command, and the test closes it.
            Form shown = System.Windows.Forms.Application.OpenForms.Cast<Form>()
                .SingleOrDefault(f => f.Visible && f.Text == "ZWExtender AI");
            Assert.NotNull(shown);
            shown.Close();
        }

        static string Number(ObjectId legend) =>
            Cad.Open<AttributeReference>(Cad.Open<BlockReference>(legend).AttributeCollection.Cast<ObjectId>().First()).TextString;

        static void Erase(ObjectId id)
        {
            TextWriter output = Console.Out;
            Console.SetOut(new StringWriter()); // the queued (AutoNrDecrese) is reported as unknown
            using (Transaction tr = Cad.Db.TransactionManager.StartTransaction())
            {
                // Erasing inside a transaction triggers the erase reactor just as the ERASE
                // command does.
                tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
            Console.SetOut(output);
        }

        static bool Listed(string name) => Cad.Find<BM.References_Grid>().Rows.Cast<DataGridViewRow>()
            .Any(r => (string)r.Cells[BM.References_Grid.NAME].Value == name);

        /// <summary>Three legends numbered 1 to 3 in the active drawing.</summary>
        static ObjectId[] Numbered()
        {
            // All three legend blocks are defined, but only LEGEND_AREAL is inserted, at x 1 to 3
            // with numbers "1" to "3".
            ObjectId legend = Cad.Block("LEGEND_AREAL", null, "NR");
            Cad.Block("LEGEND_LINEAR", null, "NR");
            Cad.Block("LEGEND_COUNT", null, "NR");
            return Enumerable.Range(1, 3).Select(n => Cad.Insert(legend, n, 0, 1, 0, n.ToString())).ToArray();
        }

        /// <summary>Unload, then the plug-in's own start code attaches the reactors again as at the start,
        /// so the tests after this one find the plug-in as it was.</summary>
        [Fact]
        public void UnloadDetachesTheReactors()
        {
            Cad.Start();
            ObjectId[] numbered = Numbered();
            ObjectId door = Cad.Block("Door", id => new[] { Cad.Line(0, 0, 1, 0, id) });
            ObjectId[] lines = { Cad.Line(0, 9, 1, 9), Cad.Line(0, 8, 1, 8) };
            Cad.Run("ZWNesting:SelectionChanged_Start");
            Cad.Select(lines[0]);
            // The label is kept here so it can still be read after Terminate.
            Label count = Cad.Find<ZWNesting.ZWNesting_Paleta>().Controls.OfType<Label>().First();
            Assert.Equal("Selected: (1) object", count.Text);

            // Terminate detaches the reactors. After it, the selection count, the References grid
            // and the legend numbers must all stay as they were.
            new ZWToolbox_Module().Terminate();
            try
            {
                Cad.Insert(door, 5, 5);
                Erase(numbered[0]);
                Cad.Select(lines);
                Assert.Equal("Selected: (1) object", count.Text);
                Assert.False(Listed("Door"));
                Assert.Equal(new[] { "2", "3" }, new[] { Number(numbered[1]), Number(numbered[2]) });
            }
            finally
            {
                // The first document is made active again before the start-up calls reattach the
                // reactors.
                Application.DocumentManager.MdiActiveDocument = Application.DocumentManager.First();
                ZWToolbox_Reactors.ApplicationLoaded();
                ZWMetric.OnEraseReactor.InitThisDrawing();
                ZWMetric.OnEraseReactor.InitDrawingNewOrOpen();
            }
            // In a fresh drawing the reactors work again: Door is listed, and erasing legend 1
            // renumbers 2 to 1.
            Cad.Start();
            numbered = Numbered();
            Cad.Insert(Cad.Block("Door", id => new[] { Cad.Line(0, 0, 1, 0, id) }), 6, 6);
            Erase(numbered[0]);
            Assert.True(Listed("Door"));
            Assert.Equal("1", Number(numbered[1]));
        }
    }
}
