using System;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Display names of the kinds of code element ("class", "method", ...), as the create-from-usage
  /// quick fixes show them. The text comes from the product's string table.
  /// </summary>
  public sealed class PsiMessages
  {
    private PsiMessages()
    {
    }

    public static string GetClass()
    {
      return ResourceLoader.GetString("IDS_CLASS");
    }

    public static string GetConstructor()
    {
      return ResourceLoader.GetString("IDS_CONSTRUCTOR");
    }

    public static string GetField()
    {
      return ResourceLoader.GetString("IDS_FIELD");
    }

    public static string GetLocalVariable()
    {
      return ResourceLoader.GetString("IDS_LOCAL_VARIABLE");
    }

    public static string GetMethod()
    {
      return ResourceLoader.GetString("IDS_METHOD");
    }

    public static string GetProperty()
    {
      return ResourceLoader.GetString("IDS_PROPERTY");
    }
  }
}
