// Stand-in for the CAD host's .NET API: the editor, its prompts and selection (ZwSoft.ZwCAD.EditorInput).
// Not a CAD program: no display, no file formats, no undo. Each prompt writes its message and reads one typed
// line (see ZwSoft.ZwCAD.StandIn.Host): handles in hex for objects, "x,y[,z]" for points, names for keywords.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Regex = System.Text.RegularExpressions.Regex;
using RegexOptions = System.Text.RegularExpressions.RegexOptions;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.StandIn;

namespace ZwSoft.ZwCAD.EditorInput
{
    public enum PromptStatus
    {
        None = 5000,
        OK = 5100,
        Keyword = -5005,
        Cancel = -5002,
        Error = -5001,
    }

    public class SelectionSet
    {
        private readonly ObjectId[] _ids;

        internal SelectionSet(IEnumerable<ObjectId> ids)
        {
            _ids = ids.ToArray();
        }

        public int Count => _ids.Length;
        public ObjectId[] GetObjectIds() => (ObjectId[])_ids.Clone();
    }

    public class SelectionSetResult
    {
        internal SelectionSetResult(SelectionSet value)
        {
            Value = value;
        }

        /// <summary>The selection, or null when nothing was selected.</summary>
        public SelectionSet Value { get; }
    }

    public sealed class PromptSelectionResult : SelectionSetResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(value)
        {
            Status = status;
        }

        public PromptStatus Status { get; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status, null)
        {
            Value = value;
        }

        public Point3d Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id) : base(status, null)
        {
            ObjectId = id;
        }

        public ObjectId ObjectId { get; }
    }

    public class PromptNestedEntityResult : PromptEntityResult
    {
        internal PromptNestedEntityResult(PromptStatus status, ObjectId id) : base(status, id)
        {
        }
    }

    /// <summary>Filters a selection by entity type: DxfCode.Start with comma-separated DXF names ('*' and '?' wildcards).</summary>
    public class SelectionFilter
    {
        private readonly TypedValue[] _values;

        public SelectionFilter(TypedValue[] values)
        {
            foreach (TypedValue v in values)
                if (v.TypeCode != (short)DxfCode.Start)
                    throw new Runtime.Exception(ErrorStatus.NotImplementedYet, "The stand-in filters on DxfCode.Start only.");
            _values = values;
        }

        internal bool Accepts(DBObject obj) => _values.All(v => Matches(obj.DxfName, Convert.ToString(v.Value)));

        private static bool Matches(string name, string patterns) =>
            patterns.Split(',').Any(p => Regex.IsMatch(name,
                "^" + Regex.Escape(p.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase));
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public string MessageForRemoval { get; set; }
    }

    public class PromptEntityOptions
    {
        private readonly List<KeyValuePair<Type, bool>> _allowed = new List<KeyValuePair<Type, bool>>();

        public PromptEntityOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        internal string RejectMessage { get; private set; } = "";

        public void SetRejectMessage(string message) => RejectMessage = message;

        public void AddAllowedClass(Type type, bool exactMatch) => _allowed.Add(new KeyValuePair<Type, bool>(type, exactMatch));

        internal bool Allows(DBObject obj) =>
            _allowed.Count == 0 || _allowed.Any(a => a.Value ? obj.GetType() == a.Key : a.Key.IsInstanceOfType(obj));
    }

    public class PromptPointOptions
    {
        public PromptPointOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
    }

    public class KeywordCollection
    {
        private readonly List<KeyValuePair<string, string>> _keywords = new List<KeyValuePair<string, string>>();

        /// <summary>The global name returned for an empty answer.</summary>
        public string Default { get; set; }
        internal int Count => _keywords.Count;
        internal IEnumerable<string> LocalNames => _keywords.Select(k => k.Value);

        public void Add(string globalName, string localName) => _keywords.Add(new KeyValuePair<string, string>(globalName, localName));
        public void Add(string globalName) => Add(globalName, globalName);

        /// <summary>The global name of a typed local or global name (ignoring case), else of the one local name
        /// it abbreviates; null when there is none.</summary>
        internal string Find(string typed)
        {
            string exact = _keywords
                .Where(k => string.Equals(k.Value, typed, StringComparison.OrdinalIgnoreCase)
                         || string.Equals(k.Key, typed, StringComparison.OrdinalIgnoreCase))
                .Select(k => k.Key).FirstOrDefault();
            if (exact != null)
                return exact;
            var prefixed = _keywords.Where(k => k.Value.StartsWith(typed, StringComparison.OrdinalIgnoreCase)).ToList();
            return prefixed.Count == 1 ? prefixed[0].Key : null;
        }

        internal string LocalOf(string globalName) =>
            _keywords.Where(k => k.Key == globalName).Select(k => k.Value).FirstOrDefault() ?? globalName;
    }

    public class PromptKeywordOptions
    {
        public PromptKeywordOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class SelectionAddedEventArgs : EventArgs
    {
        internal SelectionAddedEventArgs(SelectionSet selection, SelectionSet added)
        {
            Selection = selection;
            AddedObjects = added;
        }

        public SelectionSet Selection { get; }
        public SelectionSet AddedObjects { get; }
    }

    public class SelectionRemovedEventArgs : EventArgs
    {
        internal SelectionRemovedEventArgs(SelectionSet selection, SelectionSet removed)
        {
            Selection = selection;
            RemovedObjects = removed;
        }

        public SelectionSet Selection { get; }
        public SelectionSet RemovedObjects { get; }
    }

    /// <summary>The command line of one document: messages out, typed answers in, the pickfirst set.</summary>
    public sealed class Editor
    {
        private readonly Document _document;
        private ObjectId[] _implied = new ObjectId[0];
        private ViewTableRecord _view = new ViewTableRecord { CenterPoint = new Point2d(0, 0), Height = 10, Width = 16 };

        internal Editor(Document document)
        {
            _document = document;
        }

        private Database Db => _document.Database;

        /// <summary>The stand-in draws in world coordinates.</summary>
        public Matrix3d CurrentUserCoordinateSystem => Matrix3d.Identity;

        public void WriteMessage(string message) => Console.Out.Write(message);

        // ---- pickfirst set ----

        /// <summary>The pickfirst set: Value is null (status Error) when it is empty.</summary>
        public PromptSelectionResult SelectImplied() => Result(_implied.Where(id => id.IsValid && !id.IsErased));

        /// <summary>Replaces the pickfirst set (empty clears it); raises ImpliedSelectionChanged when it changes.</summary>
        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            ObjectId[] ids = selectedObjects ?? new ObjectId[0];
            if (ids.SequenceEqual(_implied))
                return;
            _implied = (ObjectId[])ids.Clone();
            _document.RaiseImpliedSelectionChanged();
        }

        // ---- selection prompts ----

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions(), null);
        public PromptSelectionResult GetSelection(SelectionFilter filter) => GetSelection(new PromptSelectionOptions(), filter);
        public PromptSelectionResult GetSelection(PromptSelectionOptions options) => GetSelection(options, null);

        /// <summary>Reads handles separated by spaces. With PICKSTYLE bit 1 a member of a selectable group brings
        /// the whole group. Empty line or nothing left after filtering: Error; end of input: Cancel.</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            string line = Prompt(string.IsNullOrEmpty(options.MessageForAdding) ? "Select objects: " : options.MessageForAdding);
            if (line == null)
                return new PromptSelectionResult(PromptStatus.Cancel, null);
            var picked = new List<Entity>();
            foreach (string word in line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (FindEntity(word, false) is Entity e)
                    picked.Add(e);
                else
                    WriteMessage("\n" + word + " was not found.");
            }
            if (Convert.ToInt32(Application.GetSystemVariable("PICKSTYLE")) % 2 == 1)
                picked = WithGroups(picked);
            return Result(picked.Distinct().Where(e => filter == null || filter.Accepts(e)).Select(e => e.ObjectId));
        }

        public PromptSelectionResult SelectAll() => SelectAll(null);

        /// <summary>Every entity in model and paper space that passes the filter.</summary>
        public PromptSelectionResult SelectAll(SelectionFilter filter) =>
            Result(Db.Objects.OfType<Entity>().Where(e => IsSelectable(e) && (filter == null || filter.Accepts(e))).Select(e => e.ObjectId));

        /// <summary>A selection of the ids; none gives Error with a null Value.</summary>
        private static PromptSelectionResult Result(IEnumerable<ObjectId> selected)
        {
            ObjectId[] ids = selected.ToArray();
            return ids.Length == 0
                ? new PromptSelectionResult(PromptStatus.Error, null)
                : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        private List<Entity> WithGroups(List<Entity> picked)
        {
            var result = new List<Entity>(picked);
            var groups = (DBDictionary)Db.GroupDictionaryId.Target;
            foreach (DBDictionaryEntry entry in groups)
            {
                var group = (Group)entry.Value.Target;
                if (group.Selectable && picked.Any(group.Has))
                    result.AddRange(group.GetAllEntityIds().Select(id => (Entity)id.Target));
            }
            return result;
        }

        // ---- single entity prompts ----

        public PromptEntityResult GetEntity(string message) => GetEntity(new PromptEntityOptions(message));

        /// <summary>Reads one handle of an entity in model or paper space. Empty: None; end of input: Cancel;
        /// an unknown handle or a class not allowed asks again.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                string line = Prompt(options.Message);
                if (line == null)
                    return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null);
                if (line.Trim().Length == 0)
                    return new PromptEntityResult(PromptStatus.None, ObjectId.Null);
                Entity e = FindEntity(line.Trim(), false);
                if (e == null)
                    WriteMessage("\n" + line.Trim() + " was not found.");
                else if (!options.Allows(e))
                    WriteMessage("\n" + (string.IsNullOrEmpty(options.RejectMessage) ? "Not an allowed object." : options.RejectMessage));
                else
                    return new PromptEntityResult(PromptStatus.OK, e.ObjectId);
            }
        }

        /// <summary>Like GetEntity, but the handle may name an entity inside a block definition or an attribute.</summary>
        public PromptNestedEntityResult GetNestedEntity(string message)
        {
            while (true)
            {
                string line = Prompt(message);
                if (line == null)
                    return new PromptNestedEntityResult(PromptStatus.Cancel, ObjectId.Null);
                if (line.Trim().Length == 0)
                    return new PromptNestedEntityResult(PromptStatus.None, ObjectId.Null);
                Entity e = FindEntity(line.Trim(), true);
                if (e != null)
                    return new PromptNestedEntityResult(PromptStatus.OK, e.ObjectId);
                WriteMessage("\n" + line.Trim() + " was not found.");
            }
        }

        // ---- points and keywords ----

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        /// <summary>Reads "x,y" or "x,y,z". Empty: None; end of input: Cancel; anything else asks again.</summary>
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string line = Prompt(options.Message);
                if (line == null)
                    return new PromptPointResult(PromptStatus.Cancel, Point3d.Origin);
                if (line.Trim().Length == 0)
                    return new PromptPointResult(PromptStatus.None, Point3d.Origin);
                if (TryParsePoint(line, out Point3d p))
                    return new PromptPointResult(PromptStatus.OK, p);
                WriteMessage("\nA point is typed as x,y or x,y,z.");
            }
        }

        /// <summary>Reads a keyword's local or global name and gives its global name. Empty: the default (OK),
        /// or None without one; end of input: Cancel; an unknown word asks again.</summary>
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            KeywordCollection keywords = options.Keywords;
            string message = options.Message;
            if (keywords.Count > 0)
                message += " [" + string.Join("/", keywords.LocalNames) + "]"
                         + (keywords.Default != null ? " <" + keywords.LocalOf(keywords.Default) + ">" : "") + ": ";
            while (true)
            {
                string line = Prompt(message);
                if (line == null)
                    return new PromptResult(PromptStatus.Cancel, null);
                if (line.Trim().Length == 0)
                    return keywords.Default != null
                        ? new PromptResult(PromptStatus.OK, keywords.Default)
                        : new PromptResult(PromptStatus.None, null);
                string global = keywords.Find(line.Trim());
                if (global != null)
                    return new PromptResult(PromptStatus.OK, global);
                WriteMessage("\nInvalid option keyword.");
            }
        }

        // ---- view and commands ----

        public ViewTableRecord GetCurrentView() =>
            new ViewTableRecord { CenterPoint = _view.CenterPoint, Height = _view.Height, Width = _view.Width };

        public void SetCurrentView(ViewTableRecord view) =>
            _view = new ViewTableRecord { CenterPoint = view.CenterPoint, Height = view.Height, Width = view.Width };

        public void Regen()
        {
            // No display in the stand-in: nothing to regenerate.
        }

        public void UpdateScreen()
        {
            // No display in the stand-in: nothing to redraw.
        }

        /// <summary>Runs a command at once: the first argument is its name, the others answer its prompts
        /// (strings as typed, points as x,y,z, ids as handles; "" is Enter).</summary>
        public void Command(params object[] args)
        {
            if (args == null || args.Length == 0)
                return;
            Host.RunNow(Convert.ToString(args[0], CultureInfo.InvariantCulture), args.Skip(1).Select(Host.AsTyped));
        }

        // ---- helpers ----

        /// <summary>Writes the message on a new line and reads the answer (null at the end of input).</summary>
        private static string Prompt(string message)
        {
            message = message ?? "";
            Console.Out.Write(message.StartsWith("\n") ? message : "\n" + message);
            return Host.ReadLine();
        }

        /// <summary>A live entity by its hex handle; nested also allows entities inside block definitions.</summary>
        private Entity FindEntity(string hex, bool nested)
        {
            long value;
            if (!long.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return null;
            ObjectId id;
            try
            {
                id = Db.GetObjectId(false, new Handle(value), 0);
            }
            catch (Runtime.Exception)
            {
                return null;
            }
            return id.Target is Entity e && !e.IsErased && (nested || IsSelectable(e)) ? e : null;
        }

        private static bool IsSelectable(Entity e) =>
            !e.IsErased && !(e is AttributeReference) && e.Owner is BlockTableRecord b && b.IsLayout;

        internal static bool TryParsePoint(string text, out Point3d point)
        {
            point = Point3d.Origin;
            string[] parts = text.Split(',');
            if (parts.Length < 2 || parts.Length > 3)
                return false;
            var v = new double[3];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]))
                    return false;
            point = new Point3d(v[0], v[1], v[2]);
            return true;
        }
    }
}
