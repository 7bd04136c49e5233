/*
 * Provides shared helpers: loading images from this assembly's resources, and loading an assembly
 * by reading a file's bytes and passing them to Assembly.Load, so the file stream is closed before
 * the assembly is loaded.
 */
using System;
using System.Reflection;

using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;

using JetBrains.MacrosEditor.CodeStructure;
using System.IO;
using System.Drawing;

namespace JetBrains.MacrosEditor
{
	class Util
	{		
    static public Image LoadImage(string imageName)
    {
      return ResourceLoader.GetImage(imageName, Assembly.GetExecutingAssembly());
    }

    #region Assembly

    /// <summary>
    /// Any failure, such as a missing file or bytes that are not a valid assembly, is logged with
    /// the path and returns null.
    /// </summary>
    static public Assembly LoadAssembly(string path)
    {
      try
      {
        byte[] buffer = null;
        using(FileStream stream = new FileStream(path,FileMode.Open,FileAccess.Read))
        {
          buffer = new byte[stream.Length];
          stream.Read(buffer,0,(int)stream.Length);
          stream.Close();
        }

        if(buffer!=null)
        {
          Assembly asm = System.Reflection.Assembly.Load(buffer);
		      return asm;
        }
      }
      catch(Exception)
      {
        Logger.LogMessage("Exception in MacrosEditor while loading assembly from "+path);
      }
      return null;
    }
    #endregion
  }
}
