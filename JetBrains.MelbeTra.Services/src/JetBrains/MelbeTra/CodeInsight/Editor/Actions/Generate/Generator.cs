/*
 * Base for generators that insert member declarations into a class or struct at the caret.
 * Generate runs under a write lock and asks the user to choose from FilterMembers; a cancel stops
 * it there. When a description is given, it also wraps the changes in one undoable command. Before
 * the subclass's Generate(HashSet) adds declarations, RememberAnchor picks where they go. That is
 * either the member declaration at the caret or a placeholder method typed into the document.
 * AddDeclaration replaces that placeholder on first use, and ClearAnchor removes it when nothing
 * was added.
 */
using System.IO;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.CodeInsight.CodeCompletion;
using JetBrains.UI.RichText;

#pragma warning disable 219

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate {
  public abstract class Generator {
    private IElementFactory myFactory;
    private IMemberOwnerDeclaration myTypeDeclaration;
    private IEditor myEditor;

    /// <summary>
    /// Placeholder node that the first AddDeclaration replaces; null when an existing member serves
    /// as the anchor.
    /// </summary>
    private ITreeNode myTreeAnchor;
    /// <summary>
    /// Each new declaration is inserted before this one and then becomes the anchor, so successive
    /// declarations appear in reverse order of adding.
    /// </summary>
    private ITypeMemberDeclaration myAnchorDeclaration;
    /// <summary>
    /// Filled by the user-choice handler through its out parameter.
    /// </summary>
    protected string myAccessRightsString;

    protected Generator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) {
      CodeInsightUtil.Assert(editor != null);
      myTypeDeclaration = typeDeclaration;
      myEditor = editor;
      myFactory = myTypeDeclaration.GetManager().ElementFactory;
    }

    /// <summary>
    /// Delegates are skipped up to their enclosing type. Returns null for a null anchor and for
    /// anything other than a class or struct.
    /// </summary>
    public static IMemberOwnerDeclaration GetClassOrStructDeclaration(ITreeNode anchor)
    {
      if(anchor == null) return null;

      ITypeDeclaration typeDeclaration = anchor.ToElement().GetContainingTypeDeclaration();
      if (typeDeclaration is IDelegate) {
        typeDeclaration = typeDeclaration.GetContainingTypeDeclaration();
      }

      if (typeDeclaration is IClassDeclaration || typeDeclaration is IStructDeclaration)
        return (IMemberOwnerDeclaration)typeDeclaration;

      return null;
    }
    
    public virtual bool IsApplicable() {
      return FilterMembers().Length > 0;
    }

    public void Generate(int offset, UserChoiceHandler userChoice, string actionDescription) {
      using (WriteLockCookie.Create()) {
        // A command is opened only when a description is given.
        CommandProcessor cp = (actionDescription == null) ? null : CommandProcessor.Instance;
      
        bool canceled = false;
        IDeclaredElement[] members = FilterMembers();
        int[] indices = UserChoice(userChoice, members, ref canceled);
        if (canceled) {
          return;
        }
        try {
          if (cp != null) {
            cp.BeginCommand(actionDescription);
          }
          // Indices refer to positions in the members array returned by FilterMembers.
          HashSet set = new HashSet(indices);
          if (WillGenerate(set)) {
            BeforeGenerate(offset);
            // RememberAnchor must run before Generate(set), because AddDeclaration depends on the
            // anchor fields it sets.
            RememberAnchor(offset);
            Generate(set);
            ClearAnchor();
          }
        }
        finally {
          if (cp != null) {
            cp.EndCommand();
          }
        }
      }
    }
    
    protected abstract IDeclaredElement[] FilterMembers();

    protected virtual void BeforeGenerate(int offset) {}

    protected virtual int[] UserChoice(UserChoiceHandler userChoice,
                                       IDeclaredElement[] members,
                                       ref bool canceled) {
      return userChoice(members, out myAccessRightsString, ref canceled);
    }

    protected virtual bool WillGenerate(HashSet indices) {
      return indices.Count > 0;
    }
    
    protected abstract void Generate(HashSet indices);

    protected IElementFactory Factory {
      get {
        return myFactory;
      }
    }

    protected IMemberOwnerDeclaration TypeDeclaration {
      get {
        return myTypeDeclaration;
      }
    }

    protected IEditor Editor {
      get {
        return myEditor;
      }
    }

    /// <summary>
    /// Assumes the declaration is a class or a struct; anything else fails the IStruct cast.
    /// </summary>
    protected IField[] Fields() {
      IClass c = myTypeDeclaration.DeclaredElement as IClass;
      if (c == null) {
        return ((IStruct)myTypeDeclaration.DeclaredElement).Fields;
      }
      return c.Fields;
    }

    /// <summary>
    /// Takes the field's canonical name and returns the longest suggestion, with the earliest kept
    /// on ties. With no suggestions it returns the canonical name itself.
    /// </summary>
    protected static string EntityName(IField field, NamingEntityKind entityKind) {
      string name = NamingUtil.GetCanonicalForm(new Name(field.ShortName), NamingEntityKind.Field).ToString();
      Name[] suggestions = NamingUtil.SuggestVariableNames(name, entityKind, string.Empty);

      Name result = suggestions.Length == 0 ? new Name(name) : suggestions[0];

      foreach (Name n in suggestions) {
        if(result.ToString().Length < n.ToString().Length) {
          result = n;
        }
      }

      return result.ToString();
    }

    protected static string Escape(string name) {
      if(CSharpLexer.IsKeyword(name)) {
        name = "@" + name;
      }
      return name;
    }

    protected void CreateAndAddDeclaration(string formatString, object[] parameters) {
      ITypeMemberDeclaration declaration;

      declaration = Factory.CreateTypeMemberDeclaration(formatString, parameters);
      
      AddDeclaration(declaration);
    }

    protected ITypeMemberDeclaration AddDeclaration(ITypeMemberDeclaration declaration)
    {
      if (myAnchorDeclaration == null)
      {
        using(WriteLockCookie.Create()) {
          // The marker lets the declaration be found again after replacement and formatting, which
          // may give it a different tree node.
          TreeNodeMarker declMarker = new TreeNodeMarker("decl");
          declMarker.Mark(declaration.ToTreeNode());

          IMultipleDeclarationMemberNode multipleMemberDecl = declaration.ToTreeNode() as IMultipleDeclarationMemberNode;

          // A member from a multiple declaration is inserted through its whole multiple
          // declaration.
          ITreeNode newTreeAnchor = declaration is IMultipleDeclarationMemberNode? multipleMemberDecl.MultipleDeclaration : declaration.ToTreeNode();

          newTreeAnchor = ModifyUtil.ReplaceChild(myTreeAnchor, newTreeAnchor);

          CodeFormatter.Format(newTreeAnchor, CodeFormatter.GENERATOR_PROFILE);

          ITreeNode markedNode = declMarker.FindMarkedNode(newTreeAnchor);

          declMarker.Unmark(markedNode);

          myAnchorDeclaration = (ITypeMemberDeclaration) markedNode.ToElement();
        }
      }
      else
      {
        myAnchorDeclaration = myTypeDeclaration.AddTypeMemberDeclarationBefore(declaration, myAnchorDeclaration);
      }
      return myAnchorDeclaration;
    }

    /// <summary>
    /// Removes the placeholder only when no declaration replaced it.
    /// </summary>
    private void ClearAnchor() {
      if (myAnchorDeclaration == null) {
        using(WriteLockCookie.Create()) {
          ModifyUtil.DeleteChild(myTreeAnchor);
        }
      }
    }

    protected void RememberAnchor(int offset) {
      CodeInsightUtil.Assert(myEditor != null);

      IMemberOwnerDeclarationNode typeDeclarationNode = (IMemberOwnerDeclarationNode) myTypeDeclaration.ToTreeNode();
      ITokenNode intoken = typeDeclarationNode.FindTokenBefore(offset);
      ITypeMemberDeclaration contextTypeMemberDeclaration = intoken.ToElement().GetContainingTypeMemberDeclaration();
      // A caret inside another member reuses that member as the anchor and inserts no placeholder.
      if (contextTypeMemberDeclaration != null && contextTypeMemberDeclaration != myTypeDeclaration as ITypeMemberDeclaration) {
        myTreeAnchor = null;
        myAnchorDeclaration = contextTypeMemberDeclaration;
        return;
      }

      PsiManager manager = myTypeDeclaration.GetManager();
      IClassBodyNode typeDeclarationBodyNode = typeDeclarationNode.Body as IClassBodyNode;
      CodeInsightUtil.Assert(typeDeclarationBodyNode != null);
      int typeDeclarationBodyStartOffset = typeDeclarationBodyNode.GetStartOffset();
      // A body without an opening brace is replaced by the empty body of a parsed "class Dummy
      // {}".
      if (typeDeclarationBodyNode.LBrace == null) {
        typeDeclarationBodyNode = typeDeclarationNode.SetBody(
          ((IClassDeclarationNode)manager.ElementFactory.CreateTypeMemberDeclaration("class Dummy {}").ToTreeNode()).Body) as IClassBodyNode;
      }
      
      // A caret at or before the body start is moved to the body's end.
      if (offset <= typeDeclarationBodyStartOffset) {
        offset = typeDeclarationBodyStartOffset + typeDeclarationBodyNode.GetLength();
        intoken = typeDeclarationNode.FindTokenBefore(offset);
      }
      else {
        // Otherwise it steps back token by token until it reaches a token whose parent is the
        // body.
        while (intoken.Parent != typeDeclarationBodyNode) {
          if (offset <= typeDeclarationBodyStartOffset)
            break;
            
          offset = intoken.GetStartOffset();
          intoken = intoken.GetPrevToken();
        }
      }
      
      // Steps back until the next previous token would start at or before the body start, so the
      // token ends as the opening brace or the first token after it.
      while (intoken.GetTokenType() != CSharpTokenType.LBRACE) {
        ITokenNode prev = intoken.GetPrevToken();
        if (prev.GetStartOffset() <= typeDeclarationBodyStartOffset)
          break;
          
        intoken = prev;
      }
      
      CodeInsightUtil.Assert(intoken != null);
      CodeInsightUtil.Assert(intoken.Parent == typeDeclarationBodyNode);
      
      offset = intoken.GetStartOffset();

      if (offset == typeDeclarationBodyStartOffset && intoken.GetTokenType() != CSharpTokenType.LBRACE)
        offset++;

      int startOffset = typeDeclarationNode.GetStartOffset();
      // The placeholder goes right after an opening brace, or else before the chosen token.
      myEditor.Document.InsertText(intoken.GetTokenType() == CSharpTokenType.LBRACE ? offset + intoken.GetLength() : offset, "void @__(){}");

      IProjectItem projectItem = myEditor.Document.ProjectItem;
      // The text edit only reaches the syntax tree after the commit, so the type declaration is
      // looked up again one offset past its unchanged start.
      manager.Commit(projectItem);
      IElement element = manager.GetPsiFile(projectItem).ToTreeNode().FindNodeAt(new TextRange(startOffset + 1)).ToElement();

      myTypeDeclaration = (IMemberOwnerDeclaration)element.GetContainingTypeDeclaration();
      contextTypeMemberDeclaration = null;
      foreach (ITypeMemberDeclaration typeMemberDeclaration in myTypeDeclaration.MemberDeclarations) {
        // The '@' escape is not part of the declared name, so the placeholder is found as "__".
        if (typeMemberDeclaration.DeclaredName == "__") {
          contextTypeMemberDeclaration = typeMemberDeclaration;
          break;
        }
      }
      CodeInsightUtil.Assert(contextTypeMemberDeclaration != null);
        
      myAnchorDeclaration = null;

      myTreeAnchor = contextTypeMemberDeclaration.ToTreeNode();
    }
  }
}
