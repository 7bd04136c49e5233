namespace JetBrains.MelbeTra.Util.MetaData
{
  /// <summary>
  /// An assembly's type infos by TypeDef token (MDAssembly picks the array or the hash map).
  /// </summary>
  internal interface ITypeInfoMap
  {
    MDTypeInfo this[uint mdToken] { get; set; }
  }
}
