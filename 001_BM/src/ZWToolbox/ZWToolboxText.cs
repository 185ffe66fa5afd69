/*
 * Looks up localized strings in a resource set inside _ZWToolboxLP.dll beside the assembly. The
 * static ResourceManager is created on the first lookup and shared by every instance, so the
 * static Get and the instance get read the same resources.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Library;

namespace ZWToolbox
{
    class ZWToolboxText : ITextProvider
    {
        static ResourceManager resourceManager;

        public static string Get(string ID)
        {

            ZWToolboxText instance = new ZWToolboxText();
            return instance.get(ID);
        }

        public string get(string ID)
        {
            // If an earlier load failed, the field is still null, so each later call tries to load
            // again.
            if (resourceManager == null) initResources();

            try
            {
                return resourceManager.GetString(ID);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Question);
            }

            // Reached only after an exception has been shown. The ID is appended directly, so ID
            // "X" gives "failed to load resourceX".
            return "failed to load resource" + ID;
        }

        private void initResources()
        {
            try
            {
                var assemblyName = ZWToolboxApp.Path() + "\\_ZWToolboxLP.dll";
                var assembly = Assembly.UnsafeLoadFrom(assemblyName);
                resourceManager = new ResourceManager("LP.Properties.Resources", assembly);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Question);
            }
        }
    }
}
