/*
 * Static helpers shared by the quick fixes. They look up overridable members in base classes,
 * collect unresolved references that share a name, remove statements or wrap them in blocks, guess
 * types from expected types, and rebind references, shortening attribute names. They also create
 * placeholder bodies and support live templates. For templates, AddArg builds "$n" patterns
 * alongside an arguments list, FieldHolder pairs a template field with an IFieldFinder that later
 * finds its range, and ExecuteTemplate runs the resulting fields.
 */
using System;
using System.Collections;
using System.Text;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Types;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl {

  internal sealed class QuickFixUtil {
    public const       int    NOT_ACTION = -1;
    private static TreeNodePredicate ourPredicate;
    private QuickFixUtil() {}

    public delegate bool TestOverridable(IOverridableMember member);

    /// <summary>
    /// Only classes and structs are searched. A struct starts at object, a class at its superclass,
    /// and the type's own members are never checked. The search walks up the chain and returns the
    /// first member that passes test in the nearest base, or null.
    /// </summary>
    public static IOverridableMember FindBaseOverridableMember(ITypeElement typeElement, TestOverridable test) {
       if (!(typeElement is IClass) && !(typeElement is IStruct))
          return null;
	
      IClass objectElement = Predefined.GetInstance(typeElement.GetManager().Solution).Type.Object.GetTypeElement() as IClass;

      IClass baseClass;
      if (typeElement is IStruct)
        baseClass = objectElement;
      else
        baseClass = ((IClass)typeElement).GetSuperClass();

      for( ; baseClass != null; baseClass = baseClass.GetSuperClass()) {
         
         foreach( ITypeMember member in baseClass.GetMembers()) {
            IOverridableMember overridableMember = member as IOverridableMember;
            if (overridableMember != null && test(overridableMember))
               return overridableMember;
          }
      }
      return null;
    }

    /// <summary>
    /// A null scope gives an empty array.
    /// </summary>
    public static IReferenceExpression[] CollectReferenceExpressions(IReferenceExpression referenceExpression, IElement scopeElement) {
      if(scopeElement == null)
        return new IReferenceExpression[0];
      ReferenceExpressionCollector collector = new ReferenceExpressionCollector(referenceExpression);
      collector.ProcessElement(scopeElement);
      return collector.GetReferenceExpressions();
    }

    /// <summary>
    /// Accepts reference expressions that have the same name as the given one and do not resolve.
    /// </summary>
    private class ReferenceExpressionCollector: RecursiveElementCollector {
      private IReferenceExpression myReferenceExpression;
      private string myReferenceExpressionName;

      protected override bool Accept(IElement element) {
        IReferenceExpression expression = element as IReferenceExpression;
        if (expression == null)
          return false;

        IReference reference = expression.Reference;
        return reference.GetName() == myReferenceExpressionName && reference.Resolve() == null;
      }

      public ReferenceExpressionCollector(IReferenceExpression referenceExpression) {
        myReferenceExpression = referenceExpression;
        myReferenceExpressionName = myReferenceExpression.Reference.GetName();
      }

      public IReferenceExpression[] GetReferenceExpressions() {
        return (IReferenceExpression[])GetResults().ToArray(typeof(IReferenceExpression));
      }
    }

    /// <summary>
    /// A statement inside a block is removed from it. Otherwise it is replaced by an empty block,
    /// so the parent still has a statement in that spot.
    /// </summary>
    public static void RemoveStatement(IStatement statement) {
      if (statement == null)
        return;
      IElementFactory factory = statement.GetManager().ElementFactory;
      IBlock block = BlockNavigator.GetByStatement(statement);
      if (block != null)
        block.RemoveStatement(statement);
      else
        statement.ReplaceBy(factory.CreateBlock("{}"));
    }

    /// <summary>
    /// If the statement is not in a block, it is wrapped in a new block via "{$0}". The ref
    /// argument is then pointed at the copy inside that block, because the original has been
    /// replaced.
    /// </summary>
    public static IBlock GetContainingBlock(ref IStatement statement) {
      IBlock block = BlockNavigator.GetByStatement(statement);
      if (block == null) {
        block = (IBlock) statement.ReplaceBy(statement.GetManager().ElementFactory.CreateBlock("{$0}", statement));
        statement = block.Statements[0];
      }
      return block;
    }

    /// <summary>
    /// Each expression contributes its expected types. Expressions with none are ignored, each
    /// remaining set becomes a JoinConstraint, and all of them are combined in one
    /// CompositeConstraint. Empty input gives a composite with no constraints.
    /// </summary>
    public static IExpectedTypeConstraint GuessTypes(IExpression[] expressions) {
      ExpectedType[][] expectedTypes = new ExpectedType[expressions.Length][];
      for(int i = 0; i < expressions.Length; i++)
        expectedTypes[i] = ExpectedTypesUtil.GetExpectedTypes(expressions[i]);
      return Intersect(expectedTypes);
    }

    private static IExpectedTypeConstraint Intersect(ExpectedType[][] typeArrays) {
      ArrayList constraints = new ArrayList(typeArrays.Length);
      for(int i = 0; i < typeArrays.Length; i++) {
        if (typeArrays[i].Length != 0)
          constraints.Add(new JoinConstraint(typeArrays[i]));
      }
      return new CompositeConstraint((IExpectedTypeConstraint[]) constraints.ToArray(typeof(IExpectedTypeConstraint)));
    }

    public static string NewLine  {
      get {
        return JetBrains.MelbeTra.Psi.CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings.
          NewLine;
      }
    }

    /// <summary>
    /// An element is valid only if it lies in a file whose project item is committed.
    /// </summary>
    public static bool IsValid(IElement element) {
      PsiManager psiManager = element.GetManager();
      IFile file = element.GetContainingFile();
      if (file == null)
        return false;
      return psiManager.IsCommitted(file.ProjectItem);
    }

    /// <summary>
    /// Binds the reference, then climbs to the outermost qualified name. If that name is an
    /// attribute's name, ends in "Attribute", and the type derives from Attribute, the suffix is
    /// dropped; for example "N.FooAttribute" becomes "N.Foo". The shortened name is bound again
    /// only if it does not already resolve to the type.
    /// </summary>
    public static void BindTo(IReference reference, ITypeElement typeElement) {
      reference  = reference.BindTo(typeElement);
      IReferenceName referenceName = reference.GetElement() as IReferenceName;
      IReferenceName rootReferenceName;
      for(rootReferenceName = referenceName;rootReferenceName != null;rootReferenceName = ReferenceNameNavigator.GetByQualifier(rootReferenceName))
        referenceName = rootReferenceName;
      if (AttributeNavigator.GetByName(referenceName) == null)
        return;
      PsiManager psiManager = typeElement.GetManager();
      ITypeElement attributeType = Predefined.GetInstance(psiManager.Solution).Type.Attribute.GetTypeElement();
      string text = referenceName.QualifiedName;
      if (referenceName != null && text.EndsWith("Attribute") && typeElement.IsSubtypeOf(attributeType)) {
        if (attributeType == null)
          return;
        IReferenceName referenceName2 = psiManager.ElementFactory.CreateReferenceName( text.Substring(0, text.Length - "Attribute".Length) );
        if (referenceName2 == null)
          return;
        referenceName2 = ((IReferenceName)reference.GetElement()).ReplaceBy(referenceName2);
        if (referenceName2.Reference.Resolve() == typeElement)
          return;
        referenceName2.Reference.BindTo(typeElement);
      }
    }

    public static string EmptyBodyContents {
      get { return "//TODO:implement"; }
    }

    public static ITreeNode SetEmptyBody(IFunctionDeclaration declaration) {
      IElementFactory factory = declaration.GetManager().ElementFactory;
      IBlock block = declaration.SetBody(factory.CreateBlock("{}"));
      if (OverridesUtil.AddDefaultBodyContents(factory, block)) {
        JetBrains.MelbeTra.Psi.CodeStyle.CodeFormatter.Format(block.ToTreeNode());
        return block.Statements[0].ToTreeNode();
      }
      string bodyText = "{" + NewLine + EmptyBodyContents + NewLine + "}";
      block = declaration.SetBody(factory.CreateBlock(bodyText));
      
      JetBrains.MelbeTra.Psi.CodeStyle.CodeFormatter.Format(block.ToTreeNode());

      ITreeNode commentNode = block.ToTreeNode().FindNextNode(Predicate);
      if (commentNode.GetRange().ContainedIn(block.ToTreeNode().GetRange()))
        return commentNode;
      return null;
    }

    private static TreeNodeActionType FindComment(ITreeNode treeNode) {
      if (treeNode is ICommentNode)
        return TreeNodeActionType.ACCEPT;
      return TreeNodeActionType.CONTINUE;
    }

    /// <summary>
    /// The comment-finding predicate is created on first use and reused afterwards.
    /// </summary>
    private static TreeNodePredicate Predicate {
      get {
        if (ourPredicate == null)
          ourPredicate = new TreeNodePredicate(FindComment);
        return ourPredicate;
      }
    }

    /// <summary>
    /// With no fields, only the selection is set, and only when the range is valid. In the test
    /// shell the template runs directly and steps through every hotspot, so it finishes without
    /// input.
    /// </summary>
    public static void ExecuteTemplate(TemplateManager manager, IEditor editor, TextRange selectionRange, params TemplateFieldInfo[] fieldInfos)
    {
      if( fieldInfos.Length > 0 )
      {
        if(JetBrains.MelbeTra.Shell.Shell.Instance.IsTestShell) {
          ITemplateResult temlateResult = manager.ExecuteOver(fieldInfos, selectionRange, editor);
          while(temlateResult.CurrentField != null)
            temlateResult.GoToNextHotspot();
          return;
        }
        JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates.LiveTemplatesController.Instance.
          ExecuteTemplateOver(editor, selectionRange, fieldInfos);
      }
      else if (selectionRange != TextRange.InvalidRange)
        editor.SelectionModel.SelectText(selectionRange);
    }
		
    /// <summary>
    /// The placeholder index equals the argument's position in the list. For example, a list that
    /// already holds two entries gets "$2".
    /// </summary>
    public static void AddArg(StringBuilder pattern, ArrayList arguments, object arg) {
      pattern.Append("$" + arguments.Count.ToString());
      arguments.Add(arg);
    }

    internal interface IFieldFinder {
      TextRange Find(object obj);
    }

    /// <summary>
    /// Marks the node at construction. Find looks for the marked node inside the given element,
    /// unmarks it and returns its range.
    /// </summary>
    internal class MarkerFinder: IFieldFinder {
      private TreeNodeMarker myMarker;
      private bool myExpired;

      public MarkerFinder(IElement element, string name) {
        myMarker = new TreeNodeMarker( name);
        myMarker.Mark(element.ToTreeNode());
        myExpired = false;
      }

      public TextRange Find(object obj) {
        IElement element = (IElement) obj;
        CodeInsightUtil.Assert(!myExpired);
        ITreeNode markedNode = myMarker.FindMarkedNode(element.ToTreeNode());
        myMarker.Unmark(markedNode);
        return markedNode.GetRange();
      }
    }


    /// <summary>
    /// Pairs a template field with its finder, so the range is only looked up when GetInfo is
    /// called.
    /// </summary>
    internal class FieldHolder {
      private TemplateField myField;
      private IFieldFinder myFinder;


      public FieldHolder(TemplateField field, IFieldFinder finder) {
        myField = field;
        myFinder = finder;
      }

      public TemplateFieldInfo GetInfo(object obj) {
        return TemplateManager.Instance.CreateTemplateFieldInfo(myField, new TextRange[] { myFinder.Find(obj) });
      }

      public static TemplateFieldInfo GetInfo(TemplateField field, TextRange range) {
        return TemplateManager.Instance.CreateTemplateFieldInfo( field, new TextRange[] { range } );
      }
    }


    internal abstract class QuickFixTemplateExpression: ITemplateExpression, ICloneable {
      private string mySuggestedName;

      protected QuickFixTemplateExpression(string suggestedName) {
        mySuggestedName = suggestedName;
      }

      protected abstract JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] GetLookupItems();
      public virtual string EvaluateQuickResult(IExpressionContext context) {
        return null;
      }

      /// <summary>
      /// When the subclass offers no items, the suggested name is offered as the single text item.
      /// </summary>
      public LookupItems GetLookupItems(IExpressionContext context) {
        JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]items = GetLookupItems();
        if (items.Length == 0)
          return new LookupItems(new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] {new JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion.TextLookupItem(mySuggestedName)}, null);
        return new LookupItems(items, null);
      }

      public  string  Serialize() {return null;}
      public  object  Clone() {return null;}
    }
  }
}
