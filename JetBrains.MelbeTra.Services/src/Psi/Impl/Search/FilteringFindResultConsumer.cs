/*
 * Wraps another find-result consumer and drops type elements that do not match the derived-type
 * kind asked for in a search pattern. The constructor picks one of three static predicates once,
 * and AddOccurrence applies it before forwarding. Items that are not type elements are always
 * forwarded. GetResults reads straight through to the wrapped consumer.
 */
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  internal class FilteringFindResultConsumer : IFindResultConsumer
  {
    private delegate bool Filter(ITypeElement element);

    private static bool None(ITypeElement element)
    {
      return true;
    }

    private static bool Interface(ITypeElement element)
    {
      return element.GetElementType() == DeclaredElementType.INTERFACE;
    }

    private static bool ClassAndStruct(ITypeElement element)
    {
      return !(element.GetElementType() == DeclaredElementType.INTERFACE);
    }

    private Filter      myFilter;
    private IFindResultConsumer myConsumer;

    public FilteringFindResultConsumer(SearchPattern pattern, IFindResultConsumer consumer)
    {
      myConsumer = consumer;
      // Only the derived-type bits of the pattern are compared. Any other masked value, zero
      // included, falls to default and lets every type through.
      switch(pattern & SearchPattern.FIND_DERIVED_TYPES)
      {
        case SearchPattern.FIND_DERIVED_INTERFACES:
          myFilter = Interface;
          break;
        case SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS:
          myFilter = ClassAndStruct;
          break;
        default:
          myFilter = None;
          break;
      }
    }

    #region IFindResultConsumer Members

    public bool AddOccurrence(object item)
    {
      ITypeElement typeElement = item as ITypeElement;
      if(typeElement == null || myFilter(typeElement))
      {
        myConsumer.AddOccurrence(item);
      }
      // Returns false whatever the wrapped consumer answered. The search helpers stop only when
      // AddOccurrence returns true, so this wrapper never ends a search early.
      return false;
    }

    public object[] GetResults()
    {
      return myConsumer.GetResults();
    }

    #endregion
  }
}
