/*
 * Supplies UI strings by ID from the resources of GMLP.dll, which is loaded on first use from the
 * folder of the running assembly. Load or lookup failures show a message box and yield a
 * placeholder text instead of throwing.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using System.IO;


namespace GM
{
    class GMText : Library.ITextProvider
    {

        /// <summary>
        /// Shared by all instances and filled lazily by initResources on the first get.
        /// </summary>
        static private ResourceManager resourceManager = null;

        public string get(string ID)
        {
            if (resourceManager == null)
            {
                initResources();
            }

            try
            {
                // If loading failed, the manager is still null and this throws. The message is
                // then shown and the fallback string below is returned, and the next get tries
                // loading again.
                return resourceManager.GetString(ID);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Question);
            }
            return "failed to load resource" + ID;
        }

        private void initResources()
        {
            try
            {
                Assembly assembly = Assembly.UnsafeLoadFrom(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\GMLP.dll");
                resourceManager = new ResourceManager("LP.Properties.Resources", assembly);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Question);
            }
        }
    }

}
