using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.StandIn;
using ZwSoft.ZwCAD.Windows;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace ZWToolbox.Tests
{
    /// <summary>
    /// The plug-in on the host stand-in, started once behind the licence check (an ActiveState of
    /// the tests' own, handed to the same code Initialize() runs after its licence lines), and a
    /// new drawing for each test.
    /// </summary>
    static class Cad
    {
        static bool _started;

        public static Document Start()
        {
            if (!_started)
            {
                _started = true;
                Host.Load(typeof(ZWToolbox_Module).Assembly);
                new ZWToolbox_Module().Initialize(new License.ActiveState());
            }
            Console.SetIn(new StringReader(""));
            return Application.DocumentManager.Add("");
        }

        public static Database Db => Application.DocumentManager.MdiActiveDocument.Database;

        /// <summary>Types a command and its answers (one line each); returns what the command line showed.</summary>
        public static string Run(string command, params string[] answers) => Typing(() => Host.Run(command), answers);

        /// <summary>Clicks the control as the mouse does (its Click is raised), with the typed answers; returns
        /// what the command line showed.</summary>
        public static string Click(Control control, params string[] answers) => Typing(() =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty }), answers);

        static string Typing(Action action, string[] answers)
        {
            Console.SetIn(new StringReader(string.Join("\n", answers) + "\n"));
            var output = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(old);
            }
            return output.ToString();
        }

        /// <summary>Selects the objects in the drawing as a user does (the pickfirst set).</summary>
        public static void Select(params ObjectId[] ids) =>
            Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection(ids);

        /// <summary>The drawing's pickfirst set; empty when there is none.</summary>
        public static ObjectId[] Selected()
        {
            var result = Application.DocumentManager.MdiActiveDocument.Editor.SelectImplied();
            return result.Value == null ? new ObjectId[0] : result.Value.GetObjectIds();
        }

        /// <summary>Appends an entity to model space, or to the given block definition.</summary>
        public static ObjectId Add(Entity entity, ObjectId owner = default(ObjectId))
        {
            using (Transaction tr = Db.TransactionManager.StartTransaction())
            {
                if (owner.IsNull)
                    owner = SymbolUtilityServices.GetBlockModelSpaceId(Db);
                var space = (BlockTableRecord)tr.GetObject(owner, OpenMode.ForWrite);
                ObjectId id = space.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
                tr.Commit();
                return id;
            }
        }

        public static ObjectId Line(double x1, double y1, double x2, double y2, ObjectId owner = default(ObjectId)) =>
            Add(new Line(new Point3d(x1, y1, 0), new Point3d(x2, y2, 0)), owner);

        /// <summary>A block definition holding the given entities; attribute tags get definitions at the base point.</summary>
        public static ObjectId Block(string name, Func<ObjectId, ObjectId[]> fill, params string[] tags)
        {
            ObjectId id;
            using (Transaction tr = Db.TransactionManager.StartTransaction())
            {
                var table = (BlockTable)tr.GetObject(Db.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = name };
                id = table.Add(def);
                tr.AddNewlyCreatedDBObject(def, true);
                tr.Commit();
            }
            fill?.Invoke(id);
            foreach (string tag in tags)
                Add(new AttributeDefinition(Point3d.Origin, "", tag, tag, ObjectId.Null), id);
            return id;
        }

        /// <summary>A reference of the definition in model space, with its attributes filled from the values given.</summary>
        public static ObjectId Insert(ObjectId def, double x, double y, double scale = 1, double rotation = 0, params string[] values)
        {
            using (Transaction tr = Db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForWrite);
                var br = new BlockReference(new Point3d(x, y, 0), def) { ScaleFactors = new Scale3d(scale, scale, scale), Rotation = rotation };
                ObjectId id = space.AppendEntity(br);
                tr.AddNewlyCreatedDBObject(br, true);
                int i = 0;
                foreach (ObjectId entId in (BlockTableRecord)tr.GetObject(def, OpenMode.ForRead))
                {
                    if (tr.GetObject(entId, OpenMode.ForRead) is AttributeDefinition ad)
                    {
                        var ar = new AttributeReference();
                        ar.SetAttributeFromBlock(ad, br.BlockTransform);
                        ar.TextString = i < values.Length ? values[i] : "";
                        i++;
                        br.AttributeCollection.AppendAttribute(ar);
                        tr.AddNewlyCreatedDBObject(ar, true);
                    }
                }
                tr.Commit();
                return id;
            }
        }

        public static T Open<T>(ObjectId id) where T : DBObject
        {
            using (Transaction tr = Db.TransactionManager.StartTransaction())
                return (T)tr.GetObject(id, OpenMode.ForRead, true);
        }

        public static string Handle(ObjectId id) => id.Handle.ToString();

        public static string Handles(params ObjectId[] ids) => string.Join(" ", ids.Select(Handle));

        /// <summary>The non-erased entities of model space.</summary>
        public static List<Entity> ModelSpace()
        {
            using (Transaction tr = Db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(Db), OpenMode.ForRead);
                return space.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        public static PaletteSet Palette =>
            System.Windows.Forms.Application.OpenForms.OfType<PaletteSet>().LastOrDefault();

        /// <summary>The first control of type T in the palette.</summary>
        public static T Find<T>(Control parent = null) where T : Control
        {
            foreach (Control c in (parent ?? Palette).Controls)
            {
                if (c is T t)
                    return t;
                T inner = Find<T>(c);
                if (inner != null)
                    return inner;
            }
            return null;
        }
    }
}
