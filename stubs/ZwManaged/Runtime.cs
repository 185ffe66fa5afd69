// Stand-in for the CAD host's .NET API: runtime services (ZwSoft.ZwCAD.Runtime), the host's internal
// helpers (ZwSoft.ZwCAD.Internal) and colours (ZwSoft.ZwCAD.Colors).
// Not a CAD program: no display, no file formats, no undo.
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZwSoft.ZwCAD.Runtime
{
    /// <summary>Status codes of the host. NoErrors is another name of OK.</summary>
    public enum ErrorStatus
    {
        OK = 0,
        NoErrors = 0,
        NotImplementedYet = 1,
        NotApplicable = 2,
        InvalidInput = 3,
        ArcDoesNotExist = 4,
        KeyNotFound = 5,
        DuplicateKey = 6,
        NullObjectId = 7,
        WasErased = 8,
        UnknownHandle = 9,
        InvalidExtents = 10,
        AlreadyInDb = 11,
        DuplicateRecordName = 12,
        RegappIdNotFound = 13,
        NotThatKindOfClass = 14,
        NotUniformlyScaledBlock = 15,
        WrongDatabase = 16,
        UserBreak = 100,
        Cancel = 101,
        NoLicense = 200,
        NoLicence = 201,
        NoLicenseFunction = 202,
        ApplicationError = 300,
    }

    /// <summary>The host's exception: carries an ErrorStatus.</summary>
    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : this(status, status.ToString())
        {
        }

        public Exception(ErrorStatus status, string message) : base(message)
        {
            ErrorStatus = status;
        }

        public ErrorStatus ErrorStatus { get; }
    }

    [Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Redraw = 4,
        Session = 0x200000,
    }

    /// <summary>Marks a method as a command the user can type; the host finds it by reflection.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) : this(globalName, CommandFlags.Modal)
        {
        }

        public CommandMethodAttribute(string globalName, CommandFlags flags)
        {
            GlobalName = globalName;
            Flags = flags;
        }

        public string GlobalName { get; }
        public CommandFlags Flags { get; }
    }

    /// <summary>The plug-in's start class: Initialize on load, Terminate on unload.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    /// <summary>Runtime class information: one RXClass per managed type, named after it.</summary>
    public class RXObject
    {
        private static readonly Dictionary<Type, RXClass> Classes = new Dictionary<Type, RXClass>();

        public static RXClass GetClass(Type type)
        {
            lock (Classes)
            {
                if (!Classes.TryGetValue(type, out RXClass cls))
                {
                    cls = new RXClass(type);
                    Classes.Add(type, cls);
                }
                return cls;
            }
        }
    }

    public class RXClass : RXObject
    {
        internal RXClass(Type type)
        {
            ManagedType = type;
        }

        public Type ManagedType { get; }
        public string Name => ManagedType.Name;

        public override string ToString() => Name;
    }

    /// <summary>The host's progress meter: the stand-in writes the label and counts the steps.</summary>
    public class ProgressMeter : IDisposable
    {
        public int Limit { get; private set; }
        public int Position { get; private set; }
        public bool IsRunning { get; private set; }

        public void Start(string label)
        {
            IsRunning = true;
            Position = 0;
            Console.Out.Write("\n" + label);
        }

        public void SetLimit(int limit)
        {
            Limit = limit;
        }

        public void MeterProgress()
        {
            if (IsRunning && (Limit <= 0 || Position < Limit))
                Position++;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}

namespace ZwSoft.ZwCAD.Internal
{
    /// <summary>Host helpers outside the documented API.</summary>
    public static class Utils
    {
        private static readonly Dictionary<string, string[]> Help = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Opens or closes an undo group. The stand-in keeps no undo, so it only counts the depth.</summary>
        public static void SetUndoMark(bool begin)
        {
            UndoDepth += begin ? 1 : -1;
        }

        internal static int UndoDepth { get; private set; }

        /// <summary>Gives the keyboard focus back to the drawing.</summary>
        public static void SetFocusToDwgView()
        {
            // No drawing window in the stand-in: the command line (the console) keeps the focus.
        }

        /// <summary>The last main entity (in model or paper space, not erased) of the active drawing.</summary>
        public static ObjectId EntLast()
        {
            Document doc = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            return doc == null ? ObjectId.Null : doc.Database.LastMainEntity();
        }

        /// <summary>Records the F1 help (file and topic) of a command, as the host keeps it.</summary>
        public static void SetFunHelp(string functionName, string helpFile, string helpTopic, int cmd)
        {
            Help[functionName] = new[] { helpFile, helpTopic };
        }

        internal static string[] GetFunHelp(string functionName) =>
            Help.TryGetValue(functionName, out string[] help) ? help : null;
    }
}

namespace ZwSoft.ZwCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer = 192,
        ByBlock = 193,
        ByAci = 195,
        None = 200,
    }

    /// <summary>An entity colour: by layer, by block or an ACI index (1..255).</summary>
    public sealed class Color
    {
        private Color(ColorMethod method, short index)
        {
            ColorMethod = method;
            ColorIndex = index;
        }

        public ColorMethod ColorMethod { get; }
        public short ColorIndex { get; }
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;

        /// <summary>Index 256 means by layer and 0 by block, whatever the method says.</summary>
        public static Color FromColorIndex(ColorMethod method, short index)
        {
            if (index == 256 || method == ColorMethod.ByLayer)
                return new Color(ColorMethod.ByLayer, 256);
            if (index == 0 || method == ColorMethod.ByBlock)
                return new Color(ColorMethod.ByBlock, 0);
            if (index < 0 || index > 256)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Colour index out of range: " + index);
            return new Color(method, index);
        }

        public override bool Equals(object obj) => obj is Color c && c.ColorMethod == ColorMethod && c.ColorIndex == ColorIndex;
        public override int GetHashCode() => ((int)ColorMethod << 16) | (ushort)ColorIndex;

        public override string ToString() => IsByLayer ? "BYLAYER" : IsByBlock ? "BYBLOCK" : ColorIndex.ToString();
    }
}
