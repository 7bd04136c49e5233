/*
 * Holds the base type for editor actions, helpers that read the editor, file, token, reference and
 * declared element out of an IDataContext, shortcut and ID constants, and a set of code-completion
 * rules. Each completion rule pairs IsApplicable with Apply, and Apply edits the shared IList of
 * lookup items in place by removing, replacing, adding or rewriting entries. Action.Prepare
 * refuses to run while the shell allows write access, and otherwise commits external file changes
 * and all PSI documents so later reads see current text. DataContextUtil looks values up by
 * DataConstants keys, and GetSourceReference hands its candidate references to
 * PsiDataContext.SelectReference to pick one.
 */
namespace JetBrains.MelbeTra.Actions
{
	using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;

	/// <summary>
	/// Subclasses supply Execute, IsAvailable and Description; Prepare and GetUIStatus are built on
	/// top of them and can be overridden.
	/// </summary>
	public abstract class Action
	{
		protected Action()
		{
		}

		#region Abstract methods

		public abstract void Execute(IDataContext invocationContext);
		public abstract bool IsAvailable(IDataContext context);
		public abstract string Description {get;}

		public virtual string ButtonText
		{
			get { return myButtonText; }
			set { myButtonText = value; }
		}
		/// <summary>
		/// Starts as an empty string, so ButtonText is never null unless a caller sets it to null.
		/// </summary>
		string myButtonText = string.Empty;
		
		#endregion

		#region Concrete methods

		/// <summary>
		/// Throws UnavailableException while the shell reports write access as allowed. Otherwise,
		/// when the context carries a solution, it commits external changes (skipped if there is no
		/// FileManager) and then all PSI documents; with no solution nothing is committed.
		/// </summary>
		public virtual void Prepare(IDataContext context)
		{
			if (JetBrains.MelbeTra.Shell.Shell.Instance.IsWriteAccessAllowed)
			{
				throw new UnavailableException("Write action is in progress");
			}

			ISolution solution = (ISolution)context.GetData(DataConstants.SOLUTION);
			if (solution != null)
			{
                FileManager fileManager = FileManager.GetInstance(solution);
                if (fileManager != null)
                    fileManager.CommitExternalChanges();
                Psi.PsiManager.GetInstance(solution).CommitAllDocuments();
			}
		}

		public virtual UIStatus GetUIStatus(IDataContext context)
		{
			bool available = IsAvailable(context);
			// AVAILABLE is always set; it is ORed with OPTIONAL when IsAvailable returns true and
			// with DISABLED otherwise, so UIStatus is used as a set of flags.
			return (UIStatus) (UIStatus.AVAILABLE | (available ? UIStatus.OPTIONAL : UIStatus.DISABLED));
		}
		#endregion
	}
}
namespace JetBrains.MelbeTra.Actions
{
	using System;

	using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.ProjectModel;
	using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Actions.Impl;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Util;
using System.IO;
using JetBrains.MelbeTra.Shell;
    using JetBrains.MelbeTra.Psi.ExpectedTypes;

	/// <summary>
	/// Static helpers only; the private constructor keeps the class from being instantiated.
	/// </summary>
	public sealed class DataContextUtil
	{
		private DataContextUtil()
		{
		}

		/// <summary>
		/// Returns null when the context holds no editor or the editor's document has no PSI file.
		/// </summary>
		public static ITokenNode GetSourceTokenFromEditor(IDataContext dataContext)
		{
			IEditor editor = (IEditor) dataContext.GetData(DataConstants.EDITOR);
			if (editor != null)
				return GetSourceTokenFromEditor(editor);
			return null;
		}

		/// <summary>
		/// Chooses the language service from the extension of the project item's location, then
		/// asks it whether the token's type is overloadable.
		/// </summary>
		public static bool IsOverloadableToken(IProjectItem projectItem, ITokenNode token)
		{
			LanguageService service = LanguageService.GetLanguageService(LanguageService.GetLanguageTypeByFileExtension(Path.GetExtension(projectItem.Location)));
			return service.OverloadableToken(token.GetTokenType());
		}

		/// <summary>
		/// The PSI_TYPE_OR_TYPE_MEMBER value may be a type, which is returned as is, or a member,
		/// which yields its containing type; anything else yields null.
		/// </summary>
		public static ITypeElement GetContainingTypeElement(IDataContext context)
		{
			object obj = context.GetData(DataConstants.PSI_TYPE_OR_TYPE_MEMBER);
			if (obj is ITypeElement)
				return (ITypeElement)obj;
			if (obj is ITypeMember)
				return ((ITypeMember)obj).GetContainingType();
			return null;
		}

		/// <summary>
		/// A null context or a context without an editor gives null instead of throwing.
		/// </summary>
		public static IFileNode GetSourceFileFromDataContext(IDataContext context)
		{
			if (context == null)
			{
				return null;
			}
			IEditor editor = (IEditor) context.GetData(DataConstants.EDITOR);
			if (editor == null)
			{
				return null;
			}
            return GetSourceFileFromEditor(editor);
        }
		/// <summary>
		/// Asks the PsiManager of the project item's solution for the item's PSI file and returns
		/// its tree node, or null when there is none.
		/// </summary>
		public static IFileNode GetSourceFileFromDocument(IDocument document)
		{
			IProjectItem item = document.ProjectItem;
			IFile file = PsiManager.GetInstance(item.GetSolution()).GetPsiFile(item);
			if (file != null)
				return (IFileNode)file.ToTreeNode();
			return null;
		}

		public static IFileNode GetSourceFileFromEditor(IEditor editor)
		{
			IDocument doument = editor.Document;
			return GetSourceFileFromDocument(doument);
		}

        /// <summary>
        /// Uses the token before the caret offset, so a caret right after an identifier still finds
        /// that identifier.
        /// </summary>
        public static ITokenNode GetSourceTokenFromEditor(IEditor editor)
        {
            ITokenNode sourceToken = null;
            IFileNode sourceFile = GetSourceFileFromEditor(editor);
            if (sourceFile != null)
            {
                int offset = editor.CaretModel.GetOffset();
                sourceToken = sourceFile.FindTokenBefore(offset);
            }
            return sourceToken;
        }

        /// <summary>
        /// Looks the name up in the solution-wide declarations cache. When there is no exact match,
        /// the name is split with StringUtil.SplitFQName; the first part is looked up as a type and
        /// the second is used as a member name within it. A null name or solution, a missing type,
        /// or a first part that is not a type element all give null.
        /// </summary>
        public static IDeclaredElement GetDeclaredElement(ISolution solution, string fullyQualifiedName)
		{
			if (fullyQualifiedName != null && solution != null)
			{
				DeclarationsCacheScope cacheScope = DeclarationsCacheScope.SolutionScope(solution, true);
				IDeclarationsCache cache = PsiManager.GetInstance(solution).GetDeclarationsCache(cacheScope);
				IDeclaredElementInfo info = cache[fullyQualifiedName];
				if (info != null)
				{
					return info.GetDeclaredElement();
				}
				else
				{
					string[] split = StringUtil.SplitFQName(fullyQualifiedName);
					info = cache[split[0]];
					if (info == null)
						return null;
					ITypeElement type = info.GetDeclaredElement() as ITypeElement;
					if (type != null)
					{
						ITypeMember[] members = type.GetMembers(split[1]);
						// When the member name is overloaded, only the first member returned by
						// GetMembers is used.
						if (members.Length >= 1)
							return members[0];
						else 
							return null;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Gathers every reference at the caret offset and lets PsiDataContext.SelectReference
		/// choose one. Returns null without an editor or without a PSI file.
		/// </summary>
		public static IReference GetSourceReference(IDataContext context)
		{
			IEditor editor = (IEditor) context.GetData(DataConstants.EDITOR);
			if (editor != null)
			{
				int offset = editor.CaretModel.GetOffset();
				IFileNode sourceFile = GetSourceFileFromEditor(editor);
				if (sourceFile == null)
					return null;
                IReference[] refs = sourceFile.FindReferencesAt(new TextRange(offset));
                return PsiDataContext.SelectReference(offset, refs);
            }
			return null;
		}
	}
}
namespace JetBrains.MelbeTra.Actions
{
	using System;

	/// <summary>
	/// The message names the duplicated ID.
	/// </summary>
	public class DuplicateActionIDException: Exception
	{
		public DuplicateActionIDException(string actionID):
			base("Action with ID " + actionID + " is already registered in the environment")
		{
		}
	}
}
namespace JetBrains.MelbeTra.Actions
{
    /// <summary>
    /// Keys passed to IDataContext.GetData. Providers and the contexts in Impl compare the string
    /// values, so changing a value breaks every lookup that uses it.
    /// </summary>
    public abstract class DataConstants
    {
        public const string EDITOR = "editor";
        public const string PROJECT_ITEM = "projectItem";
        public const string PROJECT_ITEMS = "projectItems";
        public const string SOLUTION = "solution";
        public const string SCREEN_POINT = "screenPoint";
        public const string PSI_DECLARED_ELEMENT = "psiDeclaredElement";
        public const string PSI_TYPE_OR_TYPE_MEMBER = "psiTypeMember";
        public const string CONFIG_XML_ELEMENT = "configXmlFile";

        protected DataConstants()
        {
        }
    }
}
namespace JetBrains.MelbeTra.Actions
{
	using System;

	/// <summary>
	/// Scope is optional and stays null when the parameterless constructor is used; ToString
	/// returns the scope, possibly null.
	/// </summary>
	public abstract class Shortcut
	{
		string myScope = null;
		public string Scope
		{
			get { return myScope; }
		}

		public Shortcut()
		{
		}

		public Shortcut(string scope)
		{
			myScope = scope;
		}

        public override string ToString()
		{
			return myScope;
		}
	}
}
namespace JetBrains.MelbeTra.Actions
{
using System;

using JetBrains.MelbeTra.Shell;

	public class KeyboardShortcut: Shortcut
	{
		string myFirstKeyCombination = null;
		public string FirstKeyCombination
		{
			get { return myFirstKeyCombination; }
		}

		string mySecondKeyCombination = null;
		public string SecondKeyCombination
		{
			get { return mySecondKeyCombination; }
		}

		public KeyboardShortcut(string scope, string firstKey, string secondKey): base(scope)
		{
			myFirstKeyCombination = firstKey;
			mySecondKeyCombination = secondKey;
		}

		public KeyboardShortcut(string firstKey, string secondKey): this(null, firstKey, secondKey)
		{
		}

        public override string ToString()
        {
            // Example: scope "Editor" with keys "Ctrl+K" and "Ctrl+C" gives
            // "Editor::Ctrl+K,Ctrl+C". A null second key drops the comma part, and a null scope
            // concatenates as empty, giving "::Ctrl+K".
            return Scope + "::" + myFirstKeyCombination +
                (mySecondKeyCombination != null ? "," + mySecondKeyCombination : "");
        }
	}
}
namespace JetBrains.MelbeTra.Actions
{
	using System;

	public sealed class WellKnownActions
	{
		public const string CODE_COMPLETION = "CompleteCode";
		public const string SHOW_INTENTIONS = "ShowIntentionActions";

		private WellKnownActions()
		{
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	using System;

using System.Collections;
using JetBrains.MelbeTra.Psi;

	/// <summary>
	/// Finds type-element items that share a TypeInName and replaces each of them with a
	/// TypeNameCodeCompletionResultItem whenever two or more items share that name.
	/// </summary>
	public class AmbiguityRule : IRule
	{
		public AmbiguityRule()
		{
		}

		public bool IsApplicable(CodeCompletionContext context)
		{
			return true;
		}

		public void Apply(CodeCompletionContext context, IList result)
		{
			// The loop only merges runs of consecutive items with equal TypeInName, so grouping
			// depends on the order that LookupItemComparer produces. Sorting a copy leaves
			// result's order untouched while it is edited.
			ArrayList sortedResult = new ArrayList(result);
			sortedResult.Sort(new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.LookupUtil.LookupItemComparer());
			string currentName = "";
			ArrayList commonItems = new ArrayList();
			for (int i = 0; i < sortedResult.Count; i++)
			{
				DeclaredElementLookupItem item = sortedResult[i] as DeclaredElementLookupItem;
				if (item != null && item.ElementInfo != null && item.ElementInfo.IsTypeElement)
				{
					if (item.TypeInName != currentName) 
					{
						// A change of name flushes the group collected so far. The first flush
						// runs on an empty list and does nothing.
						DoReplacement(commonItems, result);
						commonItems.Clear();
						commonItems.Add(item);
						currentName = item.TypeInName;
					}
					else 
					{
						commonItems.Add(item);
					}
				}
			}
			// Flushes the final group, which the loop never closes itself.
			DoReplacement(commonItems, result);
		}

		/// <summary>
		/// A group of one is left alone. In a larger group each item is removed and a new item
		/// built from its ElementInfo is appended, so a group of three yields three new items at
		/// the end of result.
		/// </summary>
		static void DoReplacement(ArrayList common, IList result)
		{
			if (common.Count > 1)
			{
				foreach (DeclaredElementLookupItem item in common)
				{
					result.Remove(item);
					result.Add(new TypeNameCodeCompletionResultItem(item.ElementInfo));
				}
			}
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi;

    public class AttributeListRule : IRule
	{
		public AttributeListRule()
		{
		}

		/// <summary>
		/// Walks up from the completion node and returns true only when an enclosing attribute has
		/// a name whose range contains the completion node's range, that is, while the attribute
		/// name is being typed.
		/// </summary>
		public bool IsApplicable(CodeCompletionContext context)
		{
			for (ITreeNode node = context.TreeNode; node != null; node = node.Parent)
			{
				if (node is IAttributeNode)
				{
					IAttribute attr = (JetBrains.MelbeTra.Psi.IAttribute)((IAttributeNode)node).ToElement();
					if (attr.Name != null)
					{
						if (attr.Name.ToTreeNode().GetRange().Contains(context.TreeNode.GetRange()))
							return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Checks IsApplicable again itself, so the method does nothing outside an attribute name.
		/// Only CLASS items whose short name ends in "Attribute" and whose direct superclass is the
		/// predefined Attribute type are replaced; a class deriving from another attribute class is
		/// kept.
		/// </summary>
		public void Apply(CodeCompletionContext context, IList result)
		{
			if (!IsApplicable(context))
				return;
			Hashtable map = new Hashtable();
			foreach (LookupItemBase item in result)
			{
				DeclaredElementLookupItem elementItem = item as DeclaredElementLookupItem;
				if (elementItem != null)
				{
					if (elementItem.ElementInfo.GetSymbolType() == DeclaredElementType.CLASS) 
					{
						if (elementItem.ElementInfo.ShortName.EndsWith("Attribute")) 
						{
							IClass elementClass = (IClass) elementItem.ElementInfo.GetDeclaredElement();
							IClass superClass = elementClass != null ? elementClass.GetSuperClass() : null;
							if (elementClass != null && superClass != null && superClass.Equals(elementClass.GetManager().Predefined.Type.Attribute.GetTypeElement()))
							{
								map.Add(elementItem, CodeCompletionResultItemFactory.CreateAttributeItem(elementItem.ElementInfo, context));
							}
						}
					}
				}
			}
			// Replacements are applied after the scan because changing result while foreach
			// enumerates it would invalidate the enumerator.
			foreach (LookupItemBase item in map.Keys)
			{
				result.Remove(item);
				result.Add((LookupItemBase) map[item]);
			}
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi;

    public class BaseClassesRule: IRule
	{
		/// <summary>
		/// True only inside an extends list, and only while the completion node lies within one of
		/// that list's ExtendedInterfaces usages.
		/// </summary>
		public bool IsApplicable(CodeCompletionContext context)
		{
		    IExtendsListNode extendsList = GetExtendsListNode(context.TreeNode);
			if (extendsList != null)
			{
				foreach (IDeclaredTypeUsageNode usage in extendsList.ExtendedInterfaces)
				{
					if (usage.Contains(context.TreeNode))
						return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Returns the nearest extends list among the node and its ancestors, or null.
        /// </summary>
        private IExtendsListNode GetExtendsListNode(ITreeNode treeNode)
        {
            while (treeNode != null)
		    {
                IExtendsListNode node = treeNode as IExtendsListNode;
                if (node != null)
                    return node;
                treeNode = treeNode.Parent;
            }
            return null;		
        }

        /// <summary>
        /// Uses the nearest enclosing class declaration and leaves result unchanged when there is
        /// none. Removes sealed items and the item naming the class being declared, matched by
        /// qualified name. Removal is deferred until the scan is finished.
        /// </summary>
        public void Apply(CodeCompletionContext context, IList result)
		{
			IClassDeclaration decl = null;
			ITreeNode treeNode = context.TreeNode;
			while (treeNode != null)
			{
				if (treeNode is IClassDeclarationNode)
				{
					decl = ((IClassDeclarationNode)treeNode).ToElement() as IClassDeclaration;
					break;
				}	
				treeNode = treeNode.Parent;
			}
			if (decl == null)
				return;

			IClass declaringClass = decl.DeclaredElement as IClass;
			ArrayList itemsToBeRemoved = new ArrayList();
			foreach (LookupItemBase item in result)
			{
					DeclaredElementLookupItem elementItem = item as DeclaredElementLookupItem;
					if (elementItem != null)
					{
						if (elementItem.ElementInfo.IsSealed)
							itemsToBeRemoved.Add(item);

						if (elementItem.ElementInfo.QualifiedName == declaringClass.QualifiedName)
							itemsToBeRemoved.Add(item);
					}
			}

			foreach (LookupItemBase item in itemsToBeRemoved)
			{
				result.Remove(item);
			}
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Util;

    public class DelegateCreationRule : IRule
	{
		public bool IsApplicable(CodeCompletionContext context)
		{
			// Only the nearest enclosing object creation expression decides the result: true when
			// its type is implicitly convertible to the predefined Delegate type. Ancestors
			// further out are not checked.
			for (ITreeNode treeNode = context.TreeNode; treeNode != null; treeNode = treeNode.Parent)
			{
				if (treeNode is IObjectCreationExpressionNode)
				{
					IObjectCreationExpression expr = (JetBrains.MelbeTra.Psi.IObjectCreationExpression)((IObjectCreationExpressionNode)treeNode).ToElement();
					return expr.Type().IsImplicitlyConvertibleTo(Predefined.GetInstance(expr.GetManager().Solution).Type.Delegate);
				}
			}
			return false;
		}

		/// <summary>
		/// For method-set items and declared-element items of METHOD kind, it clears insert and
		/// replace text, resets their ranges and caret offsets to 0 and sets the tail to none.
		/// Other items are left as they are. Only item fields change, never the list itself, so
		/// editing during the foreach is fine.
		/// </summary>
		public void Apply(CodeCompletionContext context, IList result)
		{
			foreach (LookupItemBase item in result)
			{
				MethodSetLookupItem methodSetItem = item as MethodSetLookupItem;
				if (methodSetItem == null)
				{
					DeclaredElementLookupItem deClookupItem = item as DeclaredElementLookupItem;
					if (deClookupItem == null || deClookupItem.ElementInfo.GetSymbolType() != DeclaredElementType.METHOD)
						continue;
				}
				item.InsertText = "";
				item.InsertRange = new TextRange(0);
				item.InsertCaretOffset = 0;
				item.ReplaceText = "";
				item.ReplaceRange = new TextRange(0);
				item.ReplaceCaretOffset = 0;
				item.TailType = TailType.None;
			}
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	using System;

	using System.Collections;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Psi.ExpectedTypes;
	using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
	using JetBrains.MelbeTra.Util;

	/// <summary>
	/// Applies only to doc comment references. It clears the insert and replace text, caret offsets
	/// and tail of declared-element and method-set items, but unlike DelegateCreationRule it leaves
	/// their ranges unchanged.
	/// </summary>
	public class DocCommentCompletionRule : IRule
	{
		public DocCommentCompletionRule()
		{
		}

		public bool IsApplicable(CodeCompletionContext context)
		{
			return context.Reference is IDocCommentReference;
		}

		public void Apply(CodeCompletionContext context, IList result)
		{
			foreach (ILookupItem item in result)
			{
				DeclaredElementLookupItem dItem = item as DeclaredElementLookupItem;
				if (dItem != null)
				{
					dItem.ReplaceText = "";
					dItem.InsertText = "";
					dItem.ReplaceCaretOffset = 0;
					dItem.InsertCaretOffset = 0;
					dItem.TailType = TailType.None;
				}
				MethodSetLookupItem mItem = item as MethodSetLookupItem;
				if (mItem != null)
				{
					mItem.ReplaceText = "";
					mItem.InsertText = "";
					mItem.ReplaceCaretOffset = 0;
					mItem.InsertCaretOffset = 0;
					mItem.TailType = TailType.None;
				}
			}
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.CodeCompletion.Rules
{
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Psi;

    public class FilterDuplicatesRule : JetBrains.MelbeTra.CodeInsight.Editor.Actions.IRule
	{
		public bool IsApplicable(CodeCompletionContext context)
		{
			return true;
		}

		public bool CanGenerate
		{
			get {return false;}
		}

		/// <summary>
		/// Types and namespaces are keyed by qualified name string and every other element by its
		/// declared element object, so the Hashtable relies on that object's Equals and
		/// GetHashCode.
		/// </summary>
		object GetID(IDeclaredElementInfo declaredElementInfo)
		{
			DeclaredElementType type = declaredElementInfo.GetSymbolType();
			if (declaredElementInfo.IsTypeElement || type == DeclaredElementType.NAMESPACE)
				return declaredElementInfo.QualifiedName;
			else
				return declaredElementInfo.GetDeclaredElement();
		}

		public void Apply(CodeCompletionContext context, IList result)
		{
			Hashtable elements = new Hashtable();
			ArrayList toBeRemoved = new ArrayList();
			foreach (ILookupItem item in result)
			{
				DeclaredElementLookupItem elementItem = item as DeclaredElementLookupItem;
				if (elementItem != null)
				{
					IDeclaredElementInfo info = elementItem.ElementInfo;
					object id = GetID(info);
					if (!elements.ContainsKey(id))
					{
						elements.Add(id, elementItem);
					}
					else 
					{
						DeclaredElementLookupItem existing = (DeclaredElementLookupItem) elements[id];
						// Keeps the item with the shorter TypeInName. For example, with lengths 10
						// and 4 the length-4 item stays; on a tie the item seen first stays.
						if (existing.TypeInName.Length > elementItem.TypeInName.Length)
						{
							elements[id] = elementItem;
							toBeRemoved.Add(existing);
						}
						else
						{
							toBeRemoved.Add(elementItem);
						}
					}
				}
			}
			// Duplicates are removed only after enumeration ends so that result is not changed
			// during the foreach.
			foreach (DeclaredElementLookupItem elementItem in toBeRemoved)
			{
				result.Remove(elementItem);
			}
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	using System;

	using System.Collections;
	using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Psi.ExpectedTypes;
	using JetBrains.MelbeTra.Psi.Resolve;

	public class KeywordCompletionRule : IRule
	{
		public KeywordCompletionRule()
		{
		}

		/// <summary>
		/// Never applies to smart completion or when keyword completion is switched off. Inside a
		/// comment token it applies only to doc comment references, and it is rejected for
		/// references that already have a qualifier.
		/// </summary>
		public bool IsApplicable(CodeCompletionContext context)
		{
			if (context is SmartCodeCompletionContext)
				return false;
			if (CodeCompletionController.Instance.KeywordCompletionEnabled) 
			{
				ITokenNode tokenNode = context.TreeNode as ITokenNode;
				if (tokenNode != null && (tokenNode is ICommentNode))
				{
					return context.Reference is IDocCommentReference;
				}
				IQualifiableReference qRef = context.Reference as IQualifiableReference;
				if (qRef != null)
				{
					if (qRef.IsQualified())
						return false;
				}
				return true;
			}
			return false;
		}

		public void Apply(CodeCompletionContext context, IList result)
		{
			// Doc comment references get only type keywords at least KeywordCompletionMinLength
			// long, and only when the reference is qualifiable; other doc comment references add
			// nothing. Either way it returns before the general suggestions.
			IDocCommentReference reference = context.Reference as IDocCommentReference;
			if (reference != null)
			{
				if (reference is IQualifiableReference)
				{
					string[] keywords = KeywordCompletionUtil.GetTypeKeywords();
					foreach (string keyword in keywords)
					{
						if (keyword.Length >= CodeCompletionController.Instance.KeywordCompletionMinLength)
							result.Add(CodeCompletionResultItemFactory.CreateEmphasizedTextualitem(keyword, "", context));
					}
				}
				return;
			}
			// Elsewhere it adds KeywordCompletionUtil's suggestions for the node, filtered by the
			// same minimum length, and gives each its own tail type.
			KeywordCompletionUtil.KeywordCompletionResult[] keywordResult = KeywordCompletionUtil.Suggest(context.TreeNode, CodeCompletionController.Instance.KeywordCompletionMinLength);
			foreach (KeywordCompletionUtil.KeywordCompletionResult item in keywordResult)
			{
				LookupItemBase compItem = CodeCompletionResultItemFactory.CreateEmphasizedTextualitem(item.Keyword, "", context);
                compItem.TailType = item.Type;
				result.Add(compItem);
			}
		}
	}
}
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.Util;

    public class NameSuggestionRule : IRule
	{
		/// <summary>
		/// Tags items created by this rule, with the key stored as its own value.
		/// </summary>
		public static Key NAME_KEY = new Key("NAME");
		
		public NameSuggestionRule()
		{
		}

		/// <summary>
		/// True when the completion node's range is the name range of a parameter, local variable,
		/// field, foreach variable or catch variable declaration.
		/// </summary>
		public bool IsApplicable(CodeCompletionContext context)
		{
			ITreeNode node = context.TreeNode.ToElement().GetContainingFile().ToTreeNode();
			IDeclarationNode decl = SourceDeclarationNavigator.GetDeclarationByNameRange(node, context.TreeNode.GetRange());
			if (decl is IParameterDeclarationNode)
			{
				return true;
			}
			else if (decl is ILocalVariableDeclarationNode)
			{
				return true;
			}
			else if (decl is IFieldDeclarationNode)
			{
				return true;
			}
			else if (decl is IForeachVariableDeclarationNode)
			{
				return true;
			}
			else if (decl is ICatchVariableDeclarationNode)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reports feature use to TipsManager when one exists. Names are suggested at the start of
		/// the name range for the typed prefix; a null result adds nothing.
		/// </summary>
		public void Apply(CodeCompletionContext context, IList result)
		{
			TipsManager tips = TipsManager.Instance;
			if (tips != null)
				tips.FeatureIsUsed("VariableNameCompletion");
			ITreeNode node = context.TreeNode.ToElement().GetContainingFile().ToTreeNode();
			string prefix = context.GetPrefix();
			Name [] names = NamingUtil.SuggestNamesAt(node, context.NameRange.StartOffset, prefix);
			if (names != null)
			{
				foreach (Name name in names)
				{
					LookupItemBase item = CodeCompletionResultItemFactory.CreateTextualitem(name.ToString(), context);
					item.PutData(NAME_KEY, NAME_KEY);
					result.Add(item);
				}
			}
		}
	}
}
