/*
 * Writes text to the active document's command line. Every overload converts its value to a string
 * and passes it to Print(string).
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    public class ZWPrinter
    {
        public static void Print(ErrorStatus val)
        {
            Print(val.ToString());
        }
        public static void Print(System.Exception val)
        {
            Print(val.ToString());
        }
        internal static void NewLine()
        {
            Print("\n");
        }
        internal static void  Print(int p)
        {
            Print(p.ToString());
        }
        public static void Print(string val)
        {
            try
            {
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(val);
            }
            catch (System.Exception e)
            {
                Console.Write(e);
            }
        }
    }
}
