/*
 * Offers two completion choices that write code beyond the identifier being completed.
 * CreateDelegateLookupItem writes "new D(Name)", adds a private stub method after the enclosing
 * member, and links both name occurrences in a live template. CreateLocalVariableLookupItem writes
 * "out name", inserts a declaration of the stored type before the enclosing statement, and links
 * the argument and the declared name the same way. Both commit the document to the PSI before they
 * read the syntax tree. They use range markers or persistent data to find positions again after
 * the tree has been edited.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
  using System;
  using System.Drawing;
  
  using JetBrains.MelbeTra.Actions;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.Editor.RangeMarkers;
  using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
  using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Util;
  using Key = JetBrains.MelbeTra.Util.Key;
  using JetBrains.UI.RichText;
  using JetBrains.MelbeTra.Psi;
  using ExpressionUtil = JetBrains.MelbeTra.Psi.ExpressionUtil;
  #region CreateDelegateLookupItem
  /// <summary>
  /// Completion item that turns the expected name into a delegate creation expression plus a new
  /// handler method whose signature matches the delegate.
  /// </summary>
  public class CreateDelegateLookupItem : ILookupItem, IDataProvider 
  {
    private RichText       myDisplayName;
    /// <summary>
    /// The delegate is held as wrapped element info, not as the element, and Complete resolves it
    /// again when it runs.
    /// </summary>
    private IDeclaredElementInfo        myDelegate;
    private string         myExpectedName;
    private Psi.ExpectedTypes.TailType myTailType = Psi.ExpectedTypes.TailType.None;

    public Psi.ExpectedTypes.TailType TailType
    {
      get { 
        return myTailType;
      }
      set {
        myTailType = value;
      }
    }

    public CreateDelegateLookupItem(JetBrains.MelbeTra.Psi.IDelegate d, string expectedName)
    {
      myDelegate = new Psi.Impl.SafeDeclaredElementInfo(new Psi.DeclaredElementInfo(d));
      myExpectedName = expectedName;
      // The whole label "Create new method" is emphasized, not only a matched prefix.
      RichText RichText = LookupUtil.FormatLookupString("Create new method");
      LookupUtil.AddEmphasize(RichText, new JetBrains.MelbeTra.Util.TextRange(0, RichText.Length));
      myDisplayName = RichText;
    }

    public Image Image {
      get {
        return null;
      }
    }
    
    public RichText DisplayName {
      get {
        return myDisplayName;
      }
    }

    public RichText DisplayTypeName{
      get {
        return null;
      }
    }

    public bool Shrink() {
      return false;
    }

    public void CancelShrink() {
    }

    public string TypeInName {
      get {
        return "";
      }
    }

    public void Complete(IEditor editor, TextRange nameRange, CompletionType completionType, string suffix) {
      Psi.IDelegate d = myDelegate.GetDeclaredElement() as Psi.IDelegate;
      Logger.Assert(d != null);
      // The capitalized expected name is used both inside the expression and as the new method's
      // name.
      string name = StringUtil.Capitalize(myExpectedName);

      string text = "new " + d.ShortName + "(" +  name + ")";
      editor.Document.ReplaceText(nameRange, text);
      LookupUtil.InsertTailType(editor, nameRange.StartOffset + text.Length, TailType);

      // "new " is 4 characters, so the delegate name starts at start+4. With start 10, delegate
      // "EventHandler" and name "OnClick", the text is "new EventHandler(OnClick)", dr is [14,26)
      // and the method name starts at 27 after "(", so nr is [27,34).
      TextRange dr = new TextRange(nameRange.StartOffset + 4, nameRange.StartOffset + 4 + d.ShortName.Length);
      int epilogueStart = nameRange.StartOffset + 4 + d.ShortName.Length + 1;
      TextRange nr = new TextRange(epilogueStart, epilogueStart+name.Length);

      // Range markers follow later edits to the text, so the two positions can still be found
      // after BindToRange and the commit change the document.
      IRangeMarker delegateReferenceMarker = editor.Document.CreateRangeMarker(dr); 
      IRangeMarker newNameReferenceMarker = editor.Document.CreateRangeMarker(nr); 
       
      UsingInsertionHelper.BindToRange(myDelegate, editor, dr);

      IProjectItem projectItem = editor.Document.ProjectItem;
      // The edited text must be committed before the syntax tree is searched, or FindNodeAt would
      // work on the old text.
      d.GetManager().Commit(projectItem);
      IFile file = PsiManager.PsiFile(projectItem);
      IFileNode fileNode = (IFileNode) file.ToTreeNode();

      Logger.Assert(delegateReferenceMarker.IsValid);
      ITreeNode tn = fileNode.FindNodeAt(delegateReferenceMarker.Range);
      Logger.Assert(tn != null);
      // The member that holds the new expression decides where the new method goes and whether it
      // is static.
      ITypeMemberDeclaration cs = tn.ToElement().GetContainingTypeMemberDeclaration();

      IMethodDeclaration method = CreateMethodDeclaration(d, cs, name);

      // The method is inserted only when the enclosing type is a class or a struct, directly after
      // the current member, and the inserted copy replaces the local reference.
      if (cs != null) {
        ITypeDeclaration cls = cs.GetContainingTypeDeclaration();
        if (cls is IClassDeclaration) { 
          method = (IMethodDeclaration) ((IClassDeclaration) cls).AddTypeMemberDeclarationAfter(method, cs);
        }
        if (cls is IStructDeclaration) { 
          method = (IMethodDeclaration) ((IStructDeclaration) cls).AddTypeMemberDeclarationAfter(method, cs);
        }
      }

      IMethodDeclarationNode methodNode = (IMethodDeclarationNode)method.ToTreeNode();
        
      // The NAME field starts with the capitalized name and covers two ranges: the argument in
      // "new D(...)" and the method's own name. Editing either one updates both.
      MacroCallExpression expression = new MacroCallExpression(new ConstantMacro());
      expression.AddParameter(new ConstantMacroParameter(name));
      TemplateField field = new TemplateField("NAME", expression, 1);
      
      // The template runs over the throw statement that CreateMethodDeclaration put in the body.
      LiveTemplatesController.Instance.ExecuteTemplateOver(editor, method.Body.Statements[0].ToTreeNode().GetRange(), 
        new TemplateFieldInfo(field, new TextRange[] {newNameReferenceMarker.Range, methodNode.GetNameRange()}));
    } 

    /// <summary>
    /// Builds a private method that returns the delegate's return type and whose body throws
    /// NotImplementedException. Its parameters copy the delegate's kind, params flag, type and
    /// name, in the delegate's order.
    /// </summary>
    private IMethodDeclaration CreateMethodDeclaration(Psi.IDelegate d, ITypeMemberDeclaration typeMemberDeclaration, string name) {
      Psi.PsiManager manager = d.GetManager();
      IElementFactory factory = manager.ElementFactory;

      IMethodDeclaration method = (IMethodDeclaration) factory.CreateTypeMemberDeclaration(
        "$0 $1 () { throw new $2(); }",
        d.ReturnType,
        name,
        Psi.Predefined.GetInstance(manager.Solution).Type.NotImplementedException
        );
      
      method.SetAccessRights(Psi.AccessRights.PRIVATE);
      // Mirrors the enclosing member, so a static context gets a static method;
      // without an enclosing member the static modifier is left unset.
      if (typeMemberDeclaration != null)
        method.SetStatic(typeMemberDeclaration.IsStatic);

      foreach (IParameter p in d.Parameters) {
        IParameterDeclaration parameter = manager.ElementFactory.CreateParameterDeclaration(p.Kind, 
          p.IsParameterArray, p.Type, p.ShortName);
        method.AddParameterDeclarationBefore(parameter, null);
      }
      
      return method;
    }

    /// <summary>
    /// Returns InvalidRange, and Complete uses only the nameRange it is given.
    /// </summary>
    public TextRange GetVisualReplaceRange(IEditor editor, TextRange nameRange) {
      return TextRange.InvalidRange;
    }

    #region IDataProvider implementation
    public object GetData(string dataID) {
      return null;
    }

    #endregion
  }
  #endregion

  #region CreateLocalVariableLookupItem
  /// <summary>
  /// Completion item that writes an out argument and declares a matching local variable just before
  /// the statement that holds it.
  /// </summary>
  public class CreateLocalVariableLookupItem : ILookupItem, IDataProvider {
    private Psi.ExpectedTypes.TailType   myTailType   = Psi.ExpectedTypes.TailType.None;
    private RichText myDisplayName;
    /// <summary>
    /// The type is kept as a pointer and read back through myTypePointer.Type when the declaration
    /// is built.
    /// </summary>
    private Psi.Types.ITypePointer       myTypePointer;
    private string        myExpectedName;
    private bool          myShowType = true; 

    public Psi.ExpectedTypes.TailType TailType
    {
      get { 
        return myTailType;
      }
      set {
        myTailType = value;
      }
    }

    public CreateLocalVariableLookupItem(IType type, string expectedName) {
      RichText RichText = LookupUtil.FormatLookupString("Create local variable of type " + type.PresentableName);
      LookupUtil.AddEmphasize(RichText, new JetBrains.MelbeTra.Util.TextRange(0, RichText.Length));
      myDisplayName = RichText;

      myTypePointer = Psi.Types.TypePointerFactory.CreatePointer(type);
      myExpectedName = expectedName; 
    }

    /// <summary>
    /// Changes only the label to one without the type name. The stored type is still used for the
    /// declaration.
    /// </summary>
    public void DoNotShowType() {
      RichText RichText = LookupUtil.FormatLookupString("Create local variable");
      LookupUtil.AddEmphasize(RichText, new JetBrains.MelbeTra.Util.TextRange(0, RichText.Length));
      myDisplayName = RichText;
    }

    public Image Image {
      get {
        return null;
      }
    }

    public RichText DisplayName {
      get {
        return myDisplayName;
      }
    }

    public RichText DisplayTypeName {
      get {
        return null;
      }
    }

    public bool Shrink() {
      return false;
    }

    public void CancelShrink() {
    }

    public string TypeInName {
      get {
        return "";
      }
    }

    public void Complete(IEditor editor, TextRange nameRange, CompletionType completionType, string suffix) {
      // "out " is 4 characters, so the marker covers just the name. With start 20 and name
      // "result", it covers [24,30).
      editor.Document.ReplaceText(nameRange,  "out " +  myExpectedName);     
      IRangeMarker newDeclarationMarker = editor.Document.CreateRangeMarker(new TextRange(nameRange.StartOffset + 4, nameRange.StartOffset + 4 + myExpectedName.Length));
      LookupUtil.InsertTailType(editor, newDeclarationMarker.Range.EndOffset, TailType);

      // Distance from the end of the name to the caret after the tail has been inserted. It puts
      // the template's end position at the same place relative to the name once the new
      // declaration has moved everything down.
      int offset = editor.CaretModel.GetOffset() - newDeclarationMarker.Range.EndOffset;

      IProjectItem projectItem = editor.Document.ProjectItem;
      PsiManager manager = PsiManager.GetInstance(((IProjectModelElement)projectItem).GetSolution());
      manager.Commit(projectItem);

      IFile file = PsiManager.PsiFile(projectItem);
      IFileNode fileNode = (IFileNode) file.ToTreeNode();
      ITreeNode tn = fileNode.FindNodeAt(nameRange);
      // Nearest enclosing statement, searching from the node at the original name range. If none
      // is found, nothing more happens after the text edit.
      IStatement statement = (IStatement) tn.ToElement().GetContainingElement(typeof(IStatement), false);

      Key nameKey = new Key("NAME");
      if (statement != null)
        statement.ToTreeNode().FindNodeAt(newDeclarationMarker.Range).ToElement().PutPersistentData(nameKey, new object());
      if (statement != null) {
        IDeclarationStatement declarationStatement = (IDeclarationStatement) manager.ElementFactory.CreateStatement("$0 $1;", 
          myTypePointer.Type, myExpectedName);
        // The declaration "Type name;" goes before the enclosing statement, and the returned
        // inserted copy is kept.
        declarationStatement = (IDeclarationStatement) ExpressionUtil.InsertStatementBefore(declarationStatement, statement);

        IBlock block = BlockNavigator.GetByStatement(declarationStatement);
        // Searches the whole block that holds the new declaration for the marked name element,
        // which now sits at its shifted position.
        ElementFinder finder = new ElementFinder(nameKey);
        block.ProcessDescendants(finder);

        IVariableDeclarationNode variableDeclaration = (IVariableDeclarationNode) declarationStatement.VariableDeclarations[0].ToTreeNode();
        MacroCallExpression expression = new MacroCallExpression(new ConstantMacro());
        expression.AddParameter(new ConstantMacroParameter(myExpectedName));

        TextRange range = finder.Element.ToTreeNode().GetRange();

        // The field covers the out argument found by ElementFinder and the declared variable name,
        // so renaming one renames both.
        TemplateField field = new TemplateField("NAME", expression, 0);
        TemplateFieldInfo info = new TemplateFieldInfo(field, new TextRange[] {range, variableDeclaration.GetNameRange()});
        CodeCompletionUtil.MoveParameterInfoOnTop();

        // The template runs over an empty range at the caret's old offset past the name.
        LiveTemplatesController.Instance.ExecuteTemplateOver(editor, new TextRange(range.EndOffset + offset), info);
      }
    }

    public TextRange GetVisualReplaceRange(IEditor editor, TextRange nameRange) {
      return TextRange.InvalidRange;
    }

    #region IDataProvider implementation
    public object GetData(string dataID) {
      return null;
    }

    #endregion


    /// <summary>
    /// Tree walker that records an element carrying the given key. ProcessingIsFinished is always
    /// false, so the whole subtree is visited and the last marked element in pre-order is kept.
    /// </summary>
    private class ElementFinder : IRecursiveElementProcessor {
      private Key myKey;
      private IElement myElement; 
      
      public IElement Element {
        get {
          return myElement;
        }
      }
      public ElementFinder(Key key) {
        myKey = key;    
      }
      public bool InteriorShouldBeProcessed(IElement element) {
        return true; 
      }
      public bool ProcessingIsFinished {
        get {
          return false;
        }
      }
      public void ProcessBeforeInterior(IElement element) {
        if (element.GetPersistentData(myKey) != null) {
          myElement = element;
        }
      }
      public void ProcessAfterInterior(IElement element) {
      }
    }
  }
  #endregion
}
