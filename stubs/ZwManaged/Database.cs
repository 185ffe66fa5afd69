// Stand-in for the CAD host's .NET API: the drawing database, object ids, transactions, object events and
// extended data (ZwSoft.ZwCAD.DatabaseServices).
// Not a CAD program: everything lives in memory; no display, no file formats, no undo (no rollback either:
// a transaction disposed without Commit keeps what was done in it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Exception = ZwSoft.ZwCAD.Runtime.Exception;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
    }

    /// <summary>A database handle: shown as hex digits without a prefix.</summary>
    public struct Handle : IEquatable<Handle>
    {
        public Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public bool Equals(Handle other) => Value == other.Value;
        public override bool Equals(object obj) => obj is Handle h && Equals(h);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString("X");
    }

    /// <summary>Identifies a database-resident object. Two ids are equal when they name the same object.</summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        internal readonly DBObject Target;

        internal ObjectId(DBObject target)
        {
            Target = target;
        }

        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Target == null;
        /// <summary>Not Null and in a live (not disposed) database.</summary>
        public bool IsValid => Target != null && Target.Database != null && !Target.Database.IsDisposed;
        public bool IsErased => Target != null && Target.IsErased;
        public Handle Handle => Target == null ? default(Handle) : Target.Handle;
        public Database Database => Target?.Database;

        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public bool Equals(ObjectId other) => ReferenceEquals(Target, other.Target);
        public override bool Equals(object obj) => obj is ObjectId id && Equals(id);
        public override int GetHashCode() => Target == null ? 0 : Target.Serial.GetHashCode();
        /// <summary>
        /// Prints the object's running serial in parentheses, where the host API prints the native
        /// object pointer, so these strings differ between runs and from the host's.
        /// </summary>
        public override string ToString() => "(" + (Target == null ? 0 : Target.Serial) + ")";
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> _ids = new List<ObjectId>();

        public ObjectIdCollection()
        {
        }

        public ObjectIdCollection(ObjectId[] ids)
        {
            _ids.AddRange(ids);
        }

        public int Count => _ids.Count;

        public ObjectId this[int index]
        {
            get => _ids[index];
            set => _ids[index] = value;
        }

        public int Add(ObjectId id)
        {
            _ids.Add(id);
            return _ids.Count - 1;
        }

        public void Remove(ObjectId id) => _ids.Remove(id);
        public void RemoveAt(int index) => _ids.RemoveAt(index);
        public bool Contains(ObjectId id) => _ids.Contains(id);
        public int IndexOf(ObjectId id) => _ids.IndexOf(id);
        public void Clear() => _ids.Clear();
        public void CopyTo(ObjectId[] array, int index) => _ids.CopyTo(array, index);

        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DBObjectCollection : IEnumerable<DBObject>
    {
        private readonly List<DBObject> _items = new List<DBObject>();

        public int Count => _items.Count;
        public DBObject this[int index] => _items[index];

        public int Add(DBObject obj)
        {
            _items.Add(obj);
            return _items.Count - 1;
        }

        public IEnumerator<DBObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>DXF group codes used by the plug-in (extended data, selection filters).</summary>
    public enum DxfCode
    {
        Start = 0,
        Text = 1,
        BlockName = 2,
        LayerName = 8,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002,
        ExtendedDataHandle = 1005,
        ExtendedDataReal = 1040,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071,
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }
        public object Value { get; }

        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        private readonly List<TypedValue> _values = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] values)
        {
            _values.AddRange(values);
        }

        public void Add(TypedValue value) => _values.Add(value);
        public TypedValue[] AsArray() => _values.ToArray();

        /// <summary>Releases the values.</summary>
        public void Dispose() => _values.Clear();

        public IEnumerator<TypedValue> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct IdPair
    {
        internal IdPair(ObjectId key, ObjectId value, bool isCloned, bool isPrimary)
        {
            Key = key;
            Value = value;
            IsCloned = isCloned;
            IsPrimary = isPrimary;
        }

        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
        public bool IsPrimary { get; }
    }

    /// <summary>Source id to clone id, filled by Database.DeepCloneObjects.</summary>
    public class IdMapping : IEnumerable<IdPair>
    {
        private readonly Dictionary<ObjectId, IdPair> _pairs = new Dictionary<ObjectId, IdPair>();

        public IdPair this[ObjectId key] =>
            _pairs.TryGetValue(key, out IdPair pair) ? pair : throw new Exception(ErrorStatus.KeyNotFound);

        public bool Contains(ObjectId key) => _pairs.ContainsKey(key);

        internal void Add(ObjectId key, ObjectId value, bool isPrimary) =>
            _pairs[key] = new IdPair(key, value, true, isPrimary);

        public IEnumerator<IdPair> GetEnumerator() => _pairs.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ObjectEventArgs : EventArgs
    {
        internal ObjectEventArgs(DBObject obj)
        {
            DBObject = obj;
        }

        public DBObject DBObject { get; }
    }

    public class ObjectErasedEventArgs : EventArgs
    {
        internal ObjectErasedEventArgs(DBObject obj, bool erased)
        {
            DBObject = obj;
            Erased = erased;
        }

        public DBObject DBObject { get; }
        public bool Erased { get; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    /// <summary>Base of everything stored in a database.</summary>
    public abstract class DBObject
    {
        private static long _serials;
        internal Database Db;
        internal DBObject Owner;
        internal long Serial;
        private Handle _handle;
        internal List<Transaction> OpenedBy = new List<Transaction>();
        internal Transaction CreatedIn;
        private List<TypedValue> _xdata = new List<TypedValue>();

        public Database Database => Db;
        public ObjectId ObjectId => Db == null ? ObjectId.Null : new ObjectId(this);
        public ObjectId Id => ObjectId;
        public Handle Handle => _handle;
        public ObjectId OwnerId => Owner == null ? ObjectId.Null : Owner.ObjectId;
        public bool IsErased { get; private set; }

        /// <summary>Open in a live transaction (a detached object is always readable).</summary>
        public bool IsReadEnabled => Db == null || OpenedBy.Exists(t => t.IsActive);
        public bool IsWriteEnabled => Db == null || OpenedBy.Exists(t => t.IsActive && t.IsWriting(this));
        public bool IsNewObject => Db == null || (CreatedIn != null && CreatedIn.IsActive);

        internal virtual string DxfName => GetType().Name.ToUpperInvariant();
        /// <summary>Objects this one owns, made database-resident with it.</summary>
        internal virtual IEnumerable<DBObject> OwnedObjects => Enumerable.Empty<DBObject>();

        internal void MakeResident(Database db, DBObject owner, long handle)
        {
            Db = db;
            Owner = owner;
            _handle = new Handle(handle);
            Serial = System.Threading.Interlocked.Increment(ref _serials);
            // A new object is open for write in the running transaction, as after AddNewlyCreatedDBObject.
            db.TransactionManager.TopTransaction?.AddNewlyCreatedDBObject(this, true);
        }

        public void UpgradeOpen()
        {
            Transaction t = OpenedBy.LastOrDefault(x => x.IsActive) ?? Db?.TransactionManager.TopTransaction;
            t?.Open(this, true);
        }

        public void DowngradeOpen()
        {
            foreach (Transaction t in OpenedBy)
                t.Downgrade(this);
        }

        public void Erase() => Erase(true);

        /// <summary>Erases (true) or un-erases (false) the object and raises ObjectErased.</summary>
        public void Erase(bool erasing)
        {
            // No open-for-write check is made, unlike the host API, which throws NotOpenForWrite
            // when an object opened only for read is erased or un-erased.
            if (IsErased == erasing)
                return;
            SetErased(erasing);
            OnErasing(erasing);
            Db?.RaiseErased(this, erasing);
        }

        internal void SetErased(bool erased) => IsErased = erased;

        /// <summary>What else changes when the object is erased or un-erased.</summary>
        private protected virtual void OnErasing(bool erasing)
        {
            // Most objects own nothing that goes with them.
        }

        /// <summary>All extended data (each application's items behind its 1001 name), or null.</summary>
        public ResultBuffer XData
        {
            get => _xdata.Count == 0 ? null : new ResultBuffer(_xdata.ToArray());
            // This setter also skips the open-for-write check the host API makes, so extended data
            // can be changed on an object opened only for read or opened in no transaction at all.
            set
            {
                // Each application named in the buffer gets its items replaced; a name alone removes them.
                if (value == null)
                    return;
                foreach (var group in SplitByApp(value.AsArray()))
                {
                    string app = (string)group[0].Value;
                    if (Db != null && group.Count > 1 && !Db.RegAppTable.Has(app))
                        throw new Exception(ErrorStatus.RegappIdNotFound, app);
                    List<TypedValue> kept = SplitByApp(_xdata.ToArray())
                        .Where(g => !string.Equals((string)g[0].Value, app, StringComparison.OrdinalIgnoreCase))
                        .SelectMany(g => g).ToList();
                    if (group.Count > 1)
                        kept.AddRange(group);
                    _xdata = kept;
                }
                Db?.MarkModified(this);
            }
        }

        public ResultBuffer GetXDataForApplication(string appName)
        {
            var group = SplitByApp(_xdata.ToArray())
                .FirstOrDefault(g => string.Equals((string)g[0].Value, appName, StringComparison.OrdinalIgnoreCase));
            return group == null ? null : new ResultBuffer(group.ToArray());
        }

        private static List<List<TypedValue>> SplitByApp(TypedValue[] values)
        {
            var groups = new List<List<TypedValue>>();
            foreach (TypedValue v in values)
            {
                if (v.TypeCode == (short)DxfCode.ExtendedDataRegAppName)
                    groups.Add(new List<TypedValue> { v });
                else if (groups.Count == 0)
                    throw new Exception(ErrorStatus.InvalidInput, "Extended data must start with an application name (1001).");
                else
                    groups[groups.Count - 1].Add(v);
            }
            return groups;
        }

        /// <summary>A detached deep copy: not in any database, no owner.</summary>
        public virtual object Clone()
        {
            var copy = (DBObject)MemberwiseClone();
            copy.Db = null;
            copy.Owner = null;
            copy.Serial = 0;
            copy._handle = default(Handle);
            copy.IsErased = false;
            copy.OpenedBy = new List<Transaction>();
            copy.CreatedIn = null;
            copy._xdata = new List<TypedValue>(_xdata);
            copy.CopyParts();
            return copy;
        }

        /// <summary>Deep-copies the parts a clone must not share with its source.</summary>
        private protected virtual void CopyParts()
        {
            // Most objects hold no lists: the member-wise copy is already deep enough.
        }

        public override string ToString() => GetType().FullName + (Db == null ? "" : " " + Handle);
    }

    /// <summary>A drawing: its objects by handle, its tables and dictionaries, its transactions and events.</summary>
    public sealed class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> _byHandle = new Dictionary<long, DBObject>();
        private readonly List<DBObject> _objects = new List<DBObject>();
        private long _nextHandle = 1;

        internal Database()
        {
            TransactionManager = new TransactionManager(this);
            var blocks = new BlockTable();
            Add(blocks, null);
            BlockTableId = blocks.ObjectId;
            var apps = new RegAppTable();
            Add(apps, null);
            RegAppTableId = apps.ObjectId;
            var nod = new DBDictionary();
            Add(nod, null);
            NamedObjectsDictionaryId = nod.ObjectId;
            GroupDictionaryId = nod.SetAt("ACAD_GROUP", new DBDictionary());
            CurrentSpaceId = blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace, Layout = true });
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace, Layout = true });
            apps.Add(new RegAppTableRecord { Name = "ACAD" });
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId NamedObjectsDictionaryId { get; }
        public ObjectId GroupDictionaryId { get; }
        /// <summary>The model space: the stand-in always works in it.</summary>
        public ObjectId CurrentSpaceId { get; }
        public bool IsDisposed { get; private set; }
        /// <summary>The drawing's insertion base (set by Wblock to the block's origin).</summary>
        internal Point3d Insbase { get; set; }

        internal BlockTable BlockTable => (BlockTable)BlockTableId.Target;
        internal RegAppTable RegAppTable => (RegAppTable)RegAppTableId.Target;
        internal BlockTableRecord ModelSpace => (BlockTableRecord)CurrentSpaceId.Target;
        internal IEnumerable<DBObject> Objects => _objects;

        public event ObjectEventHandler ObjectAppended;
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;
#pragma warning disable CS0067 // undo and redo of creation: the stand-in has no undo, so they never fire
        public event ObjectEventHandler ObjectUnappended;
        public event ObjectEventHandler ObjectReappended;
#pragma warning restore CS0067

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier)
        {
            // createIfNotFound and identifier are ignored, so an unknown handle always throws
            // UnknownHandle here; the host API with createIfNotFound true gives a new id for the
            // handle instead of throwing.
            if (_byHandle.TryGetValue(handle.Value, out DBObject obj))
                return obj.ObjectId;
            throw new Exception(ErrorStatus.UnknownHandle, handle.ToString());
        }

        /// <summary>A new database whose model space holds copies of a block's entities; its base is the block's origin.</summary>
        public Database Wblock(ObjectId blockId)
        {
            var block = blockId.Target as BlockTableRecord ?? throw new Exception(ErrorStatus.NotThatKindOfClass);
            var db = new Database { Insbase = block.Origin };
            foreach (Entity e in block.LiveEntities)
                db.AppendClone(e, db.ModelSpace, null);
            return db;
        }

        /// <summary>Creates or redefines the block blockName from the source's model space.</summary>
        public ObjectId Insert(string blockName, Database source, bool preserveSourceDatabase)
        {
            // preserveSourceDatabase is ignored: the source's entities are always copied and the
            // source stays usable, whereas the host may move them out of the source when the flag
            // is false.
            var target = BlockTable.Find(blockName) as BlockTableRecord;
            if (target == null)
            {
                target = new BlockTableRecord { Name = blockName };
                BlockTable.Add(target);
            }
            else
            {
                target.RemoveAll();
            }
            target.Origin = source.Insbase;
            foreach (Entity e in source.ModelSpace.LiveEntities)
                AppendClone(e, target, null);
            MarkModified(target);
            return target.ObjectId;
        }

        /// <summary>Clones entities (block references with their attributes) into the owner block table record.</summary>
        public void DeepCloneObjects(ObjectIdCollection ids, ObjectId ownerId, IdMapping mapping, bool deferTranslation)
        {
            // deferTranslation is ignored and nothing is deferred, while the host then leaves id
            // translation for a later call; only entities going into a block table record are
            // accepted here, where the host clones other objects into a matching owner too.
            var owner = ownerId.Target as BlockTableRecord ?? throw new Exception(ErrorStatus.NotThatKindOfClass, "The owner must be a block table record.");
            foreach (ObjectId id in ids)
            {
                var e = id.Target as Entity ?? throw new Exception(ErrorStatus.NotThatKindOfClass, "Only entities can be cloned.");
                AppendClone(e, owner, mapping);
            }
        }

        /// <summary>Removes from ids what is still referenced (layouts, blocks with references, applications
        /// named in extended data); what stays can be erased.</summary>
        public void Purge(ObjectIdCollection ids)
        {
            for (int i = ids.Count - 1; i >= 0; i--)
            {
                DBObject obj = ids[i].Target;
                bool used = obj is BlockTableRecord b && (b.IsLayout || b.GetBlockReferenceIds(true, true).Count > 0)
                         || obj is RegAppTableRecord r && _objects.Any(o => !o.IsErased && o.GetXDataForApplication(r.Name) != null);
                if (used)
                    ids.RemoveAt(i);
            }
        }

        public void Dispose()
        {
            IsDisposed = true;
            _byHandle.Clear();
        }

        /// <summary>Makes an object and everything it owns resident, then raises ObjectAppended for each.</summary>
        internal void Add(DBObject obj, DBObject owner)
        {
            if (obj.Db != null)
                throw new Exception(ErrorStatus.AlreadyInDb);
            var added = new List<DBObject>();
            MakeResident(obj, owner, added);
            foreach (DBObject o in added)
                ObjectAppended?.Invoke(this, new ObjectEventArgs(o));
        }

        private void MakeResident(DBObject obj, DBObject owner, List<DBObject> added)
        {
            long handle = _nextHandle++;
            obj.MakeResident(this, owner, handle);
            _byHandle[handle] = obj;
            _objects.Add(obj);
            added.Add(obj);
            foreach (DBObject child in obj.OwnedObjects.ToList())
                if (child.Db == null)
                    MakeResident(child, obj, added);
        }

        /// <summary>Reports a change: at the end of the outermost transaction if one is active, otherwise now.</summary>
        internal void MarkModified(DBObject obj)
        {
            Transaction top = TransactionManager.TopTransaction;
            if (top != null)
                top.AddModified(obj);
            else
                RaiseModified(obj);
        }

        internal void RaiseModified(DBObject obj) => ObjectModified?.Invoke(this, new ObjectEventArgs(obj));
        internal void RaiseErased(DBObject obj, bool erased) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(obj, erased));

        /// <summary>The last entity in model or paper space that is not erased.</summary>
        internal ObjectId LastMainEntity()
        {
            for (int i = _objects.Count - 1; i >= 0; i--)
                if (_objects[i] is Entity e && !e.IsErased && e.Owner is BlockTableRecord b && b.IsLayout)
                    return e.ObjectId;
            return ObjectId.Null;
        }

        /// <summary>Appends a clone of an entity to a block table record of this database; a block reference from
        /// another database brings its definition along.</summary>
        internal Entity AppendClone(Entity source, BlockTableRecord owner, IdMapping mapping)
        {
            var copy = (Entity)source.Clone();
            if (copy is BlockReference br && br.BlockTableRecord.Target is BlockTableRecord def)
                br.BlockTableRecord = ImportBlock(def);
            owner.AppendEntity(copy);
            if (mapping != null && source.Database != null)
            {
                mapping.Add(source.ObjectId, copy.ObjectId, true);
                if (source is BlockReference from && copy is BlockReference to)
                {
                    // The copy holds the source's live attribute references, in the same order.
                    List<AttributeReference> live = from.Attributes.Where(a => !a.IsErased).ToList();
                    for (int i = 0; i < live.Count; i++)
                        mapping.Add(live[i].ObjectId, to.Attributes[i].ObjectId, false);
                }
            }
            return copy;
        }

        /// <summary>The id in this database of a block definition: itself, the one of the same name, or a copy.</summary>
        internal ObjectId ImportBlock(BlockTableRecord source)
        {
            if (source.Database == this)
                return source.ObjectId;
            if (!source.IsAnonymous && BlockTable.Find(source.Name) is BlockTableRecord same)
                return same.ObjectId;
            var copy = new BlockTableRecord
            {
                Name = source.IsAnonymous ? "*U" : source.Name,
                Origin = source.Origin,
                Explodable = source.Explodable,
            };
            BlockTable.Add(copy);
            foreach (Entity e in source.LiveEntities)
                AppendClone(e, copy, null);
            return copy.ObjectId;
        }
    }

    public sealed class TransactionManager
    {
        private readonly List<Transaction> _stack = new List<Transaction>();

        internal TransactionManager(Database db)
        {
            Database = db;
        }

        internal Database Database { get; }
        public int NumberOfActiveTransactions => _stack.Count;
        public Transaction TopTransaction => _stack.Count == 0 ? null : _stack[_stack.Count - 1];

        public Transaction StartTransaction()
        {
            var t = new Transaction(this);
            _stack.Add(t);
            return t;
        }

        /// <summary>Ends a transaction (and any started inside it). A nested one hands its open objects to its
        /// parent; the outermost raises ObjectModified for what was changed, then closes everything.</summary>
        internal void End(Transaction t)
        {
            int index = _stack.IndexOf(t);
            if (index < 0)
                return;
            while (_stack.Count > index + 1)
                End(_stack[_stack.Count - 1]);
            if (index > 0)
            {
                _stack[index - 1].TakeOver(t);
            }
            else
            {
                var notified = new HashSet<DBObject>();
                DBObject next;
                while ((next = t.Modified.FirstOrDefault(o => !notified.Contains(o))) != null)
                {
                    notified.Add(next);
                    if (!next.IsErased)
                        Database.RaiseModified(next);
                }
            }
            _stack.Remove(t);
            t.Close();
        }
    }

    /// <summary>Opens objects (the live ones: changes are made in place) and reports their changes when it ends.</summary>
    public class Transaction : IDisposable
    {
        private readonly TransactionManager _manager;
        private readonly HashSet<DBObject> _opened = new HashSet<DBObject>();
        private readonly HashSet<DBObject> _writing = new HashSet<DBObject>();
        internal readonly List<DBObject> Modified = new List<DBObject>();

        internal Transaction(TransactionManager manager)
        {
            _manager = manager;
            IsActive = true;
        }

        internal bool IsActive { get; private set; }
        private bool _ending;

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (!IsActive)
                throw new Exception(ErrorStatus.NotApplicable, "The transaction has ended.");
            if (id.IsNull)
                throw new Exception(ErrorStatus.NullObjectId);
            if (!id.IsValid)
                throw new Exception(ErrorStatus.WrongDatabase, "The object is not in a live database.");
            DBObject obj = id.Target;
            if (obj.IsErased && !openErased)
                throw new Exception(ErrorStatus.WasErased);
            Open(obj, mode == OpenMode.ForWrite);
            return obj;
        }

        /// <summary>Registers an object just added to the database: it is open for write here.</summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            // A false add is simply ignored here, whereas the host then takes the object back out
            // of the transaction.
            if (!add)
                return;
            if (_opened.Add(obj))
                obj.OpenedBy.Add(this);
            _writing.Add(obj);
            obj.CreatedIn = this;
        }

        public void Commit() => End();

        /// <summary>Ends the transaction like Commit: the stand-in keeps every change (no rollback).</summary>
        public void Dispose() => End();

        private void End()
        {
            if (!IsActive || _ending)
                return;
            _ending = true;
            _manager.End(this);
        }

        internal bool IsWriting(DBObject obj) => _writing.Contains(obj);

        internal void Open(DBObject obj, bool write)
        {
            if (_opened.Add(obj))
                obj.OpenedBy.Add(this);
            if (write)
            {
                _writing.Add(obj);
                AddModified(obj);
            }
        }

        internal void Downgrade(DBObject obj) => _writing.Remove(obj);

        internal void AddModified(DBObject obj)
        {
            if (obj.Db != null && !Modified.Contains(obj))
                Modified.Add(obj);
        }

        internal void TakeOver(Transaction inner)
        {
            foreach (DBObject obj in inner._opened)
                Open(obj, false);
            _writing.UnionWith(inner._writing);
            foreach (DBObject obj in inner.Modified)
                AddModified(obj);
        }

        internal void Close()
        {
            IsActive = false;
            foreach (DBObject obj in _opened)
                obj.OpenedBy.Remove(this);
        }
    }

    public static class HostApplicationServices
    {
        /// <summary>The active document's database.</summary>
        public static Database WorkingDatabase =>
            ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database;
    }

    public static class SymbolUtilityServices
    {
        private const string Forbidden = "<>/\\\":;?*,=`";

        /// <summary>Throws InvalidInput for an empty name, a name with spaces around it, or a forbidden character.</summary>
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            bool bad = string.IsNullOrEmpty(name) || name.Trim() != name
                    || name.IndexOfAny(Forbidden.ToCharArray()) >= 0 || (!allowVerticalBar && name.Contains("|"));
            if (bad)
                throw new Exception(ErrorStatus.InvalidInput, "Invalid symbol name: \"" + name + "\"");
        }

        public static ObjectId GetBlockModelSpaceId(Database db) => db.BlockTable[BlockTableRecord.ModelSpace];
        public static ObjectId GetBlockPaperSpaceId(Database db) => db.BlockTable[BlockTableRecord.PaperSpace];
    }
}
