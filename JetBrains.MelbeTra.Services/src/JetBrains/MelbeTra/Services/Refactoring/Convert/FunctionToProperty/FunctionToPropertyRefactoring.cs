/*
 * Turns a method shaped like a getter or setter, and every method implementing it, into a property
 * accessor named myName, and rewrites calls into property reads or assignments. The constructor
 * checks the method's shape, gathers usages and implementations, and builds a conflict searcher
 * over the same usages. Execute rewrites call sites first and converts the declarations
 * afterwards. GetDocuments lists the files involved, and the conflict searcher reports usages that
 * are not direct calls, which Execute leaves untouched.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using PsiSearch = JetBrains.MelbeTra.Psi.Search;

using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty
{
	public class FunctionToPropertyRefactoring
	{
		private IMethod myMethod;
		private string myName;
		private FunctionRole myRole;
		/// <summary>
		/// Usages of myMethod, including those through implementations, gathered once in the
		/// constructor. Execute and the conflict searcher both work from this snapshot.
		/// </summary>
		private IReference[] myReferences;
		/// <summary>
		/// Implementations of myMethod, followed by myMethod itself. Each one is converted.
		/// </summary>
		private IMethod[] myMethods;

		private FunctionToPropertyConflictSearcher myConflictSearcher;

		public FunctionToPropertyRefactoring(IMethod method, string name, FunctionRole role, IProgressIndicator pi)
		{
			Logger.Assert(role != FunctionRole.None);
			Logger.Assert(method != null);
			Logger.Assert(CheckMethodForRole(method, role));
			
			myMethod = method;
			myName = name;
			myRole = role;

			SearchReferencesAndDeclarations(pi);

			myConflictSearcher = new FunctionToPropertyConflictSearcher(myReferences);
		}

		private static bool CheckMethodForRole(IMethod method, FunctionRole role)
		{
			PsiManager psiManager = method.GetManager();
			Logger.Assert(role != FunctionRole.None);
			
			if (role==FunctionRole.Getter)
			{
				// A getter must return a value and take no parameters, e.g. int GetCount().
				return !method.ReturnType.Equals(psiManager.Predefined.Type.Void) && method.Parameters.Length == 0 ;
			}
			else
			{
				// A setter must return void and take exactly one parameter, e.g. void SetCount(int
				// c).
				return method.ReturnType.Equals(psiManager.Predefined.Type.Void) && method.Parameters.Length == 1;
			}			
		}

		private void SearchReferencesAndDeclarations(IProgressIndicator pi)
		{
			PsiManager myManager = myMethod.GetManager();
			
			PsiSearch.FindResultConsumer consumer = new PsiSearch.FindResultConsumer();
			
			PsiSearch.SearchAction action =
				new PsiSearch.SearchAction(
					myManager.Finder,
					myMethod,
					consumer,
					PsiSearch.SearchPattern.FIND_USAGES | PsiSearch.SearchPattern.FIND_IMPLEMENTORS_USAGES);
			
			// Runs synchronously on the caller's progress indicator.
			action.Task.Invoke(pi);

			myReferences = (IReference[]) consumer.GetResults(typeof(IReference));

			consumer = new PsiSearch.FindResultConsumer();

			// Implementations are searched across the whole solution without progress reporting.
			myManager.Finder.FindImplementingMembers(myMethod, JetBrains.MelbeTra.Psi.SearchDomainFactory.CreateSearchDomain(myManager.Solution, false), consumer, true, NullProgressIndicator.INSTANCE);
			ArrayList arrayList = new ArrayList(consumer.GetResults());
			arrayList.Add(myMethod);
			myMethods = (IMethod[]) arrayList.ToArray(typeof(IMethod));
		}

		public void Execute()
		{
			PsiManager myManager= myMethod.GetManager();

			foreach(IReference reference in myReferences)
			{
				IReferenceExpression referenceExpression = reference.GetElement() as IReferenceExpression;
				if (referenceExpression == null)
				{
					continue;
				}

				IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(referenceExpression);
				// A reference that is not directly invoked is left unchanged. SearchConflicts
				// reports exactly these.
				if (invocationExpression == null) continue;
				IExpression newExpression = null;

				if (myRole == FunctionRole.Getter)
				{
					IExpression qualifier = referenceExpression.QualifierExpression;
					if (qualifier != null)
					{
						// a.GetCount() becomes a.Count; without a qualifier, GetCount() becomes
						// Count.
						newExpression = myManager.ElementFactory.CreateExpression("$0.$1", qualifier, myName); 
					}
					else
					{
						newExpression = myManager.ElementFactory.CreateExpression("$0", myName);
					}
				}
				else
				{
					// Calls with a different argument count are skipped.
					if (invocationExpression.Arguments.Length != 1) continue;

					IExpression qualifier = referenceExpression.QualifierExpression;
					IArgument argument = invocationExpression.Arguments[0];
					if (qualifier != null)
					{
						// a.SetCount(x) becomes a.Count = x, keeping the argument expression as
						// written.
						newExpression = myManager.ElementFactory.CreateExpression("$0.$1 = $2", qualifier, myName, argument.Value);
					}
					else
					{
						newExpression = myManager.ElementFactory.CreateExpression("$0 = $1", myName, argument.Value);
					}
				}

				if (newExpression != null)
				{
					invocationExpression.ReplaceBy(newExpression);
				}
			}

			// Declarations are converted only after every recorded call site has been rewritten.
			ProcessMethods();
		}

		private void ProcessMethods()
		{
			foreach(IMethod member in myMethods)
			{
				ProcessMethod(member);
			}
		}

		private void ProcessMethod(IMethod method)
		{
			PsiManager manager = method.GetManager();
			ITypeElement containingType = method.GetContainingType();
			// Only the first declaration of each method is converted.
			IMethodDeclaration methodDeclaration = (IMethodDeclaration) method.GetDeclarations()[0];

			Logger.Assert(containingType != null);

			ITypeMember[] members = containingType.GetMembers(myName);

			IProperty property = null;

			// An existing property with the target name receives the new accessor, and the asserts
			// require that this role's accessor is still missing. If no member is a property,
			// property ends as null, because each iteration overwrites it.
			foreach(ITypeMember member in members)
			{
				property = member as IProperty;
				if (property != null)
				{
					if (myRole == FunctionRole.Getter)
					{
						Logger.Assert(property.Getter == null);
						break;
					}
					else
					{
						Logger.Assert(property.Setter == null);
						break;
					}
				}
			}

			bool propertyWasCreated = false;

			if (property == null)
			{
				IPropertyDeclaration propertyDeclaration2;

				// A new property takes its type from the setter's parameter or from the getter's
				// return type. It is not yet inserted into the type.
				if (myRole == FunctionRole.Setter)
				{
					propertyDeclaration2 = (IPropertyDeclaration) manager.ElementFactory.CreateTypeMemberDeclaration(
																	  "$0 $1 {}", method.Parameters[0].Type, myName);
				}
				else
				{
					propertyDeclaration2 = (IPropertyDeclaration) manager.ElementFactory.CreateTypeMemberDeclaration(
																	  "$0 $1 {}", method.ReturnType, myName);					
				}

				property = (IProperty) propertyDeclaration2.DeclaredElement;
				propertyWasCreated = true;
			}

			if (myRole == FunctionRole.Setter)
			{
				IParameter parameter = method.Parameters[0];
				// The parameter is renamed to value so that the moved body uses the setter's
				// implicit parameter. This must happen before the body is copied below.
				new global::MelbeTra.RenameRefactoring(new global::MelbeTra.AtomicRename[] { new global::MelbeTra.AtomicRename(parameter, "value") }, manager.Solution, NullProgressIndicator.INSTANCE).Execute();
			}
			
			// Interface members and abstract methods get an accessor with no body.
			bool bodyRequired = !(containingType is IInterface) && !method.IsAbstract;

			IPropertyDeclaration propertyDeclaration = (IPropertyDeclaration) property.GetDeclarations()[0];

			IAccessorDeclaration accessorDeclaration = manager.ElementFactory.CreateAccessorDeclaration(myRole == FunctionRole.Getter ? AccessorKind.GETTER : AccessorKind.SETTER, bodyRequired);
			if (bodyRequired)
			{
				accessorDeclaration.SetBody(methodDeclaration.Body);
			}

			propertyDeclaration.AddAccessorDeclarationBefore(accessorDeclaration, null);
			// The method's modifiers replace the property's, including those of an existing
			// property.
			propertyDeclaration.SetAccessRights(method.GetAccessRights());
			propertyDeclaration.SetStatic(method.IsStatic);
			propertyDeclaration.SetAbstract(method.IsAbstract);
			propertyDeclaration.SetVirtual(method.IsVirtual);
			propertyDeclaration.SetOverride(method.IsOverride);

			using(WriteLockCookie.Create(propertyDeclaration.IsPhysical()))
			{
				CodeFormatter.Format(propertyDeclaration.ToTreeNode());
			}

			ITypeDeclaration typeDeclaration = methodDeclaration.GetContainingTypeDeclaration();
			
			// Only a newly created property is inserted, right after the method, since an existing
			// one is already in the type. The method is removed in either case. Other kinds of
			// type declaration are left unchanged.
			if (typeDeclaration is IClassDeclaration)
			{
				IClassDeclaration classDeclaration = (IClassDeclaration) typeDeclaration;
				if (propertyWasCreated)
				{
					classDeclaration.AddTypeMemberDeclarationAfter(propertyDeclaration, methodDeclaration);
				}
				classDeclaration.RemoveMethodDeclaration(methodDeclaration);
			}
			if (typeDeclaration is IInterfaceDeclaration)
			{
				IInterfaceDeclaration interfaceDeclaration = (IInterfaceDeclaration) typeDeclaration;
				if (propertyWasCreated)
				{
					interfaceDeclaration.AddTypeMemberDeclarationAfter(propertyDeclaration, methodDeclaration);
				}
				interfaceDeclaration.RemoveMethodDeclaration(methodDeclaration);
			}
			if (typeDeclaration is IStructDeclaration)
			{
				IStructDeclaration structDeclaration = (IStructDeclaration) typeDeclaration;
				if (propertyWasCreated)
				{
					structDeclaration.AddTypeMemberDeclarationAfter(propertyDeclaration, methodDeclaration);
				}
				structDeclaration.RemoveMethodDeclaration(methodDeclaration);
			}
		}

		public IDocument[] GetDocuments()
		{
			// Documents are deduplicated by project item: method files first, then call-site
			// files, in first-seen order.
			Hashtable files = new Hashtable(myMethods.Length + myReferences.Length);
			ArrayList result = new ArrayList();

			foreach(IMethod method in myMethods)
			{
				IDeclaration declaration = method.GetDeclarations()[0];
				IFile file = declaration.GetContainingFile();
				IProjectItem projectItem = file.ProjectItem;
				IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);

				if (!files.ContainsKey(projectItem))
				{
					files[projectItem] = document;
					result.Add(document);
				}
			}

			foreach(IReference reference in myReferences)
			{
				IProjectItem projectItem = reference.GetElement().GetContainingFile().ProjectItem;
				IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);

				if (!files.ContainsKey(projectItem))
				{
					files[projectItem] = document;
					result.Add(document);
				}
			}

			return (IDocument[]) result.ToArray(typeof(IDocument));
		}

		public IConflictSearcher GetConflictSearcher()
		{
			return myConflictSearcher;
		}

		private class FunctionToPropertyConflictSearcher : IConflictSearcher
		{
			
			private IReference[] myReferences;
			private IConflict[] myConflicts;

			private class MethodIsUsedNotInInvocationConflict : IConflict
			{
				public string Description
				{
					get { return Resources.ResourcesMessages.GetMethodIsUsedNotInInvocation(); }
				}
			}

			public FunctionToPropertyConflictSearcher(IReference[] references)
			{
				myReferences = references;
			}

			public JetBrains.MelbeTra.Services.Refactoring.Conflicts.IConflict[] NonResolveableConflicts
			{
				// Null until SearchConflicts has run.
				get { return myConflicts; }
			}

			/// <summary>
			/// No resolveable conflicts
			/// </summary>
			public void FixResolveableConflicts() {}

			public void SearchConflicts()
			{
				ArrayList conflicts = new ArrayList();

				foreach(IReference reference in myReferences)
				{
					IReferenceExpression referenceExpression = reference.GetElement() as IReferenceExpression;
					if (referenceExpression == null)
					{
						continue;
					}

					IInvocationExpression invocationExpression = InvocationExpressionNavigator.GetByInvokedExpression(referenceExpression);
					if (invocationExpression == null)
					{
						// Adds one conflict per usage that is a reference expression but not a
						// direct call. Other reference kinds are not reported.
						conflicts.Add(new MethodIsUsedNotInInvocationConflict());
					}
				}

				myConflicts = (IConflict[]) conflicts.ToArray(typeof(IConflict));
			}
		}
	}
}
