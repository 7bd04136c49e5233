namespace JetBrains.VSAddin
{
  /// <summary>
  /// The Visual Studio package of an add-in built on AbstractAddIn (IAddInDescriptor.AddInPackage):
  /// the host lists the product through the interfaces its subclass implements.
  /// </summary>
  public abstract class PackageBase
  {
  }
}
