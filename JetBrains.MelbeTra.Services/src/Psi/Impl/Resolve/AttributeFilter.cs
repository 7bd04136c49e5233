/*
 * Accepts only classes that derive from the solution's predefined Attribute type and reports
 * IS_NOT_ATTRIBUTE otherwise; one shared instance is used.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class AttributeFilter : SimpleSymbolFilter
  {
    public static readonly AttributeFilter INSTANCE = new AttributeFilter();

    private AttributeFilter()
    {
    }

    public override bool Accepts(ISymbolInfo info)
    {
      DeclaredElementType type = info.GetSymbolType();
      // Anything other than a class is rejected before its element is fetched.
      if (type != DeclaredElementType.CLASS)
        return false;
      
      IClass cls = (IClass) info.GetDeclaredElement();
      // A missing declared element is rejected; the Attribute type comes from the same solution as
      // the candidate class.
      return cls != null && cls.IsSubtypeOf(Predefined.GetInstance(cls.GetManager().Solution).Type.Attribute.GetTypeElement());
    }

    public override ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.IS_NOT_ATTRIBUTE;
      }
    }
  }
}
