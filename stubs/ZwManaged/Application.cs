// Stand-in for the CAD host's .NET API: the application, its documents and system variables
// (ZwSoft.ZwCAD.ApplicationServices and .Core).
// Not a CAD program: no display, no file formats, no undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.StandIn;

namespace ZwSoft.ZwCAD.ApplicationServices.Core
{
    /// <summary>The application: its documents and system variables (one state, shared with
    /// ApplicationServices.Application).</summary>
    public static class Application
    {
        private static DocumentCollection _documents;

        private static readonly Dictionary<string, object> Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["PICKSTYLE"] = (short)1,
            ["PICKFIRST"] = (short)1,
            ["OSMODE"] = (short)4133,
            ["VERNUM"] = "StandIn 1.0",
        };

        /// <summary>On first access it holds one open, active document, "Drawing1".</summary>
        public static DocumentCollection DocumentManager => _documents ?? (_documents = new DocumentCollection());

        public static object GetSystemVariable(string name) =>
            Variables.TryGetValue(name, out object value) ? value : throw new Runtime.Exception(ErrorStatus.InvalidInput, "Unknown system variable " + name);

        /// <summary>Stores the value in the variable's own type (so an int given for PICKSTYLE stays a short).</summary>
        public static void SetSystemVariable(string name, object value)
        {
            if (!Variables.TryGetValue(name, out object old))
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "Unknown system variable " + name);
            Variables[name] = Convert.ChangeType(value, old.GetType(), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace ZwSoft.ZwCAD.ApplicationServices
{
    /// <summary>The application, the same state as Core.Application.</summary>
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static object GetSystemVariable(string name) => Core.Application.GetSystemVariable(name);
        public static void SetSystemVariable(string name, object value) => Core.Application.SetSystemVariable(name, value);

        public static DialogResult ShowModalDialog(Form form) => form.ShowDialog();
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    public class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(string globalCommandName)
        {
            GlobalCommandName = globalCommandName;
        }

        public string GlobalCommandName { get; }
    }

    /// <summary>The open documents and the active one.</summary>
    public sealed class DocumentCollection : IEnumerable<Document>
    {
        private readonly List<Document> _documents = new List<Document>();
        private Document _active;
        private int _created;

        internal DocumentCollection()
        {
            _active = NewDocument();
        }

        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentCollectionEventHandler DocumentToBeDeactivated;

        public int Count => _documents.Count;

        /// <summary>The active document (null when none is open). Setting it raises DocumentToBeDeactivated
        /// for the old one and DocumentActivated for the new one.</summary>
        public Document MdiActiveDocument
        {
            get => _active;
            set
            {
                if (value == _active)
                    return;
                if (value != null && !_documents.Contains(value))
                    throw new Runtime.Exception(ErrorStatus.InvalidInput, "The document is not open.");
                if (_active != null)
                    DocumentToBeDeactivated?.Invoke(this, new DocumentCollectionEventArgs(_active));
                _active = value;
                if (value != null)
                    DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        /// <summary>Opens a new drawing and makes it active; DocumentCreated fires while the one before is still active.</summary>
        public Document Add(string templateFileName)
        {
            Document doc = NewDocument();
            DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(doc));
            MdiActiveDocument = doc;
            return doc;
        }

        /// <summary>Closes a document, the active one staying active; when that is the one closed, the last
        /// other one takes over.</summary>
        internal void Close(Document doc)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(doc));
            _documents.Remove(doc);
            if (doc == _active)
            {
                _active = null;
                MdiActiveDocument = _documents.Count == 0 ? null : _documents[_documents.Count - 1];
            }
            doc.Database.Dispose();
        }

        private Document NewDocument()
        {
            var doc = new Document("Drawing" + ++_created);
            _documents.Add(doc);
            return doc;
        }

        public IEnumerator<Document> GetEnumerator() => _documents.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An open drawing: its database, its editor and its pickfirst set.</summary>
    public sealed class Document
    {
        internal Document(string name)
        {
            Name = name;
            Database = new Database();
            Editor = new Editor(this);
        }

        public string Name { get; }
        public Database Database { get; }
        public Editor Editor { get; }
        public DatabaseServices.TransactionManager TransactionManager => Database.TransactionManager;

        public event CommandEventHandler CommandEnded;
        public event EventHandler ImpliedSelectionChanged;

        /// <summary>The stand-in has one user and one thread: the lock only has to be disposable.</summary>
        public DocumentLock LockDocument() => new DocumentLock(this);

        /// <summary>Queues a command line ("NAME " with a space as Enter); it runs after the current command,
        /// or at once when no command is running.</summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) =>
            Host.Queue(command);

        public void CloseAndDiscard() => Application.DocumentManager.Close(this);

        internal void RaiseCommandEnded(string name) => CommandEnded?.Invoke(this, new CommandEventArgs(name));
        internal void RaiseImpliedSelectionChanged() => ImpliedSelectionChanged?.Invoke(this, EventArgs.Empty);

        public override string ToString() => Name;
    }

    public sealed class DocumentLock : IDisposable
    {
        internal DocumentLock(Document document)
        {
            Document = document;
        }

        internal Document Document { get; private set; }

        /// <summary>Releases the lock; a second call does nothing.</summary>
        public void Dispose() => Document = null;
    }
}
