/*
 * Optimizes the using directives of a scope, shortens type references in it, or both. Optimize
 * first resolves the containing file, then walks the tree and records each reference that resolves
 * to a type element, grouped by the qualified name of the type's namespace. Each recorded
 * reference also stores its target and whether it sits inside a skip region. When usings are
 * optimized, imports are then removed except kept namespaces and, optionally, nontrivial aliases,
 * and mandatory imports are added. Finally every recorded reference is rebound to its stored
 * target, shortened first where allowed.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public sealed class OptimizeUsings
  {
    /// <summary>
    /// Maps the qualified name of a target's containing namespace to an ArrayList of references,
    /// kept in the order they were added; types with no containing namespace go under the empty
    /// string.
    /// </summary>
    private class ReferenceCollection
    {
      private Hashtable myTable = new Hashtable();

      public ReferenceCollection()
      {
      }

      public Hashtable MyTable
      {
        get { return myTable; }
      }

      public void Add(IReference reference, ITypeElement target)
      {
        INamespace containingNamespace = target.GetContainingNamespace();
        string name = containingNamespace == null ? string.Empty : containingNamespace.QualifiedName;
        if (!myTable.ContainsKey(name))
          myTable[name] = new ArrayList();

        ((ArrayList) myTable[name]).Add(reference);
      }
    }

    private OptimizeUsings()
    {
    }

    /// <summary>
    /// User-data key that marks, on each recorded reference, whether it was found inside a skip
    /// region; ReBindReference reads it back as a bool and clears it.
    /// </summary>
    private static readonly Key ourGeneratedReferenceKey = new Key("OptimizeUsings.GeneratedReferenceKey");

    /// <summary>
    /// Turns the flag on at the first skip-region start and off only at an end region whose paired
    /// start is itself a skip region, so an ordinary region closing inside a skipped one leaves it
    /// on. Because callers pass their own parameter by ref, the flag carries over to later siblings
    /// in the same loop but never back up to the parent.
    /// </summary>
    private static void CheckForRegionToSkip(ITreeNode node, ref bool isToSkip)
    {
      // start region
      if (node is IStartRegionPreprocessorNode && IsRegionToSkip(((IStartRegionPreprocessorNode)node).Name) &&
        !isToSkip)
      {
        isToSkip = true;
      }

      if (node is IEndRegionPreprocessorNode)
      {
        if (isToSkip)
        {
          IStartRegionPreprocessorNode startRegion = ((IEndRegionPreprocessorNode)node).StartRegion;
          if (startRegion != null && IsRegionToSkip(startRegion.Name))
            isToSkip = false;
        }
      }
    }

    /// <summary>
    /// Region names are matched exactly, including case, against the SkipRegions setting.
    /// </summary>
    private static bool IsRegionToSkip(string regionName)
    {
      string[] regionNames = HighlightingSettingsManager.Instance.Settings.SkipRegions;
      foreach (string region in regionNames)
      {
        if (region == regionName)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Records a reference only if it resolves to a type element and implements IUserDataHolder.
    /// The target and skip flag are stored on the reference itself so they are still available
    /// after imports change; returns true when the reference was recorded.
    /// </summary>
    private static bool TryCollectReference(IQualifiableReference reference, ReferenceCollection collection,
      bool inGeneratedCode)
    {
      IDeclaredElement element = ((IReference)reference).Resolve();
      if ((element != null) && (element is ITypeElement) && (reference is IUserDataHolder))
      {
        ((IUserDataHolder)reference).PutData(ReferenceUtil.InProcessKey, element);
        ((IUserDataHolder)reference).PutData(ourGeneratedReferenceKey, inGeneratedCode);
        collection.Add(reference, (ITypeElement)element);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Records only unqualified references, and recurses into every child whether or not this node
    /// yielded any.
    /// </summary>
    private static void NonQualifiedReferenceCollector(ITreeNode node, ReferenceCollection collection,
      bool inGeneratedCode)
    {
      IElement element = node.ToElement();

      foreach (IReference reference in element.GetReferences())
      {
        IQualifiableReference qualifiableReference = reference as IQualifiableReference;
        if (qualifiableReference != null && !qualifiableReference.IsQualified())
          TryCollectReference(qualifiableReference, collection, inGeneratedCode);
      }

      for (ITreeNode child = node.FirstChild; (child != null); child = child.NextSibling)
      {
        CheckForRegionToSkip(child, ref inGeneratedCode);
        NonQualifiedReferenceCollector(child, collection, inGeneratedCode);
      }
    }

    /// <summary>
    /// Records qualified and unqualified bindable references alike; once any reference on a node is
    /// recorded, the subtree below that node is not searched.
    /// </summary>
    private static void QualifiedReferenceCollector(ITreeNode node, ReferenceCollection collection,
      bool inGeneratedCode)
    {
      IReference[] references = ReferenceUtil.ExtractBindableReferences(node.ToElement());
    bool found = false;
      foreach (IReference reference in references)
      {
        IQualifiableReference qualifiableReference = reference as IQualifiableReference;
        if (qualifiableReference != null && TryCollectReference(qualifiableReference, collection, inGeneratedCode))
        found = true;
      }
    if (found) return;

      for (ITreeNode child = node.FirstChild; (child != null); child = child.NextSibling)
      {
        CheckForRegionToSkip(child, ref inGeneratedCode);
        QualifiedReferenceCollector(child, collection, inGeneratedCode);
      }
    }

    /// <summary>
    /// Works recursively through nested namespace declarations. A namespace import stays if its
    /// name is in KeepImports. Any other import is treated as an alias and stays only when
    /// KeepNontrivialAlias is on and the alias differs from the symbol's short name: "X = Foo.Bar"
    /// is kept, while "Bar = Foo.Bar" is removed.
    /// </summary>
    private static void RemoveImportsFrom(ITypeAndNamespaceHolder scope)
    {
      IUsingDirective[] imports = scope.Imports;

      string[] keepImports = CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.KeepImports;
      bool keepNontrivialAlias = CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.KeepNontrivialAlias;

      foreach (IUsingDirective import in imports)
      {
	if (import is IUsingNamespaceDirective)
	{
	  string importedNamespaceName = ((IUsingNamespaceDirective) import).ImportedNamespace.QualifiedName;
	  if (Array.IndexOf(keepImports, importedNamespaceName) >= 0)
	    continue;	  
	}
	else
	{
	  IUsingAliasDirective aliasDirective = (IUsingAliasDirective) import;
	  IReferenceName importedSymbol = aliasDirective.ImportedSymbol;
	  if (keepNontrivialAlias && importedSymbol != null && aliasDirective.AliasName != importedSymbol.ShortName)
	  {
	    continue;
	  }
	}

        scope.RemoveImport(import);
      }

      INamespaceDeclaration[] namespaceDeclarations = scope.NamespaceDeclarations;
      foreach (INamespaceDeclaration namespaceDeclaration in namespaceDeclarations)
        RemoveImportsFrom(namespaceDeclaration);
    }

    /// <summary>
    /// Mandatory imports go only into the given scope, not into nested namespaces; any that cannot
    /// be created or already exist are skipped.
    /// </summary>
    private static void AddMandatoryImportsTo(ITypeAndNamespaceHolder scope)
    {
      string[] mandatoryImports = CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.MandatoryImports;

      foreach (string importNamespace in mandatoryImports)
      {
        IUsingDirective import = scope.GetManager().ElementFactory.CreateUsingDirective(importNamespace, new object[0]);

        if (import != null && !UsingUtil.CheckAlreadyExists(scope, import))
          UsingUtil.AddImportTo(scope, import);
      }
    }

    /// <summary>
    /// Returns null if the reference or its stored target is no longer valid. Both user-data keys
    /// are cleared before the target check, so no state is left on the reference after this call.
    /// Doc-comment references and references in skip regions are bound without shortening.
    /// </summary>
    private static IReference ReBindReference(IReference reference, bool shortenReferences)
    {
      if (!reference.IsValid()) return null;

      IUserDataHolder userData = (IUserDataHolder) reference;
      IDeclaredElement target = userData.GetData(ReferenceUtil.InProcessKey) as IDeclaredElement;
      // The cast relies on TryCollectReference having stored the flag for every recorded
      // reference.
      bool generatedReference = (bool)userData.GetData(ourGeneratedReferenceKey);
      Logger.Assert(target != null && (target is ITypeElement));

      userData.PutData(ReferenceUtil.InProcessKey, null);
      userData.PutData(ourGeneratedReferenceKey, null);

      if (!target.IsValid()) return null;

      if (shortenReferences && !(reference is IDocCommentReference) && !generatedReference)
      {
        IQualifiableReference qualifiableReference = reference as IQualifiableReference;
        Logger.Assert(qualifiableReference != null);
        // Only references that are qualified or have multiple names are replaced, with the
        // suggested short name, before binding.
        if (qualifiableReference.IsQualified() || qualifiableReference.HasMultipleNames)
          reference =
            ReferenceUtil.ReplaceReferenceElement(reference.GetElement(),
              ReferenceUtil.SuggestShortReferenceName((IQualifiableReference)reference, target));
      }

      return reference.BindTo(target);
    }

    /// <summary>
    /// References to types outside any namespace are rebound one by one. In every other group the
    /// first reference is rebound alone, then the rest. If more than five remain, the file is fully
    /// resolved first: with 7 references, 1 is rebound, 6 remain, the file is resolved, and then
    /// the 6 are rebound.
    /// </summary>
    private static void ReBindRegisteredReferences(ITypeAndNamespaceHolder scope, ReferenceCollection collection,
      bool shortenReferences)
    {
      foreach (string key in collection.MyTable.Keys)
      {
        ArrayList array = (ArrayList) collection.MyTable[key];
        if (key == string.Empty)
        {
          foreach (IReference reference in array)
          {
            ReBindReference(reference, shortenReferences);
          }
        }
        else
        {
          ReBindReference((IReference) array[0], shortenReferences);
          // This changes the stored list, which is acceptable because the collection lives for a
          // single Optimize call.
          array.RemoveAt(0);

          if (array.Count > 0)
          {
            if (array.Count > 5)
            {
              // Do full resolve.
              new AllNonQualifiedReferencesResolver().ProcessFile(scope.GetContainingFile());
            }

            foreach (IReference reference in array)
            {
              ReBindReference(reference, shortenReferences);
            }
          }
        }
      }
    }


    /// <summary>
    /// At least one of the two flags must be set. The qualified collector is used whenever
    /// shortening is requested or usings are left alone; only optimizing without shortening
    /// restricts collection to unqualified references.
    /// </summary>
    public static void Optimize(Psi.ITypeAndNamespaceHolder scope, bool optimizeUsings, bool shortenReferences)
    {
      Logger.Assert(optimizeUsings || shortenReferences);
      // Resolves the file while the original imports are still in place, before any targets are
      // recorded.
      new AllNonQualifiedReferencesResolver().ProcessFile(scope.GetContainingFile());

      ReferenceCollection collection = new ReferenceCollection();

      if (optimizeUsings)
      {
        if (shortenReferences)
          QualifiedReferenceCollector(scope.ToTreeNode(), collection, false);
        else
          NonQualifiedReferenceCollector(scope.ToTreeNode(), collection, false);
      }
      else
      {
        QualifiedReferenceCollector(scope.ToTreeNode(), collection, false);
      }

      // Imports change only after collection, so every stored target was resolved against the
      // original imports.
      if (optimizeUsings)
      {
        RemoveImportsFrom(scope);
        AddMandatoryImportsTo(scope);
      }

      ReBindRegisteredReferences(scope, collection, shortenReferences);
    }

    private const string SHORTEN_REFERENCES = "OptimizeUsings.ShortenReferences";

    /// <summary>
    /// Defaults to true when no global settings provider exists; in that case a value that is set
    /// is simply dropped.
    /// </summary>
    public static bool ShortenReferences
    {
      get { return GlobalSettingsProvider.Instance == null ? true : GlobalSettingsProvider.Instance.GetBoolean(SHORTEN_REFERENCES, true); }
      set { if (GlobalSettingsProvider.Instance != null) GlobalSettingsProvider.Instance.SetBoolean(SHORTEN_REFERENCES, value); }
    }
  }
}
