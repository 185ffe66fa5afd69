/*
 * Gives the folder of the running assembly, where companion files such as the localization library
 * sit.
 */
using System.IO;
using Library;
using System.Reflection;
using License;

namespace ZWNesting
{
  public class ZWNestingApp
  {
    public static string Path()
    {
      return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
    }
  }
}
