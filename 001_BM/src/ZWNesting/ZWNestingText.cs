/*
 * Looks up localized strings by id from a resource set in _ZWNestingLP.dll beside the running
 * assembly. The ResourceManager is created on first use and shared through a static field; load or
 * lookup errors are shown in a message box and a fallback text is returned.
 */
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System;

namespace ZWNesting
{
  class ZWNestingText
  {
    private static ResourceManager resourceManager;
    static private string Get(string ID)
    {
      ZWNestingText text = new ZWNestingText();
      return text.get(ID);
    }
    string get(string ID)
    {
      // If loading failed earlier the field is still null, so loading is tried again on every
      // call.
      if (resourceManager == null)
      {
        initResources();
      }
      try
      {
        // With no ResourceManager this throws, which lands in the catch below and ends in the
        // fallback text.
        return resourceManager.GetString(ID);
      }
      catch (Exception e)
      {
        MessageBox.Show(e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Question);
      }
      // Reached only after an exception; for id "X" the result is "failed to load resourceX", with
      // no space.
      return "failed to load resource" + ID;
    }

    private void initResources()
    {
      try
      {
        Assembly localizationAssembly = Assembly.UnsafeLoadFrom(ZWNestingApp.Path()+"\\_ZWNestingLP.dll");
        resourceManager = new ResourceManager("LP.Properties.Resources", localizationAssembly);
      }
      catch (Exception e)
      {
        MessageBox.Show(e.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Question);
      }
    }
  }
}
