// Stand-in for the CAD host's .NET API: the host's own part (ZwSoft.ZwCAD.StandIn, not in the real API):
// command registry and dispatch, the typed input the prompts read, and the few host commands the plug-in uses.
// Not a CAD program: no display, no file formats, no undo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.StandIn
{
    /// <summary>
    /// Runs commands by name as the host's command line does. A command line is split at spaces and line
    /// breaks (each is Enter): the first word is the command, the next words answer its prompts, and words
    /// left over run as commands again. Once those are used up, prompts read lines from Console.In.
    /// </summary>
    public static class Host
    {
        private sealed class Command
        {
            public Command(string name, Action run)
            {
                Name = name;
                Run = run;
            }

            public string Name { get; }
            public Action Run { get; }
        }

        private static readonly Dictionary<string, Command> Commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();
        private static readonly Queue<string> Queued = new Queue<string>();
        private static readonly List<string> TypeAhead = new List<string>();
        private static readonly List<Entity> Clipboard = new List<Entity>();
        private static int _running;

        static Host()
        {
            Add("COPYCLIP", CopyClip);
            Add("PASTEBLOCK", PasteBlock);
            // The block editor is not here: opening and closing it only matter through CommandEnded.
            Add("BEDIT", () => { });
            Add("BCLOSE", () => { });
            Add("ERASE", Erase);
        }

        /// <summary>Registers every [CommandMethod] of the assembly by its global name (case-insensitive).
        /// A command on an instance method runs on one instance of its class, made on first use.</summary>
        public static void Load(Assembly plugin)
        {
            Type[] types;
            try
            {
                types = plugin.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (Type type in types)
                foreach (MethodInfo method in type.GetMethods(all))
                    foreach (CommandMethodAttribute attribute in method.GetCustomAttributes<CommandMethodAttribute>())
                        Add(attribute.GlobalName, () => method.Invoke(method.IsStatic ? null : InstanceOf(type), null));
        }

        /// <summary>Runs a command line (see the class notes), then the command lines queued by SendStringToExecute.</summary>
        public static void Run(string commandLine)
        {
            Execute(commandLine);
            while (Queued.Count > 0)
                Execute(Queued.Dequeue());
        }

        /// <summary>The F1 help a command was given with Internal.Utils.SetFunHelp.</summary>
        public static bool TryGetHelp(string command, out string helpFile, out string helpTopic)
        {
            string[] help = Internal.Utils.GetFunHelp(command);
            helpFile = help?[0];
            helpTopic = help?[1];
            return help != null;
        }

        /// <summary>SendStringToExecute: queued while a command runs, run at once when the host is idle.</summary>
        internal static void Queue(string text)
        {
            if (_running > 0)
                Queued.Enqueue(text);
            else
                Run(text);
        }

        /// <summary>The next typed answer: a word of the command line, else a line of Console.In (null at the end).</summary>
        internal static string ReadLine()
        {
            if (TypeAhead.Count > 0)
            {
                string word = TypeAhead[0];
                TypeAhead.RemoveAt(0);
                Console.Out.Write(word);
                return word;
            }
            string line = Console.In.ReadLine();
            if (line != null && Console.IsInputRedirected)
                Console.Out.Write(line);
            return line;
        }

        /// <summary>Editor.Command: runs a command now, its answers first in line.</summary>
        internal static void RunNow(string name, IEnumerable<string> answers)
        {
            TypeAhead.InsertRange(0, answers);
            RunCommand(name);
        }

        /// <summary>An argument of Editor.Command as it would be typed.</summary>
        internal static string AsTyped(object arg)
        {
            switch (arg)
            {
                case Point3d p:
                    return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.X, p.Y, p.Z);
                case Point2d p:
                    return string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y);
                case ObjectId id:
                    return id.Handle.ToString();
                default:
                    return Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
        }

        private static void Add(string name, Action run) => Commands[name] = new Command(name, run);

        private static object InstanceOf(Type type)
        {
            if (!Instances.TryGetValue(type, out object instance))
            {
                instance = Activator.CreateInstance(type, true);
                Instances.Add(type, instance);
            }
            return instance;
        }

        private static void Execute(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;
            string trimmed = text.Trim();
            if (trimmed.StartsWith("("))
            {
                // The stand-in has no LISP: every function is unknown, as in a host without it.
                string function = trimmed.Substring(1).Split(' ', ')')[0];
                Console.Out.Write("\n; error: no function definition: " + function.ToUpperInvariant());
                return;
            }
            List<string> words = text.Replace("\r", "").Split(' ', '\n').ToList();
            if (words[words.Count - 1].Length == 0)
                words.RemoveAt(words.Count - 1);
            string first = words.FirstOrDefault(w => w.Length > 0);
            if (first == null)
                return;
            TypeAhead.AddRange(words.Skip(words.IndexOf(first) + 1));
            RunCommand(first);
            while (TypeAhead.Count > 0)
            {
                string word = TypeAhead[0];
                TypeAhead.RemoveAt(0);
                if (word.Length > 0)
                    RunCommand(word);
            }
        }

        /// <summary>Runs one command; an exception it throws is reported and the host goes on. CommandEnded
        /// is raised on the active document when the command returns.</summary>
        private static void RunCommand(string word)
        {
            string name = word.TrimStart('.', '_');
            if (!Commands.TryGetValue(name, out Command command))
            {
                Console.Out.Write("\nUnknown command \"" + name.ToUpperInvariant() + "\".");
                return;
            }
            _running++;
            try
            {
                command.Run();
                Application.DocumentManager.MdiActiveDocument?.RaiseCommandEnded(command.Name.ToUpperInvariant());
            }
            catch (System.Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                Console.Out.Write("\nUnhandled exception: " + ex.GetType().FullName + ": " + ex.Message);
            }
            finally
            {
                _running--;
            }
        }

        /// <summary>The pick set, or else a typed selection.</summary>
        private static PromptSelectionResult PickSetOrSelection(Editor ed)
        {
            PromptSelectionResult selection = ed.SelectImplied();
            return selection.Value == null ? ed.GetSelection() : selection;
        }

        /// <summary>ERASE: the pick set (or a selection) is erased.</summary>
        private static void Erase()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult selection = PickSetOrSelection(ed);
            if (selection.Status != PromptStatus.OK)
                return;
            ed.SetImpliedSelection(null);
            foreach (ObjectId id in selection.Value.GetObjectIds())
                ((Entity)id.Target).Erase();
        }

        /// <summary>COPYCLIP: the pick set (or a selection) to the host clipboard, as detached copies.</summary>
        private static void CopyClip()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptSelectionResult selection = PickSetOrSelection(ed);
            if (selection.Status != PromptStatus.OK)
                return;
            Clipboard.Clear();
            foreach (ObjectId id in selection.Value.GetObjectIds())
                Clipboard.Add((Entity)((Entity)id.Target).Clone());
        }

        /// <summary>PASTEBLOCK: the clipboard as a new anonymous block (its base the lower-left corner of the
        /// copied objects), inserted in the current space at a typed point.</summary>
        private static void PasteBlock()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (Clipboard.Count == 0)
            {
                doc.Editor.WriteMessage("\nThe clipboard is empty.");
                return;
            }
            PromptPointResult point = doc.Editor.GetPoint("Specify insertion point: ");
            if (point.Status != PromptStatus.OK)
                return;
            Extents3d? extents = null;
            foreach (Entity e in Clipboard)
            {
                try
                {
                    Extents3d one = e.GeometricExtents;
                    if (extents.HasValue)
                        one.AddExtents(extents.Value);
                    extents = one;
                }
                catch (Runtime.Exception)
                {
                    // An object without extents does not move the base point.
                }
            }
            Database db = doc.Database;
            var block = new BlockTableRecord { Name = "*U", Origin = extents.HasValue ? extents.Value.MinPoint : Point3d.Origin };
            db.BlockTable.Add(block);
            foreach (Entity e in Clipboard)
                db.AppendClone(e, block, null);
            ((BlockTableRecord)db.CurrentSpaceId.Target).AppendEntity(new BlockReference(point.Value, block.ObjectId));
        }
    }
}
