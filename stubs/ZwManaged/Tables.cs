// Stand-in for the CAD host's .NET API: symbol tables (blocks, registered applications), dictionaries and
// groups (ZwSoft.ZwCAD.DatabaseServices).
// Not a CAD program: everything lives in memory; no display, no file formats, no undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Exception = ZwSoft.ZwCAD.Runtime.Exception;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>A table of named records; names match ignoring case, erased records are left out.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly List<SymbolTableRecord> _records = new List<SymbolTableRecord>();
        private int _anonymous;

        public bool Has(string name) => Find(name) != null;

        public ObjectId this[string name] =>
            (Find(name) ?? throw new Exception(ErrorStatus.KeyNotFound, name)).ObjectId;

        internal SymbolTableRecord Find(string name) =>
            _records.FirstOrDefault(r => !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds a record; the name "*U" gets the next free number ("*U1", "*U2", ...).</summary>
        internal ObjectId AddRecord(SymbolTableRecord record)
        {
            if (string.Equals(record.Name, "*U", StringComparison.OrdinalIgnoreCase))
            {
                do
                {
                    _anonymous++;
                } while (Find("*U" + _anonymous) != null);
                record.Name = "*U" + _anonymous;
            }
            if (string.IsNullOrEmpty(record.Name))
                throw new Exception(ErrorStatus.InvalidInput, "A record needs a name.");
            if (Find(record.Name) != null)
                throw new Exception(ErrorStatus.DuplicateRecordName, record.Name);
            _records.Add(record);
            Db.Add(record, this);
            return record.ObjectId;
        }

        public IEnumerator<ObjectId> GetEnumerator() =>
            _records.Where(r => !r.IsErased).Select(r => r.ObjectId).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        private string _name = "";

        public string Name
        {
            get => _name;
            set
            {
                if (Owner is SymbolTable table && table.Find(value) is SymbolTableRecord other && other != this)
                    throw new Exception(ErrorStatus.DuplicateRecordName, value);
                _name = value ?? "";
            }
        }
    }

    public sealed class BlockTable : SymbolTable
    {
        public ObjectId Add(BlockTableRecord record) => AddRecord(record);
    }

    public sealed class RegAppTable : SymbolTable
    {
        public ObjectId Add(RegAppTableRecord record) => AddRecord(record);
    }

    public sealed class RegAppTableRecord : SymbolTableRecord
    {
        internal override string DxfName => "APPID";
    }

    /// <summary>A view: centre, height and width (the editor's current view).</summary>
    public sealed class ViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }

    /// <summary>A block definition, model space or paper space: entities in definition order.</summary>
    public sealed class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        private List<Entity> _entities = new List<Entity>();
        internal bool Layout;

        public Point3d Origin { get; set; }
        public bool IsLayout => Layout;
        public bool IsAnonymous => Name.StartsWith("*") && !Layout;
        public bool Explodable { get; set; } = true;
        public bool HasAttributeDefinitions => LiveEntities.Any(e => e is AttributeDefinition);

        internal override string DxfName => "BLOCK_RECORD";
        internal IEnumerable<Entity> LiveEntities => _entities.Where(e => !e.IsErased).ToList();
        internal override IEnumerable<DBObject> OwnedObjects => _entities;

        /// <summary>Adds the entity to this definition (and to the database when this one is resident).</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (entity.Database != null || entity.Owner != null)
                throw new Exception(ErrorStatus.AlreadyInDb);
            _entities.Add(entity);
            entity.Owner = this;
            if (Db != null)
                Db.Add(entity, this);
            return entity.ObjectId;
        }

        /// <summary>Non-erased block references to this definition, wherever they are.</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            // Both arguments are ignored here: this stub returns only references whose
            // BlockTableRecord is this definition itself, leaving out erased references and those
            // whose owner is erased. In the host API, directOnly set to false also returns
            // references reached through other blocks that nest this one, so code relying on
            // nested references gets fewer ids from this stub.
            var ids = new ObjectIdCollection();
            if (Db == null)
                return ids;
            ObjectId me = ObjectId;
            foreach (DBObject o in Db.Objects)
                if (o is BlockReference br && !br.IsErased && br.BlockTableRecord == me && br.Owner != null && !br.Owner.IsErased)
                    ids.Add(br.ObjectId);
            return ids;
        }

        /// <summary>Drops every entity (a redefinition); no events, as nothing outside sees them.</summary>
        internal void RemoveAll()
        {
            foreach (Entity e in _entities)
                e.SetErased(true);
            _entities.Clear();
        }

        private protected override void CopyParts()
        {
            List<Entity> source = _entities;
            _entities = new List<Entity>();
            foreach (Entity e in source.Where(x => !x.IsErased))
            {
                var copy = (Entity)e.Clone();
                copy.Owner = this;
                _entities.Add(copy);
            }
        }

        public IEnumerator<ObjectId> GetEnumerator() => LiveEntities.Select(e => e.ObjectId).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Named objects, keys ignoring case, enumerated in key order.</summary>
    public sealed class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private readonly SortedDictionary<string, DBObject> _entries = new SortedDictionary<string, DBObject>(StringComparer.OrdinalIgnoreCase);

        public int Count => _entries.Count;
        public bool Contains(string key) => _entries.ContainsKey(key);
        internal override string DxfName => "DICTIONARY";
        internal override IEnumerable<DBObject> OwnedObjects => _entries.Values;

        public ObjectId GetAt(string key) =>
            _entries.TryGetValue(key, out DBObject obj) ? obj.ObjectId : throw new Exception(ErrorStatus.KeyNotFound, key);

        /// <summary>Stores the object under the key (making it resident); an object already there is erased.</summary>
        public ObjectId SetAt(string key, DBObject value)
        {
            if (_entries.TryGetValue(key, out DBObject old) && old != value)
                old.Erase();
            if (value is Group g)
                g.SetName(key);
            _entries[key] = value;
            value.Owner = this;
            if (Db != null && value.Db == null)
                Db.Add(value, this);
            Db?.MarkModified(this);
            return value.ObjectId;
        }

        public ObjectId Remove(string key)
        {
            if (!_entries.TryGetValue(key, out DBObject obj))
                throw new Exception(ErrorStatus.KeyNotFound, key);
            _entries.Remove(key);
            Db?.MarkModified(this);
            return obj.ObjectId;
        }

        internal string KeyOf(DBObject obj) => _entries.FirstOrDefault(p => p.Value == obj).Key;

        /// <summary>Renames an entry (a group renamed while in the dictionary).</summary>
        internal void Rename(DBObject obj, string newKey)
        {
            string oldKey = KeyOf(obj);
            if (oldKey == null || oldKey == newKey)
                return;
            if (_entries.TryGetValue(newKey, out DBObject other) && other != obj)
                throw new Exception(ErrorStatus.DuplicateKey, newKey);
            _entries.Remove(oldKey);
            _entries[newKey] = obj;
            Db?.MarkModified(this);
        }

        public IEnumerator<DBDictionaryEntry> GetEnumerator() =>
            _entries.Select(p => new DBDictionaryEntry(p.Key, p.Value.ObjectId)).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A named set of entities, kept in the group dictionary.</summary>
    public sealed class Group : DBObject
    {
        private List<ObjectId> _ids = new List<ObjectId>();
        private string _name = "";

        /// <summary>The group's key in the group dictionary; setting it on a stored group renames the key.</summary>
        public string Name
        {
            get => _name;
            set
            {
                if (Owner is DBDictionary d && !IsErased)
                    d.Rename(this, value);
                _name = value ?? "";
                Db?.MarkModified(this);
            }
        }

        public string Description { get; set; } = "";
        public bool Selectable { get; set; } = true;
        public bool IsAnonymous => _name.StartsWith("*");
        public int NumEntities => GetAllEntityIds().Length;
        internal override string DxfName => "GROUP";

        internal void SetName(string name) => _name = name;

        public void Append(ObjectId id)
        {
            if (id.IsNull)
                throw new Exception(ErrorStatus.NullObjectId);
            if (_ids.Contains(id))
                throw new Exception(ErrorStatus.DuplicateKey, "The entity is already in the group.");
            _ids.Add(id);
            Db?.MarkModified(this);
        }

        public void Append(ObjectIdCollection ids)
        {
            foreach (ObjectId id in ids)
                Append(id);
        }

        public void Remove(ObjectId id)
        {
            if (!_ids.Remove(id))
                throw new Exception(ErrorStatus.KeyNotFound, "The entity is not in the group.");
            Db?.MarkModified(this);
        }

        public bool Has(Entity entity) => entity.Database != null && _ids.Contains(entity.ObjectId);

        /// <summary>The members that are not erased.</summary>
        public ObjectId[] GetAllEntityIds() => _ids.Where(id => id.IsValid && !id.IsErased).ToArray();

        /// <summary>An erased group leaves the group dictionary; an un-erased one comes back under its name.</summary>
        private protected override void OnErasing(bool erasing)
        {
            if (!(Owner is DBDictionary d))
                return;
            if (erasing && d.KeyOf(this) is string key)
                d.Remove(key);
            else if (!erasing && !d.Contains(_name))
                d.SetAt(_name, this);
        }

        private protected override void CopyParts() => _ids = new List<ObjectId>(_ids);
    }
}
