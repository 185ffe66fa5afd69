/*
 * Supplies UI strings by ID from a resource manager built on first use from BMLP.dll in the
 * executing assembly's folder. The manager is static, so all instances share one load. Load or
 * lookup failures show a message box instead of throwing.
 */
using System;
using System.Resources;
using System.IO;
using System.Reflection;
using Library;

namespace BM
{
    public class BMText : ITextProvider
    {
        private static System.Resources.ResourceManager resourceManager;

        public string get(string ID)
        {
            if (resourceManager == null)
                initResources();
            try
            {
                return resourceManager.GetString(ID);
            }
            catch (Exception e)
            { System.Windows.Forms.MessageBox.Show(e.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Question); }

            // Reached only after an exception. If loading failed, resourceManager is still null,
            // so the GetString call throws and lands here, and the next get call retries the load.
            return "failed to load resource" + ID;
        }

        private void initResources()
        {
            try
            {
                Assembly asm = Assembly.UnsafeLoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\BMLP.dll");
                resourceManager = new ResourceManager("EVBERO.Properties.Resources", asm);
            }
            catch (Exception e)
            { System.Windows.Forms.MessageBox.Show(e.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Question); }
        }
    }
}
