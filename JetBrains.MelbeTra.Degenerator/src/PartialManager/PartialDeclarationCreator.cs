using System;
using System.Collections.Generic;
using System.Text;

using JetBrains.MelbeTra.Degenerator.FileChanges;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Degenerator.PartialManager {
public partial class PartialDeclarationCreator {
  private readonly String myModifiers;
  private StringBuilder myAttributes = new StringBuilder();
  private String myInstanceType;
  private String myName;
  private String myTypeParameters;
  private List<String> myConstraints = new List<String>();
  private List<String> myBaseInterfaces = new List<String>();
  private StringBuilder myUsings = new StringBuilder();
  private PasteBodyAfterChange myPasteChange;

  /// <summary>
  /// Builds one merged declaration from the first partial part seen; later parts join through
  /// AppendPartialDeclaration. The three changes queued here all act on this part's file and wait
  /// on the same body collector.
  /// </summary>
  public PartialDeclarationCreator(FileChangeManagerAdapter adapter, IClassLikeDeclaration decl) {
    ITypeElement elem = decl.DeclaredElement;
    // Counts every part, this one included, so the body collector knows how many other bodies to
    // wait for.
    int partialCount = elem.GetDeclarations().Length;
    switch(((IModifiersOwner) elem).GetAccessRights()) {
      case AccessRights.PUBLIC:
        myModifiers = " public "; break;
      case AccessRights.INTERNAL:
        myModifiers = " internal "; break;
      case AccessRights.PROTECTED:
        myModifiers = " protected "; break;
    }

    // Access rights other than the three above leave myModifiers null, so a marker comment is
    // emitted in their place.
    if (myModifiers == null) {
      Logger.LogExceptionSilently(new ArgumentException("Unexpected access Right found {0}"));
      myModifiers = "/* undefined modifier */";
    }

    myPasteChange = new PasteBodyAfterChange(decl, partialCount);
    // Must run before any change reads the collected state, since the header and usings are built
    // from these fields.
    AppendPartialDeclarationInternal(decl);
    myUsingsCopied = true;
    adapter.AppendOffsetAfterChange(myPasteChange);
    adapter.AppendOffsetAfterChange(new PutNonPatrialDeclarationAfterChange(decl, this, myPasteChange));
    adapter.AppendOffsetAfterChange(new PutUsingsAfterAction(decl, this, myPasteChange));

  }

  /// <summary>
  /// Each extra part is removed from its file in whole, and its body is handed to the shared
  /// collector.
  /// </summary>
  public void AppendPartialDeclaration(FileChangeManagerAdapter adapter, IClassLikeDeclaration decl) {
    AppendPartialDeclarationInternal(decl);
    adapter.AppendOffsetAfterChange(new RemoveClassDeclarationAfterChange(decl));
    adapter.AppendOffsetAfterChange(new CopyRemoveBodyAfterAction(decl, myPasteChange));
  }


  /// <summary>
  /// Called once per part: attributes, base types, constraints and usings pile up across parts,
  /// while the name, type parameters and kind are just overwritten each time.
  /// </summary>
  private void AppendPartialDeclarationInternal(IClassLikeDeclaration declaration) {
    Logger.Assert(declaration.IsPartial, "IsPartial");
    IClassLikeDeclarationNode node = (IClassLikeDeclarationNode) declaration.ToTreeNode();
    myName = node.NameIdentifier.GetText();
    CollectAttributes(declaration.Attributes);
    CollectInstanceType(declaration);
    CollectSuperTypes(declaration);
    CollectTypeParameters(declaration);
    CollectUsings(declaration);
  }

  /// <summary>
  /// Yields the header text, e.g. attributes, " public ", "class ", "Foo", "&lt;T&gt;", " : IA, IB",
  /// " where T : IA". There is no "partial" keyword, and nothing is added for a part without base
  /// types.
  /// </summary>
  public StringBuilder CreateClassDeclaration() {
    StringBuilder result = new StringBuilder();
    {
      result.Append(myAttributes);
      result.AppendLine();
      result.Append(myModifiers);
      result.Append(myInstanceType);
      result.Append(myName);
      result.Append(myTypeParameters);
      if (myBaseInterfaces.Count > 0) {
        result.Append(" : ");
        bool afterFirst = true;
        foreach(String baseType in myBaseInterfaces) {
          if (!afterFirst)
            result.Append(", ");
          else
            afterFirst = false;
          result.Append(baseType);
        }
      }
      foreach(String constraint in myConstraints) {
        result.Append(' ');
        result.Append(constraint);
      }
    }
    return result;
  }

  public StringBuilder CreateAllUsingsList() {
    return myUsings;
  }

  /// <summary>
  /// Walks out from the innermost namespace to the file, gathering every using on the way.
  /// </summary>
  public void CollectUsings(IClassLikeDeclaration declaration) {
    ICSharpElement elem = declaration;
    ICSharpElement nsDecl = declaration.GetContainingNamespaceDeclaration();
    while (nsDecl != null) {
      INamespaceDeclaration innsDecl = (INamespaceDeclaration) nsDecl;
      foreach(IUsingDirective usingDirective in innsDecl.Imports) {
        CollectUsing(usingDirective);
      }
      elem = nsDecl;
      nsDecl = innsDecl.ContainingNamespace;
    }

    // elem is now the outermost namespace, or the declaration itself if it has none; both lead to
    // the same file.
    ICSharpFile file = (ICSharpFile) elem.GetContainingFile();
    foreach(IUsingDirective usingDirective in file.Imports) {
      CollectUsing(usingDirective);
    }
  }

  /// <summary>
  /// A using is copied once: not when the first part's file has it already (it keeps its own
  /// usings), nor when it imports a namespace the mappings remove (System.Collections.Generic).
  /// </summary>
  private void CollectUsing(IUsingDirective usingDirective) {
    string text = usingDirective.GetText();
    string name = text.Substring("using".Length).TrimEnd(';').Trim();
    if (myUsingTexts.Contains(text) || TypeMappingManager.Instance.RemoveNamespaceUsing(name))
      return;
    myUsingTexts.Add(text);
    if (myUsingsCopied)
      myUsings.AppendLine(text);
  }

  private readonly List<string> myUsingTexts = new List<string>();
  private bool myUsingsCopied = false;

  /// <summary>
  /// Any other declaration kind leaves the previous value, or null if none was set.
  /// </summary>
  private void CollectInstanceType(IClassLikeDeclaration declaration) {
    if (declaration is IClassDeclaration) {
      myInstanceType = "class ";
    } else if (declaration is IStructDeclaration) {
      myInstanceType= "struct ";
    }
  }


  /// <summary>
  /// The type parameter list as written, and each "where" clause once.
  /// </summary>
  private void CollectTypeParameters(IClassLikeDeclaration declaration) {
    ITypeParameter[] typeParameters = declaration.DeclaredElement.TypeParameters;
    if (typeParameters.Length > 0)
      myTypeParameters = ((ITreeNode) typeParameters[0]).Parent.GetText();
    for (ITreeNode child = declaration.ToTreeNode().FirstChild; child != null; child = child.NextSibling) {
      if (child is ITypeParameterConstraintsClause && !myConstraints.Contains(child.GetText()))
        myConstraints.Add(child.GetText());
    }
  }

  /// <summary>
  /// Each attribute text is wrapped in its own brackets on a line of its own.
  /// </summary>
  private void CollectAttributes(IAttribute[] attributes) {
    foreach(IAttribute attribute in attributes) {
      myAttributes.Append('[');
      myAttributes.Append(attribute.GetText());
      myAttributes.Append(']');
      myAttributes.AppendLine();
    }
  }
}
}
