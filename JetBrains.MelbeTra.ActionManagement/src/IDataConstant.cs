namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// A key under which a data context holds a datum: a DataConstant&lt;T&gt; (typed, and joined to
  /// the core's string id of the same datum where there is one) or a DataConstant of a type.
  /// </summary>
  public interface IDataConstant
  {
  }
}
