/*
 * Supplies typed empty results for the syntax-tree interfaces: a method whose declared result is,
 * say, IStatement[] can return the matching field here instead of null or a newly allocated array.
 * Every field is set by its initializer during type initialization and is only read after that.
 * The file has no using directives, so each element type named below must resolve in this
 * namespace or an enclosing one; adding a field for a type declared elsewhere needs a using
 * directive or a qualified name.
 */
namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Holds one shared zero-length array per tree element type. It is sealed and has only a private
  /// constructor, so it works purely as a holder of static fields. A zero-length array has no
  /// slots, so no caller can change its contents, and one instance can be handed to any number of
  /// callers on any thread.
  /// </summary>
  public sealed class EmptyArrays
  {
    /// <summary>
    /// This is the only constructor, and it is private, so no instance can be created. Every member
    /// is static and is reached through the class name.
    /// </summary>
    private EmptyArrays()
    {
    }

    /// <summary>
    /// Each field is named EMPTY_ followed by its element type's exact name, and fields are listed
    /// alphabetically by that type name. Keep that naming and order when adding a type so lookups
    /// by name stay predictable.
    /// </summary>
    public static readonly IAccessorDeclaration[] EMPTY_IAccessorDeclaration = new IAccessorDeclaration[0];
    /// <summary>
    /// The readonly modifier stops the field from being pointed at a different array. The array's
    /// length of zero stops anything from being stored in it. Together they keep every caller that
    /// receives this array looking at the same empty instance.
    /// </summary>
    public static readonly IAccessorDeclarationNode[] EMPTY_IAccessorDeclarationNode = new IAccessorDeclarationNode[0];
    /// <summary>
    /// There is no static constructor, so the runtime may run these initializers at any point
    /// before the first field is read, in the order they appear. The CLR runs type initialization
    /// only once, so every reader, on any thread, gets the same instance from its first access on.
    /// </summary>
    public static readonly IAdditiveExpression[] EMPTY_IAdditiveExpression = new IAdditiveExpression[0];
    /// <summary>
    /// Where a kind has both a plain interface and a Node interface, the two fields sit next to
    /// each other with the plain one first. The plain name is a prefix of the Node name and so
    /// sorts before it: EMPTY_IAdditiveExpression precedes EMPTY_IAdditiveExpressionNode.
    /// </summary>
    public static readonly IAdditiveExpressionNode[] EMPTY_IAdditiveExpressionNode = new IAdditiveExpressionNode[0];
    /// <summary>
    /// Every use returns the same object, so two empty results from different callers are equal by
    /// reference. Code that tests for "no items" should check Length, which works for these arrays
    /// and for freshly built empty ones alike.
    /// </summary>
    public static readonly IArgument[] EMPTY_IArgument = new IArgument[0];
    /// <summary>
    /// A worked example of the ordering: after the shared prefix IArgument the plain field comes
    /// first, then ListNode, then Node, because L sorts before N. IArgumentsOwner follows all
    /// three, since the lower-case s sorts after the capital N.
    /// </summary>
    public static readonly IArgumentListNode[] EMPTY_IArgumentListNode = new IArgumentListNode[0];
    public static readonly IArgumentNode[] EMPTY_IArgumentNode = new IArgumentNode[0];
    public static readonly IArgumentsOwner[] EMPTY_IArgumentsOwner = new IArgumentsOwner[0];
    public static readonly IArgumentsOwnerNode[] EMPTY_IArgumentsOwnerNode = new IArgumentsOwnerNode[0];
    /// <summary>
    /// Reading element zero of any of these arrays throws IndexOutOfRangeException. A caller that
    /// assumes at least one result must test Length first: items[0] on
    /// EMPTY_IArrayCreationExpression fails even though items itself is a non-null reference.
    /// </summary>
    public static readonly IArrayCreationExpression[] EMPTY_IArrayCreationExpression = new IArrayCreationExpression[0];
    public static readonly IArrayCreationExpressionNode[] EMPTY_IArrayCreationExpressionNode = new IArrayCreationExpressionNode[0];
    public static readonly IArrayInitializer[] EMPTY_IArrayInitializer = new IArrayInitializer[0];
    public static readonly IArrayInitializerNode[] EMPTY_IArrayInitializerNode = new IArrayInitializerNode[0];
    public static readonly IAsExpression[] EMPTY_IAsExpression = new IAsExpression[0];
    public static readonly IAsExpressionNode[] EMPTY_IAsExpressionNode = new IAsExpressionNode[0];
    /// <summary>
    /// Array.IndexOf on any of these arrays returns -1. Array.BinarySearch returns the complement
    /// of the insertion point 0, which is ~0, also -1. Searches therefore need no case for an empty
    /// array beyond the usual not-found handling.
    /// </summary>
    public static readonly IAssignmentExpression[] EMPTY_IAssignmentExpression = new IAssignmentExpression[0];
    public static readonly IAssignmentExpressionNode[] EMPTY_IAssignmentExpressionNode = new IAssignmentExpressionNode[0];
    public static readonly IAttribute[] EMPTY_IAttribute = new IAttribute[0];
    public static readonly IAttributeListNode[] EMPTY_IAttributeListNode = new IAttributeListNode[0];
    public static readonly IAttributeNode[] EMPTY_IAttributeNode = new IAttributeNode[0];
    public static readonly IAttributeSection[] EMPTY_IAttributeSection = new IAttributeSection[0];
    public static readonly IAttributeSectionListNode[] EMPTY_IAttributeSectionListNode = new IAttributeSectionListNode[0];
    public static readonly IAttributeSectionNode[] EMPTY_IAttributeSectionNode = new IAttributeSectionNode[0];
    /// <summary>
    /// Seen through IList, each array has IsFixedSize true, so Add, Insert and Remove throw
    /// NotSupportedException. A caller that needs a growable list must first copy the elements into
    /// a new collection, which for these arrays means starting that collection empty.
    /// </summary>
    public static readonly IBaseExpression[] EMPTY_IBaseExpression = new IBaseExpression[0];
    public static readonly IBaseExpressionNode[] EMPTY_IBaseExpressionNode = new IBaseExpressionNode[0];
    /// <summary>
    /// Array covariance lets this array be passed where a base-interface array is expected. Any
    /// write through that view still fails, because there is no index zero to store into.
    /// </summary>
    public static readonly IBinaryExpression[] EMPTY_IBinaryExpression = new IBinaryExpression[0];
    public static readonly IBinaryExpressionNode[] EMPTY_IBinaryExpressionNode = new IBinaryExpressionNode[0];
    /// <summary>
    /// Clone on one of these arrays returns a new zero-length array of the same element type, and
    /// that copy is a different object. Comparing it with the field by reference gives false even
    /// though both have Length 0.
    /// </summary>
    public static readonly IBitwiseAndExpression[] EMPTY_IBitwiseAndExpression = new IBitwiseAndExpression[0];
    public static readonly IBitwiseAndExpressionNode[] EMPTY_IBitwiseAndExpressionNode = new IBitwiseAndExpressionNode[0];
    public static readonly IBitwiseExclusiveOrExpression[] EMPTY_IBitwiseExclusiveOrExpression = new IBitwiseExclusiveOrExpression[0];
    public static readonly IBitwiseExclusiveOrExpressionNode[] EMPTY_IBitwiseExclusiveOrExpressionNode = new IBitwiseExclusiveOrExpressionNode[0];
    public static readonly IBitwiseInclusiveOrExpression[] EMPTY_IBitwiseInclusiveOrExpression = new IBitwiseInclusiveOrExpression[0];
    public static readonly IBitwiseInclusiveOrExpressionNode[] EMPTY_IBitwiseInclusiveOrExpressionNode = new IBitwiseInclusiveOrExpressionNode[0];
    /// <summary>
    /// A loop written as for (int i = 0; i &lt; a.Length; i++) has a bound of 0 here, so its body
    /// never runs. A loop that counts down instead starts at a.Length - 1, which is -1, and must
    /// also test i &gt;= 0 before it indexes.
    /// </summary>
    public static readonly IBlock[] EMPTY_IBlock = new IBlock[0];
    public static readonly IBlockNode[] EMPTY_IBlockNode = new IBlockNode[0];
    public static readonly IBreakStatement[] EMPTY_IBreakStatement = new IBreakStatement[0];
    public static readonly IBreakStatementNode[] EMPTY_IBreakStatementNode = new IBreakStatementNode[0];
    public static readonly ICastExpression[] EMPTY_ICastExpression = new ICastExpression[0];
    public static readonly ICastExpressionNode[] EMPTY_ICastExpressionNode = new ICastExpressionNode[0];
    /// <summary>
    /// Array.Sort on these arrays and Array.Copy from them with a length of 0 both succeed and
    /// change nothing. Routines that sort or copy their input before using it can therefore take
    /// these fields without a special case.
    /// </summary>
    public static readonly ICatchClause[] EMPTY_ICatchClause = new ICatchClause[0];
    public static readonly ICatchClauseNode[] EMPTY_ICatchClauseNode = new ICatchClauseNode[0];
    public static readonly ICatchVariableDeclaration[] EMPTY_ICatchVariableDeclaration = new ICatchVariableDeclaration[0];
    public static readonly ICatchVariableDeclarationNode[] EMPTY_ICatchVariableDeclarationNode = new ICatchVariableDeclarationNode[0];
    public static readonly ICheckedExpression[] EMPTY_ICheckedExpression = new ICheckedExpression[0];
    public static readonly ICheckedExpressionNode[] EMPTY_ICheckedExpressionNode = new ICheckedExpressionNode[0];
    public static readonly ICheckedStatement[] EMPTY_ICheckedStatement = new ICheckedStatement[0];
    public static readonly ICheckedStatementNode[] EMPTY_ICheckedStatementNode = new ICheckedStatementNode[0];
    public static readonly IClassBodyNode[] EMPTY_IClassBodyNode = new IClassBodyNode[0];
    public static readonly IClassDeclaration[] EMPTY_IClassDeclaration = new IClassDeclaration[0];
    public static readonly IClassDeclarationNode[] EMPTY_IClassDeclarationNode = new IClassDeclarationNode[0];
    public static readonly IConditionalAndExpression[] EMPTY_IConditionalAndExpression = new IConditionalAndExpression[0];
    public static readonly IConditionalAndExpressionNode[] EMPTY_IConditionalAndExpressionNode = new IConditionalAndExpressionNode[0];
    public static readonly IConditionalOrExpression[] EMPTY_IConditionalOrExpression = new IConditionalOrExpression[0];
    public static readonly IConditionalOrExpressionNode[] EMPTY_IConditionalOrExpressionNode = new IConditionalOrExpressionNode[0];
    public static readonly IConditionalTernaryExpression[] EMPTY_IConditionalTernaryExpression = new IConditionalTernaryExpression[0];
    public static readonly IConditionalTernaryExpressionNode[] EMPTY_IConditionalTernaryExpressionNode = new IConditionalTernaryExpressionNode[0];
    public static readonly IConstantDeclaration[] EMPTY_IConstantDeclaration = new IConstantDeclaration[0];
    public static readonly IConstantDeclarationNode[] EMPTY_IConstantDeclarationNode = new IConstantDeclarationNode[0];
    public static readonly IConstructorDeclaration[] EMPTY_IConstructorDeclaration = new IConstructorDeclaration[0];
    public static readonly IConstructorDeclarationNode[] EMPTY_IConstructorDeclarationNode = new IConstructorDeclarationNode[0];
    public static readonly IConstructorInitializer[] EMPTY_IConstructorInitializer = new IConstructorInitializer[0];
    public static readonly IConstructorInitializerNode[] EMPTY_IConstructorInitializerNode = new IConstructorInitializerNode[0];
    public static readonly IContinueStatement[] EMPTY_IContinueStatement = new IContinueStatement[0];
    public static readonly IContinueStatementNode[] EMPTY_IContinueStatementNode = new IContinueStatementNode[0];
    /// <summary>
    /// An array's element type is fixed when it is created. GetType().GetElementType() on
    /// EMPTY_IConversionOperatorDeclaration reports IConversionOperatorDeclaration, even when the
    /// array is held through a variable whose declared type is an array of a base type.
    /// </summary>
    public static readonly IConversionOperatorDeclaration[] EMPTY_IConversionOperatorDeclaration = new IConversionOperatorDeclaration[0];
    public static readonly IConversionOperatorDeclarationNode[] EMPTY_IConversionOperatorDeclarationNode = new IConversionOperatorDeclarationNode[0];
    public static readonly ICreationExpression[] EMPTY_ICreationExpression = new ICreationExpression[0];
    public static readonly ICreationExpressionNode[] EMPTY_ICreationExpressionNode = new ICreationExpressionNode[0];
    /// <summary>
    /// Broad base types such as IDeclaration have their own empty arrays alongside the specific
    /// declaration kinds. That lets code returning the general type avoid a cast from a narrower
    /// empty array.
    /// </summary>
    public static readonly IDeclaration[] EMPTY_IDeclaration = new IDeclaration[0];
    public static readonly IDeclarationNode[] EMPTY_IDeclarationNode = new IDeclarationNode[0];
    public static readonly IDeclarationStatement[] EMPTY_IDeclarationStatement = new IDeclarationStatement[0];
    public static readonly IDeclarationStatementNode[] EMPTY_IDeclarationStatementNode = new IDeclarationStatementNode[0];
    public static readonly IDeclarationWithParameters[] EMPTY_IDeclarationWithParameters = new IDeclarationWithParameters[0];
    public static readonly IDeclarationWithParametersNode[] EMPTY_IDeclarationWithParametersNode = new IDeclarationWithParametersNode[0];
    public static readonly IDeclaredTypeUsageNode[] EMPTY_IDeclaredTypeUsageNode = new IDeclaredTypeUsageNode[0];
    /// <summary>
    /// Each initializer creates its own array, so no two fields share an object.
    /// EMPTY_IDelegateDeclaration and EMPTY_IDelegateDeclarationNode are distinct arrays with
    /// different element types, and a reference comparison between any two differently named fields
    /// is false.
    /// </summary>
    public static readonly IDelegateDeclaration[] EMPTY_IDelegateDeclaration = new IDelegateDeclaration[0];
    public static readonly IDelegateDeclarationNode[] EMPTY_IDelegateDeclarationNode = new IDelegateDeclarationNode[0];
    public static readonly IDestructorDeclaration[] EMPTY_IDestructorDeclaration = new IDestructorDeclaration[0];
    public static readonly IDestructorDeclarationNode[] EMPTY_IDestructorDeclarationNode = new IDestructorDeclarationNode[0];
    public static readonly IDoStatement[] EMPTY_IDoStatement = new IDoStatement[0];
    public static readonly IDoStatementNode[] EMPTY_IDoStatementNode = new IDoStatementNode[0];
    public static readonly IElementAccessExpression[] EMPTY_IElementAccessExpression = new IElementAccessExpression[0];
    public static readonly IElementAccessExpressionNode[] EMPTY_IElementAccessExpressionNode = new IElementAccessExpressionNode[0];
    public static readonly IEmptyStatement[] EMPTY_IEmptyStatement = new IEmptyStatement[0];
    public static readonly IEmptyStatementNode[] EMPTY_IEmptyStatementNode = new IEmptyStatementNode[0];
    public static readonly IEnumBaseNode[] EMPTY_IEnumBaseNode = new IEnumBaseNode[0];
    public static readonly IEnumBodyNode[] EMPTY_IEnumBodyNode = new IEnumBodyNode[0];
    public static readonly IEnumDeclaration[] EMPTY_IEnumDeclaration = new IEnumDeclaration[0];
    public static readonly IEnumDeclarationNode[] EMPTY_IEnumDeclarationNode = new IEnumDeclarationNode[0];
    public static readonly IEnumMemberDeclaration[] EMPTY_IEnumMemberDeclaration = new IEnumMemberDeclaration[0];
    public static readonly IEnumMemberDeclarationNode[] EMPTY_IEnumMemberDeclarationNode = new IEnumMemberDeclarationNode[0];
    public static readonly IEqualityExpression[] EMPTY_IEqualityExpression = new IEqualityExpression[0];
    public static readonly IEqualityExpressionNode[] EMPTY_IEqualityExpressionNode = new IEqualityExpressionNode[0];
    public static readonly IErrorElementNode[] EMPTY_IErrorElementNode = new IErrorElementNode[0];
    public static readonly IEventDeclaration[] EMPTY_IEventDeclaration = new IEventDeclaration[0];
    public static readonly IEventDeclarationNode[] EMPTY_IEventDeclarationNode = new IEventDeclarationNode[0];
    /// <summary>
    /// Returning this instead of null lets callers loop over the result or read its Length without
    /// a null check. For example, a foreach over it runs zero times.
    /// </summary>
    public static readonly IExpression[] EMPTY_IExpression = new IExpression[0];
    /// <summary>
    /// Returning a shared field instead of a new T[0] saves one allocation per call. A method
    /// called on every node of a large tree with nothing to report would otherwise create one
    /// short-lived array per node.
    /// </summary>
    public static readonly IExpressionInitializer[] EMPTY_IExpressionInitializer = new IExpressionInitializer[0];
    public static readonly IExpressionInitializerNode[] EMPTY_IExpressionInitializerNode = new IExpressionInitializerNode[0];
    /// <summary>
    /// The Node form is kept separate from IExpression on the line above, so code typed against
    /// either interface can return an empty result of exactly its declared type.
    /// </summary>
    public static readonly IExpressionNode[] EMPTY_IExpressionNode = new IExpressionNode[0];
    public static readonly IExpressionStatement[] EMPTY_IExpressionStatement = new IExpressionStatement[0];
    public static readonly IExpressionStatementNode[] EMPTY_IExpressionStatementNode = new IExpressionStatementNode[0];
    public static readonly IExtendsListNode[] EMPTY_IExtendsListNode = new IExtendsListNode[0];
    public static readonly IFieldDeclaration[] EMPTY_IFieldDeclaration = new IFieldDeclaration[0];
    public static readonly IFieldDeclarationNode[] EMPTY_IFieldDeclarationNode = new IFieldDeclarationNode[0];
    /// <summary>
    /// Even top-level kinds such as IFile have a shared empty array, so code that collects files
    /// can also avoid allocating when there is nothing to return.
    /// </summary>
    public static readonly IFile[] EMPTY_IFile = new IFile[0];
    public static readonly IFileNode[] EMPTY_IFileNode = new IFileNode[0];
    /// <summary>
    /// The names are compared character by character by code, so capitals sort before lower-case
    /// letters. After the prefix IFor, IForInitializerNode and IForIteratorNode (I) and the
    /// IForStatement pair (S) all come before IForeachHeaderNode (e). IFormalParameterListNode then
    /// follows the IForeach group, because m sorts after e.
    /// </summary>
    public static readonly IForInitializerNode[] EMPTY_IForInitializerNode = new IForInitializerNode[0];
    public static readonly IForIteratorNode[] EMPTY_IForIteratorNode = new IForIteratorNode[0];
    public static readonly IForStatement[] EMPTY_IForStatement = new IForStatement[0];
    public static readonly IForStatementNode[] EMPTY_IForStatementNode = new IForStatementNode[0];
    public static readonly IForeachHeaderNode[] EMPTY_IForeachHeaderNode = new IForeachHeaderNode[0];
    public static readonly IForeachStatement[] EMPTY_IForeachStatement = new IForeachStatement[0];
    public static readonly IForeachStatementNode[] EMPTY_IForeachStatementNode = new IForeachStatementNode[0];
    public static readonly IForeachVariableDeclaration[] EMPTY_IForeachVariableDeclaration = new IForeachVariableDeclaration[0];
    public static readonly IForeachVariableDeclarationNode[] EMPTY_IForeachVariableDeclarationNode = new IForeachVariableDeclarationNode[0];
    public static readonly IFormalParameterListNode[] EMPTY_IFormalParameterListNode = new IFormalParameterListNode[0];
    public static readonly IFunctionDeclaration[] EMPTY_IFunctionDeclaration = new IFunctionDeclaration[0];
    public static readonly IFunctionDeclarationNode[] EMPTY_IFunctionDeclarationNode = new IFunctionDeclarationNode[0];
    public static readonly IGeneralCatchClause[] EMPTY_IGeneralCatchClause = new IGeneralCatchClause[0];
    public static readonly IGeneralCatchClauseNode[] EMPTY_IGeneralCatchClauseNode = new IGeneralCatchClauseNode[0];
    public static readonly IGotoCaseStatement[] EMPTY_IGotoCaseStatement = new IGotoCaseStatement[0];
    public static readonly IGotoCaseStatementNode[] EMPTY_IGotoCaseStatementNode = new IGotoCaseStatementNode[0];
    public static readonly IGotoStatement[] EMPTY_IGotoStatement = new IGotoStatement[0];
    public static readonly IGotoStatementNode[] EMPTY_IGotoStatementNode = new IGotoStatementNode[0];
    /// <summary>
    /// Node kinds without a plain-interface twin, like this one, get only the Node array. Pairs are
    /// added only where both interfaces exist.
    /// </summary>
    public static readonly IIdentifierNode[] EMPTY_IIdentifierNode = new IIdentifierNode[0];
    public static readonly IIfStatement[] EMPTY_IIfStatement = new IIfStatement[0];
    public static readonly IIfStatementNode[] EMPTY_IIfStatementNode = new IIfStatementNode[0];
    public static readonly IIndexerDeclaration[] EMPTY_IIndexerDeclaration = new IIndexerDeclaration[0];
    public static readonly IIndexerDeclarationNode[] EMPTY_IIndexerDeclarationNode = new IIndexerDeclarationNode[0];
    public static readonly IInterfaceDeclaration[] EMPTY_IInterfaceDeclaration = new IInterfaceDeclaration[0];
    public static readonly IInterfaceDeclarationNode[] EMPTY_IInterfaceDeclarationNode = new IInterfaceDeclarationNode[0];
    /// <summary>
    /// Passing one of these arrays to a method whose last parameter is params T[] of the same
    /// element type hands over the array itself. The method then sees Length 0, not a one-element
    /// array wrapping the field.
    /// </summary>
    public static readonly IInvocationExpression[] EMPTY_IInvocationExpression = new IInvocationExpression[0];
    public static readonly IInvocationExpressionNode[] EMPTY_IInvocationExpressionNode = new IInvocationExpressionNode[0];
    public static readonly IIsExpression[] EMPTY_IIsExpression = new IIsExpression[0];
    public static readonly IIsExpressionNode[] EMPTY_IIsExpressionNode = new IIsExpressionNode[0];
    public static readonly ILabelDeclaration[] EMPTY_ILabelDeclaration = new ILabelDeclaration[0];
    public static readonly ILabelDeclarationNode[] EMPTY_ILabelDeclarationNode = new ILabelDeclarationNode[0];
    public static readonly ILabelReferenceElement[] EMPTY_ILabelReferenceElement = new ILabelReferenceElement[0];
    public static readonly ILabelReferenceElementNode[] EMPTY_ILabelReferenceElementNode = new ILabelReferenceElementNode[0];
    public static readonly ILabelStatement[] EMPTY_ILabelStatement = new ILabelStatement[0];
    public static readonly ILabelStatementNode[] EMPTY_ILabelStatementNode = new ILabelStatementNode[0];
    public static readonly ILiteralExpression[] EMPTY_ILiteralExpression = new ILiteralExpression[0];
    public static readonly ILiteralExpressionNode[] EMPTY_ILiteralExpressionNode = new ILiteralExpressionNode[0];
    public static readonly ILocalConstantDeclaration[] EMPTY_ILocalConstantDeclaration = new ILocalConstantDeclaration[0];
    public static readonly ILocalConstantDeclarationNode[] EMPTY_ILocalConstantDeclarationNode = new ILocalConstantDeclarationNode[0];
    public static readonly ILocalVariableDeclaration[] EMPTY_ILocalVariableDeclaration = new ILocalVariableDeclaration[0];
    public static readonly ILocalVariableDeclarationNode[] EMPTY_ILocalVariableDeclarationNode = new ILocalVariableDeclarationNode[0];
    public static readonly ILockStatement[] EMPTY_ILockStatement = new ILockStatement[0];
    public static readonly ILockStatementNode[] EMPTY_ILockStatementNode = new ILockStatementNode[0];
    /// <summary>
    /// A caller that wants to add to a result that began as one of these fields has to allocate a
    /// new array of the needed size and copy into it. Array.Copy with a length of 0 copies nothing,
    /// and the field keeps pointing at the same empty instance for every other caller.
    /// </summary>
    public static readonly IMemberOwnerDeclaration[] EMPTY_IMemberOwnerDeclaration = new IMemberOwnerDeclaration[0];
    public static readonly IMemberOwnerDeclarationNode[] EMPTY_IMemberOwnerDeclarationNode = new IMemberOwnerDeclarationNode[0];
    public static readonly IMetaInfoTargetDeclaration[] EMPTY_IMetaInfoTargetDeclaration = new IMetaInfoTargetDeclaration[0];
    public static readonly IMetaInfoTargetDeclarationNode[] EMPTY_IMetaInfoTargetDeclarationNode = new IMetaInfoTargetDeclarationNode[0];
    public static readonly IMethodDeclaration[] EMPTY_IMethodDeclaration = new IMethodDeclaration[0];
    public static readonly IMethodDeclarationNode[] EMPTY_IMethodDeclarationNode = new IMethodDeclarationNode[0];
    public static readonly IModifiersListNode[] EMPTY_IModifiersListNode = new IModifiersListNode[0];
    public static readonly IModifiersOwnerDeclaration[] EMPTY_IModifiersOwnerDeclaration = new IModifiersOwnerDeclaration[0];
    public static readonly IModifiersOwnerDeclarationNode[] EMPTY_IModifiersOwnerDeclarationNode = new IModifiersOwnerDeclarationNode[0];
    /// <summary>
    /// The seven IMultiple…Node fields form one run because they share the prefix IMultiple. None
    /// of them has a field without the Node suffix. Within the run, DeclarationMemberNode precedes
    /// DeclarationNode because M sorts before N. The IMultiplicativeExpression pair comes after the
    /// whole run, since at the ninth character e sorts before i.
    /// </summary>
    public static readonly IMultipleConstantDeclarationNode[] EMPTY_IMultipleConstantDeclarationNode = new IMultipleConstantDeclarationNode[0];
    public static readonly IMultipleDeclarationMemberNode[] EMPTY_IMultipleDeclarationMemberNode = new IMultipleDeclarationMemberNode[0];
    public static readonly IMultipleDeclarationNode[] EMPTY_IMultipleDeclarationNode = new IMultipleDeclarationNode[0];
    public static readonly IMultipleEventDeclarationNode[] EMPTY_IMultipleEventDeclarationNode = new IMultipleEventDeclarationNode[0];
    public static readonly IMultipleFieldDeclarationNode[] EMPTY_IMultipleFieldDeclarationNode = new IMultipleFieldDeclarationNode[0];
    public static readonly IMultipleLocalConstantDeclarationNode[] EMPTY_IMultipleLocalConstantDeclarationNode = new IMultipleLocalConstantDeclarationNode[0];
    public static readonly IMultipleLocalVariableDeclarationNode[] EMPTY_IMultipleLocalVariableDeclarationNode = new IMultipleLocalVariableDeclarationNode[0];
    public static readonly IMultiplicativeExpression[] EMPTY_IMultiplicativeExpression = new IMultiplicativeExpression[0];
    public static readonly IMultiplicativeExpressionNode[] EMPTY_IMultiplicativeExpressionNode = new IMultiplicativeExpressionNode[0];
    public static readonly INamespaceBodyNode[] EMPTY_INamespaceBodyNode = new INamespaceBodyNode[0];
    public static readonly INamespaceDeclaration[] EMPTY_INamespaceDeclaration = new INamespaceDeclaration[0];
    public static readonly INamespaceDeclarationNode[] EMPTY_INamespaceDeclarationNode = new INamespaceDeclarationNode[0];
    public static readonly IObjectCreationExpression[] EMPTY_IObjectCreationExpression = new IObjectCreationExpression[0];
    public static readonly IObjectCreationExpressionNode[] EMPTY_IObjectCreationExpressionNode = new IObjectCreationExpressionNode[0];
    public static readonly IOperatorDeclaration[] EMPTY_IOperatorDeclaration = new IOperatorDeclaration[0];
    public static readonly IOperatorDeclarationNode[] EMPTY_IOperatorDeclarationNode = new IOperatorDeclarationNode[0];
    public static readonly IOwnerQualificationNode[] EMPTY_IOwnerQualificationNode = new IOwnerQualificationNode[0];
    public static readonly IParameterDeclaration[] EMPTY_IParameterDeclaration = new IParameterDeclaration[0];
    public static readonly IParameterDeclarationNode[] EMPTY_IParameterDeclarationNode = new IParameterDeclarationNode[0];
    public static readonly IParenthesizedExpression[] EMPTY_IParenthesizedExpression = new IParenthesizedExpression[0];
    public static readonly IParenthesizedExpressionNode[] EMPTY_IParenthesizedExpressionNode = new IParenthesizedExpressionNode[0];
    public static readonly IPostfixOperatorExpression[] EMPTY_IPostfixOperatorExpression = new IPostfixOperatorExpression[0];
    public static readonly IPostfixOperatorExpressionNode[] EMPTY_IPostfixOperatorExpressionNode = new IPostfixOperatorExpressionNode[0];
    public static readonly IPredefinedTypeReferenceNode[] EMPTY_IPredefinedTypeReferenceNode = new IPredefinedTypeReferenceNode[0];
    public static readonly IPrimaryExpressionNode[] EMPTY_IPrimaryExpressionNode = new IPrimaryExpressionNode[0];
    public static readonly IPropertyAssignment[] EMPTY_IPropertyAssignment = new IPropertyAssignment[0];
    public static readonly IPropertyAssignmentNode[] EMPTY_IPropertyAssignmentNode = new IPropertyAssignmentNode[0];
    public static readonly IPropertyDeclaration[] EMPTY_IPropertyDeclaration = new IPropertyDeclaration[0];
    public static readonly IPropertyDeclarationNode[] EMPTY_IPropertyDeclarationNode = new IPropertyDeclarationNode[0];
    public static readonly IRankSpecifierNode[] EMPTY_IRankSpecifierNode = new IRankSpecifierNode[0];
    /// <summary>
    /// Array methods that take a start index, such as Array.IndexOf(a, x, 0), accept 0 on these
    /// arrays because the start may equal Length. A start of 1 exceeds Length and throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static readonly IReferenceExpression[] EMPTY_IReferenceExpression = new IReferenceExpression[0];
    public static readonly IReferenceExpressionNode[] EMPTY_IReferenceExpressionNode = new IReferenceExpressionNode[0];
    public static readonly IReferenceName[] EMPTY_IReferenceName = new IReferenceName[0];
    public static readonly IReferenceNameNode[] EMPTY_IReferenceNameNode = new IReferenceNameNode[0];
    public static readonly IRelationalExpression[] EMPTY_IRelationalExpression = new IRelationalExpression[0];
    public static readonly IRelationalExpressionNode[] EMPTY_IRelationalExpressionNode = new IRelationalExpressionNode[0];
    public static readonly IReturnStatement[] EMPTY_IReturnStatement = new IReturnStatement[0];
    public static readonly IReturnStatementNode[] EMPTY_IReturnStatementNode = new IReturnStatementNode[0];
    public static readonly IShiftExpression[] EMPTY_IShiftExpression = new IShiftExpression[0];
    /// <summary>
    /// Static fields keep these arrays reachable for as long as the application domain runs.
    /// Because they hold no elements, each one costs only an array header, whether or not any
    /// caller ever reads it.
    /// </summary>
    public static readonly IShiftExpressionNode[] EMPTY_IShiftExpressionNode = new IShiftExpressionNode[0];
    public static readonly ISignOperatorDeclaration[] EMPTY_ISignOperatorDeclaration = new ISignOperatorDeclaration[0];
    public static readonly ISignOperatorDeclarationNode[] EMPTY_ISignOperatorDeclarationNode = new ISignOperatorDeclarationNode[0];
    public static readonly ISpecificCatchClause[] EMPTY_ISpecificCatchClause = new ISpecificCatchClause[0];
    public static readonly ISpecificCatchClauseNode[] EMPTY_ISpecificCatchClauseNode = new ISpecificCatchClauseNode[0];
    /// <summary>
    /// Statement-list results can return this when a block holds no statements. Any loop over it
    /// then simply does nothing.
    /// </summary>
    public static readonly IStatement[] EMPTY_IStatement = new IStatement[0];
    public static readonly IStatementNode[] EMPTY_IStatementNode = new IStatementNode[0];
    public static readonly IStructDeclaration[] EMPTY_IStructDeclaration = new IStructDeclaration[0];
    public static readonly IStructDeclarationNode[] EMPTY_IStructDeclarationNode = new IStructDeclarationNode[0];
    public static readonly ISwitchLabelStatement[] EMPTY_ISwitchLabelStatement = new ISwitchLabelStatement[0];
    public static readonly ISwitchLabelStatementNode[] EMPTY_ISwitchLabelStatementNode = new ISwitchLabelStatementNode[0];
    public static readonly ISwitchStatement[] EMPTY_ISwitchStatement = new ISwitchStatement[0];
    public static readonly ISwitchStatementNode[] EMPTY_ISwitchStatementNode = new ISwitchStatementNode[0];
    public static readonly IThisExpression[] EMPTY_IThisExpression = new IThisExpression[0];
    public static readonly IThisExpressionNode[] EMPTY_IThisExpressionNode = new IThisExpressionNode[0];
    public static readonly IThrowStatement[] EMPTY_IThrowStatement = new IThrowStatement[0];
    public static readonly IThrowStatementNode[] EMPTY_IThrowStatementNode = new IThrowStatementNode[0];
    /// <summary>
    /// Token nodes get an empty array like every other element kind, so token-level queries can use
    /// the same convention as the rest of the tree.
    /// </summary>
    public static readonly ITokenNode[] EMPTY_ITokenNode = new ITokenNode[0];
    /// <summary>
    /// A cast from object to an array of another interface type is checked against the element type
    /// the array was created with, not against its contents. If ITryStatement is not assignable to
    /// the target element type, the cast throws InvalidCastException even though the array has no
    /// elements.
    /// </summary>
    public static readonly ITryStatement[] EMPTY_ITryStatement = new ITryStatement[0];
    public static readonly ITryStatementNode[] EMPTY_ITryStatementNode = new ITryStatementNode[0];
    public static readonly ITypeAndNamespaceHolder[] EMPTY_ITypeAndNamespaceHolder = new ITypeAndNamespaceHolder[0];
    public static readonly ITypeAndNamespaceHolderNode[] EMPTY_ITypeAndNamespaceHolderNode = new ITypeAndNamespaceHolderNode[0];
    public static readonly ITypeConstructorNode[] EMPTY_ITypeConstructorNode = new ITypeConstructorNode[0];
    public static readonly ITypeDeclaration[] EMPTY_ITypeDeclaration = new ITypeDeclaration[0];
    public static readonly ITypeDeclarationNode[] EMPTY_ITypeDeclarationNode = new ITypeDeclarationNode[0];
    public static readonly ITypeMemberDeclaration[] EMPTY_ITypeMemberDeclaration = new ITypeMemberDeclaration[0];
    public static readonly ITypeMemberDeclarationNode[] EMPTY_ITypeMemberDeclarationNode = new ITypeMemberDeclarationNode[0];
    public static readonly ITypeUsageNode[] EMPTY_ITypeUsageNode = new ITypeUsageNode[0];
    /// <summary>
    /// The second ordinal example: ITypeUsageNode sorts before the ITypeofExpression pair because,
    /// after the prefix IType, the capital U has a lower code than the lower-case o.
    /// </summary>
    public static readonly ITypeofExpression[] EMPTY_ITypeofExpression = new ITypeofExpression[0];
    public static readonly ITypeofExpressionNode[] EMPTY_ITypeofExpressionNode = new ITypeofExpressionNode[0];
    public static readonly IUnaryExpressionNode[] EMPTY_IUnaryExpressionNode = new IUnaryExpressionNode[0];
    public static readonly IUnaryOperatorExpression[] EMPTY_IUnaryOperatorExpression = new IUnaryOperatorExpression[0];
    public static readonly IUnaryOperatorExpressionNode[] EMPTY_IUnaryOperatorExpressionNode = new IUnaryOperatorExpressionNode[0];
    public static readonly IUncheckedExpression[] EMPTY_IUncheckedExpression = new IUncheckedExpression[0];
    public static readonly IUncheckedExpressionNode[] EMPTY_IUncheckedExpressionNode = new IUncheckedExpressionNode[0];
    public static readonly IUncheckedStatement[] EMPTY_IUncheckedStatement = new IUncheckedStatement[0];
    public static readonly IUncheckedStatementNode[] EMPTY_IUncheckedStatementNode = new IUncheckedStatementNode[0];
    public static readonly IUnsafeCodeAddressOfExpression[] EMPTY_IUnsafeCodeAddressOfExpression = new IUnsafeCodeAddressOfExpression[0];
    public static readonly IUnsafeCodeAddressOfExpressionNode[] EMPTY_IUnsafeCodeAddressOfExpressionNode = new IUnsafeCodeAddressOfExpressionNode[0];
    public static readonly IUnsafeCodeFixedPointerDeclaration[] EMPTY_IUnsafeCodeFixedPointerDeclaration = new IUnsafeCodeFixedPointerDeclaration[0];
    public static readonly IUnsafeCodeFixedPointerDeclarationNode[] EMPTY_IUnsafeCodeFixedPointerDeclarationNode = new IUnsafeCodeFixedPointerDeclarationNode[0];
    public static readonly IUnsafeCodeFixedPointerInitializer[] EMPTY_IUnsafeCodeFixedPointerInitializer = new IUnsafeCodeFixedPointerInitializer[0];
    public static readonly IUnsafeCodeFixedPointerInitializerNode[] EMPTY_IUnsafeCodeFixedPointerInitializerNode = new IUnsafeCodeFixedPointerInitializerNode[0];
    public static readonly IUnsafeCodeFixedStatement[] EMPTY_IUnsafeCodeFixedStatement = new IUnsafeCodeFixedStatement[0];
    public static readonly IUnsafeCodeFixedStatementNode[] EMPTY_IUnsafeCodeFixedStatementNode = new IUnsafeCodeFixedStatementNode[0];
    public static readonly IUnsafeCodePointerAccessExpression[] EMPTY_IUnsafeCodePointerAccessExpression = new IUnsafeCodePointerAccessExpression[0];
    public static readonly IUnsafeCodePointerAccessExpressionNode[] EMPTY_IUnsafeCodePointerAccessExpressionNode = new IUnsafeCodePointerAccessExpressionNode[0];
    public static readonly IUnsafeCodePointerIndirectionExpression[] EMPTY_IUnsafeCodePointerIndirectionExpression = new IUnsafeCodePointerIndirectionExpression[0];
    public static readonly IUnsafeCodePointerIndirectionExpressionNode[] EMPTY_IUnsafeCodePointerIndirectionExpressionNode = new IUnsafeCodePointerIndirectionExpressionNode[0];
    public static readonly IUnsafeCodePointerNode[] EMPTY_IUnsafeCodePointerNode = new IUnsafeCodePointerNode[0];
    public static readonly IUnsafeCodeSizeOfExpression[] EMPTY_IUnsafeCodeSizeOfExpression = new IUnsafeCodeSizeOfExpression[0];
    public static readonly IUnsafeCodeSizeOfExpressionNode[] EMPTY_IUnsafeCodeSizeOfExpressionNode = new IUnsafeCodeSizeOfExpressionNode[0];
    public static readonly IUnsafeCodeStackAllocInitializer[] EMPTY_IUnsafeCodeStackAllocInitializer = new IUnsafeCodeStackAllocInitializer[0];
    public static readonly IUnsafeCodeStackAllocInitializerNode[] EMPTY_IUnsafeCodeStackAllocInitializerNode = new IUnsafeCodeStackAllocInitializerNode[0];
    public static readonly IUnsafeCodeUnsafeStatement[] EMPTY_IUnsafeCodeUnsafeStatement = new IUnsafeCodeUnsafeStatement[0];
    public static readonly IUnsafeCodeUnsafeStatementNode[] EMPTY_IUnsafeCodeUnsafeStatementNode = new IUnsafeCodeUnsafeStatementNode[0];
    public static readonly IUsingAliasDirective[] EMPTY_IUsingAliasDirective = new IUsingAliasDirective[0];
    public static readonly IUsingAliasDirectiveNode[] EMPTY_IUsingAliasDirectiveNode = new IUsingAliasDirectiveNode[0];
    public static readonly IUsingDirective[] EMPTY_IUsingDirective = new IUsingDirective[0];
    public static readonly IUsingDirectiveNode[] EMPTY_IUsingDirectiveNode = new IUsingDirectiveNode[0];
    public static readonly IUsingListNode[] EMPTY_IUsingListNode = new IUsingListNode[0];
    public static readonly IUsingNamespaceDirective[] EMPTY_IUsingNamespaceDirective = new IUsingNamespaceDirective[0];
    public static readonly IUsingNamespaceDirectiveNode[] EMPTY_IUsingNamespaceDirectiveNode = new IUsingNamespaceDirectiveNode[0];
    public static readonly IUsingStatement[] EMPTY_IUsingStatement = new IUsingStatement[0];
    public static readonly IUsingStatementNode[] EMPTY_IUsingStatementNode = new IUsingStatementNode[0];
    /// <summary>
    /// Arrays implement ICollection and IEnumerable, so these fields can be returned where either
    /// is expected. Count is then 0, and the first MoveNext on an enumerator taken from them
    /// returns false.
    /// </summary>
    public static readonly IVariableDeclaration[] EMPTY_IVariableDeclaration = new IVariableDeclaration[0];
    public static readonly IVariableDeclarationNode[] EMPTY_IVariableDeclarationNode = new IVariableDeclarationNode[0];
    public static readonly IVariableInitializer[] EMPTY_IVariableInitializer = new IVariableInitializer[0];
    public static readonly IVariableInitializerNode[] EMPTY_IVariableInitializerNode = new IVariableInitializerNode[0];
    /// <summary>
    /// A new entry should use the same initializer form, new T[0] with T equal to the field's
    /// declared element type. That keeps GetElementType and any covariant view consistent with the
    /// field's name.
    /// </summary>
    public static readonly IWhileStatement[] EMPTY_IWhileStatement = new IWhileStatement[0];
    /// <summary>
    /// This is the last entry in alphabetical order. A new type that sorts after
    /// IWhileStatementNode goes below this line.
    /// </summary>
    public static readonly IWhileStatementNode[] EMPTY_IWhileStatementNode = new IWhileStatementNode[0];
  }
}
