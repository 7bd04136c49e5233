namespace MelbeTra
{
  /// <summary>
  /// Build identity constants; being const, their values are compiled into every assembly that
  /// reads them.
  /// </summary>
  internal class ProductInformation
  {
    public const string Product = "Melbetra";
    public const string Copyright = "Copyright © 2003-2007 JetBrains s.r.o. All rights reserved.";
    public const string Company = "JetBrains s.r.o.";
    public const string Configuration = "Visual Studio 2005";
    public const string Version = "2.5.376.1";
    public const string FileVersion = "2.5.376.1";
  }
}
