/*
 * Finds the AI add-on's DLL in a subfolder of the toolbox folder, loads that assembly on request
 * and calls a parameterless public static method on a type named inside it. FolderPath, DllPath
 * and IsInstalled are recomputed on each read, so a DLL copied in later is found without a
 * restart.
 */
using System;
using System.IO;
using System.Reflection;

namespace ZWToolbox.AI
{
    /// <summary>
    /// Loads the optional AI module from the ZWExtenderAI subfolder.
    /// </summary>
    internal static class ZWExtenderAI_Module
    {
        private const string FolderName = "ZWExtenderAI";
        private const string DllName = "ZWExtenderAI.dll";
        private const string EntryType = "ChatBotAI.ChatBotEntry";
        private const string EntryMethod = "Show";

        public static string FolderPath
        {
            get { return Path.Combine(ZWToolboxApp.Path(), FolderName); }
        }

        public static string DllPath
        {
            get { return Path.Combine(FolderPath, DllName); }
        }

        public static bool IsInstalled
        {
            get { return File.Exists(DllPath); }
        }

        public static void ShowPanel()
        {
            Assembly assembly = Assembly.UnsafeLoadFrom(DllPath);

            // Passing true makes GetType throw instead of returning null when the type is absent,
            // so a missing type and a missing method both reach the caller as exceptions.
            Type type = assembly.GetType(EntryType, true);
            MethodInfo mi = type.GetMethod(EntryMethod,
                BindingFlags.Public | BindingFlags.Static,
                null, Type.EmptyTypes, null);
            if (mi == null)
                throw new MissingMethodException(EntryType, EntryMethod);

            // Invoke wraps any exception thrown inside the entry method in a
            // TargetInvocationException, which the command unwraps.
            mi.Invoke(null, null);
        }
    }
}
