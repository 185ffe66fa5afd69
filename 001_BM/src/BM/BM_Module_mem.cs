/*
 * Holds a process-wide static on/off flag set by Disable and Enable.
 */
namespace BM
{
    public class BM_Module_mem
    {
        public static bool IsDisabled = false;
        public static void Disable()
        { IsDisabled = true; }
        public static void Enable()
        { IsDisabled = false; }
    }
}
