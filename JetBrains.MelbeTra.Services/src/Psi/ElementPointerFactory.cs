/*
 * Chooses which pointer implementation tracks a declared element. Elements with source text get a
 * SourceElementPointer, which is passed to ElementPointerManager for registration against its
 * project item. Namespaces, compiled elements, predefined functions and infos without a project
 * item get a NonSourceElementPointer, which only re-resolves through element info.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi
{
  public sealed class ElementPointerFactory
  {
    private ElementPointerFactory() {}

    public static IElementPointer CreatePointer(IDeclaredElementInfo elementInfo)
    {
      // A namespace takes the non-source path even when its info carries a project item.
      if (elementInfo.GetSymbolType() != DeclaredElementType.NAMESPACE)
      {
        IProjectItem item = elementInfo.ProjectItem;

        if (item != null)
        {
          SourceElementPointer pointer = new SourceElementPointer(elementInfo);
          ElementPointerManager.Instance.RegisterElementPointer(pointer);
          return pointer;
        }
      }

      return new NonSourceElementPointer(elementInfo);
    }

    public static IElementPointer CreatePointer(IDeclaredElement element)
    {
      IFunction fun = element as IFunction;

      if (fun != null && fun.IsPredefined)
        return new NonSourceElementPointer(element);

      if (element is ICompiledElement)
        return new NonSourceElementPointer(element);

      if (element is INamespace)
        return new NonSourceElementPointer(element);

      SourceElementPointer pointer = new SourceElementPointer(element);
      ElementPointerManager.Instance.RegisterElementPointer(pointer);
      return pointer;
    }
  }
}
