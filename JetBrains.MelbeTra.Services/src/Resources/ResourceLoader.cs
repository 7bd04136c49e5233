/*
 * Loads images, icons, strings and raw streams embedded as manifest resources, mostly from the
 * assembly that contains this class, and caches images and icons in two static Hashtables. The
 * static constructor sets up the caches, that assembly and a ResourceManager before any member
 * runs. Images from other assemblies are located through FindResourceName and share the image
 * cache under a key that includes the assembly's full name.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Resources
{
  public class ResourceLoader
  {
    private const string NO_RESOURCES = "No resources loaded";
    private static Assembly ourResourceAssembly;
    private static ResourceManager ourResourceManager;

    /// <summary>
    /// The caches are created before the try, so they exist even when the assembly or
    /// ResourceManager fails to load; then the error is only logged and ourResourceManager stays
    /// null, which GetString reports as NO_RESOURCES.
    /// </summary>
    static ResourceLoader()
    {
      myImagesCache = new Hashtable();
      myIconsCache = new Hashtable();
      try
      {
        ourResourceAssembly = Assembly.GetExecutingAssembly();
        ourResourceManager = new ResourceManager("JetBrains.resources.Resources", ourResourceAssembly);
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    public static Image GetImage(string imageName)
    {
      Image image = myImagesCache[imageName] as Image;
      if (image == null)
      {
        // Own resources are found by the fixed prefix plus the name, e.g. "Open.png" reads
        // "JetBrains.resources.icons.Open.png"; the image is cached so later calls skip the
        // stream.
        image = Image.FromStream(ourResourceAssembly.GetManifestResourceStream("JetBrains.resources.icons." + imageName));
        myImagesCache[imageName] = image;
      }
      return image;
    }

    public static bool HasImage(string imageName)
    {
      Image image = myImagesCache[imageName] as Image;
      if (image != null)
        return true;
      // Opens the stream only to test that it exists and closes it at once; a hit found this way
      // is not cached.
      Stream stream = ourResourceAssembly.GetManifestResourceStream("JetBrains.resources.icons." + imageName);
      if (stream == null)
        return false;
      stream.Close();
      return true;
    }

    /// <summary>
    /// An image embedded in another assembly, under a resource name that is the image name or ends
    /// with "." and the image name (its folder prefix, whatever the assembly chose); cached like the
    /// others. A name that is not found gives null.
    /// </summary>
    public static Image GetImage(string imageName, Assembly assembly)
    {
      // Prefixing the assembly's full name keeps equal image names from different assemblies apart
      // in the shared cache.
      string key = assembly.FullName + "/" + imageName;
      Image image = myImagesCache[key] as Image;
      if (image == null)
      {
        string resourceName = FindResourceName(imageName, assembly);
        if (resourceName == null)
          return null;
        image = Image.FromStream(assembly.GetManifestResourceStream(resourceName));
        myImagesCache[key] = image;
      }
      return image;
    }

    public static bool HasImage(string imageName, Assembly assembly)
    {
      return FindResourceName(imageName, assembly) != null;
    }

    private static string FindResourceName(string imageName, Assembly assembly)
    {
      // Returns the first match in the order the assembly lists its resources; "Open.png" matches
      // "X.icons.Open.png" but not "X.icons.FileOpen.png", because the suffix must start with a
      // dot.
      foreach (string name in assembly.GetManifestResourceNames())
        if (name == imageName || name.EndsWith("." + imageName))
          return name;
      return null;
    }

    public static Icon GetIcon(string iconName)
    {
      // Icons have their own cache, so an icon and an image with the same name are loaded and
      // cached separately.
      Icon icon = (Icon) myIconsCache[iconName];
      if (icon == null)
      {
        icon = new Icon(ourResourceAssembly.GetManifestResourceStream("JetBrains.resources.icons." + iconName));
        myIconsCache[iconName] = icon;
      }
      return icon;
    }

    /// <summary>
    /// The product icon of the dialogs; null (the default icon) when none is embedded.
    /// </summary>
    public static Icon ProductIcon
    {
      // HasImage checks the same icons prefix that GetIcon reads from, so a true result means the
      // load will find a stream.
      get { return HasImage("Product.ico") ? GetIcon("Product.ico") : null; }
    }

    public static string GetString(string id)
    {
      if (ourResourceManager != null)
        return ourResourceManager.GetString(id);
      return NO_RESOURCES;
    }

    public static Stream GetFileAsStream(string fileName)
    {
      // Unlike images and icons, files are looked up under "JetBrains.resources." without the
      // icons folder, and the stream is not cached.
      return ourResourceAssembly.GetManifestResourceStream("JetBrains.resources." + fileName);
    }

    // cache
    static Hashtable myImagesCache;
    /// <summary>
    /// Entries are only ever added, never removed, so each loaded image and icon stays cached for
    /// the life of the process.
    /// </summary>
    static Hashtable myIconsCache;
  }
}
