/*
 * Runs the unqualified-reference resolve pass as a highlighting stage and records which using
 * directives actually supply a resolved type or namespace. Each reference is first resolved and
 * cached by the base class, and only then matched against symbol-table entries that came in
 * through a using. The recorded set persists across visits until Clear empties it, and
 * IsUsingDirectiveUsed queries it.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  internal class SmartResolver : AllNonQualifiedReferencesResolver, IHighlightingStage
  {
    private readonly IHighlighter myHighlighter;

    public SmartResolver(IHighlighter highlighter)
    {
      myHighlighter = highlighter;
    }

    public void Clear()
    {
      myUsedUsings.Clear();
    }

    public Key Key
    {
      get { return null; }
    }

    private HashSet myUsedUsings = new HashSet();

    // smart using highlighning
    internal bool IsUsingDirectiveUsed(IUsingDirective directive)
    {
      return myUsedUsings.Contains(directive);
    }

    public override bool ProcessingIsFinished
    {
      get
      {
        // A raised interrupt flag aborts the whole pass by exception instead of letting it finish
        // normally.
        if (myHighlighter.InterruptFlag)
          throw new ProcessCancelledException();
        return base.ProcessingIsFinished;
      }
    }

    protected override void VisitQualifiableReference(IQualifiableReference reference)
    {
      base.VisitQualifiableReference(reference);
      // Reads the element the base call just cached; an unresolved reference yields null and is
      // skipped.
      IDeclaredElement declaredElement = myCache[reference] as IDeclaredElement;
      if (declaredElement is ITypeElement || declaredElement is INamespace)
      {
        ISymbolTable symbols = reference is IInternalReference
          ? ((IInternalReference)reference).AdaptedSymbolTable(Symbols)
          : Symbols;

        foreach (ISymbolInfo symbolInfo in symbols.GetAllSymbolInfos(reference.GetName()))
        {
          if (symbolInfo.Using != null && symbolInfo.GetDeclaredElement() == declaredElement)
          {
            myUsedUsings.Add(symbolInfo.Using);
            // Stops at the first match, so each reference marks at most one directive.
            return;
          }
        }
      }
    }

    public IElement[] RehighlightedElements
    {
      get { return EmptyArray.ELEMENT; }
    }
  }
}
