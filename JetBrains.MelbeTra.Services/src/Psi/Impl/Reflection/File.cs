/*
 * Represents one compiled assembly as a tree of type elements. Construction keeps only top-level,
 * non-special-name types, so nested types are reached through their parents' members, as
 * FindElementByQualifiedName does when it walks down a qualified name. The manager and module are
 * set from outside, through the PsiManager setter and SetLibrary. The module is not serialized, so
 * a deserialized file reports itself invalid until SetLibrary is called again. GetUsages walks the
 * tree with a private visitor that collects public declarations and descends into type members and
 * invocable parameters.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Text;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	[Serializable]
	internal class File : Element, ILibraryFile
	{
		private TypeElement[] myTypes;
		[NonSerialized] private IModule myCachedLibrary;
		private PsiManager myPsiManager;

		internal PsiManager PsiManager
		{
			set
			{
				myPsiManager = value;
			}
		}

		internal File() : base(null)
		{
		}

		internal File(MDAssembly assembly) : base(null)
		{
			ArrayList typelist = new ArrayList();

			MDTypeInfo[] types = assembly.GetTypes();
			foreach ( MDTypeInfo type in types )
			{
				// Nested types are skipped here because they appear among their declaring type's
				// members.
				if ( type.IsNested || type.IsSpecialName )
				{
					continue;
				}
				// CreateType may return null, and such types are left out.
				ITypeElement typeElement = (ITypeElement) CreateType(type);
				if ( typeElement != null )
				{
					typelist.Add(typeElement);
				}
			}
			
			myTypes = new TypeElement[typelist.Count];
			typelist.CopyTo(myTypes, 0);
		}

		public override string Dump()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(ToString());
			sb.Append('\n');

			foreach ( TypeElement te in MyTypes )
			{
				ITypeElement t = (ITypeElement) te;
				sb.Append(new DeclaredElementDumper(t).GetText());
			}

			return sb.ToString();
		}

		private TypeElement[] MyTypes
		{
			get
			{
				// A null array, as when nothing was ever assigned, becomes empty on first read.
				if ( myTypes == null )
				{
					myTypes = new TypeElement[0];
				}

				return myTypes;
			}
		}

		public override string ToString()
		{
			return (base.ToString() + "()");
		}

		internal void SetLibrary(IModule library)
		{
			myCachedLibrary = library;
		}

		public override PsiManager GetManager()
		{
			return myPsiManager;
		}

		public ITypeElement[] Types
		{
			get
			{
				// Returns a copy, so callers cannot reorder or replace the stored types.
				ITypeElement[] r = new ITypeElement[MyTypes.Length];
				MyTypes.CopyTo(r, 0);
				return r;
			}
		}

		/// <summary>
		/// Finds a type by full name, nested types included. For "A.B.C", top-level "A" leads
		/// toward the target, so the loop searches A's members, finds "A.B" and moves there, then
		/// finds "A.B.C" equal and returns it.
		/// </summary>
		public IDeclaredElement FindElementByQualifiedName(string qualifiedName)
		{
			foreach ( TypeElement t in MyTypes )
			{
				TypeElement searched = t;
				if ( qualifiedName == searched.QualifiedName )
				{
					return searched;
				}

				// Only the first top-level type that leads toward the target is searched; if that
				// chain ends without a match the method returns null without trying the remaining
				// types.
				if ( StringUtil.NextQualification(t.QualifiedName, qualifiedName) != null )
				{
					TypeElement previous;
					// The loop stops once a full pass over the current type's members finds no
					// nested type closer to the target.
					do
					{
						previous = searched;
						foreach ( IDeclaredElement innerType in searched.GetMembers() )
						{
							TypeElement tt = innerType as TypeElement;
							if ( tt != null )
							{
								if ( tt.QualifiedName == qualifiedName )
								{
									return tt;
								}
								if ( StringUtil.NextQualification(tt.QualifiedName, qualifiedName) != null )
								{
									searched = tt;
									break;
								}
							}
						}
					} while ( previous != searched );

					return null;
				}
			}

			return null;
		}

		public override void Restore(SerializationContext context, Element parent)
		{
			base.Restore(context, parent);

			foreach ( Element e in MyTypes )
			{
				e.Restore(context, this);
			}
		}

		public override void StoreStrings(SerializationContext context)
		{
			foreach ( TypeElement e in MyTypes )
			{
				e.StoreStrings(context);
			}
		}

		public override bool IsValid()
		{
			// A file with no module, including one just deserialized, counts as invalid.
			if (myCachedLibrary == null)
				return false;
			ISolution solution = myCachedLibrary.GetSolution();
			// A project module stays valid only while the solution still lists it; any other
			// module is treated as an assembly and checked against the solution's references.
			if (myCachedLibrary is IProject)
			{
				IProject[] projects = solution.GetAllProjects();
				foreach (IProject project in projects)
				{
					if (project.Equals(myCachedLibrary))
						return true;
				}
				return false;
			}
			else
			{
				IAssembly assembly = (IAssembly) myCachedLibrary;
				return ModuleManager.GetInstance(assembly.GetSolution()).IsReferencedInSolution(assembly);
			}
		}

		public void ClearCachedInformation()
		{
			foreach (ITypeElement iclass in Types) {
				TypeElement element1 = (TypeElement) iclass;
				element1.ClearCachedInformation();
			}
		}

		public ICompiledElement[] GetUsages()
		{
			// Only top-level types are passed in; the collector itself descends into members and
			// parameters.
			UsagesCollector collector = new UsagesCollector();
			foreach (ITypeElement iclass in Types)
			{
				TypeElement element1 = (TypeElement) iclass;
				element1.Accept(collector);
			}
			return collector.GetCollectedElements();
		}

		/// <summary>
		/// Collects declared elements reachable through public types and invocables. Access is
		/// checked only for the kinds overridden below; other kinds, such as fields, properties and
		/// parameters, go straight to VisitDeclaredElement.
		/// </summary>
		private class UsagesCollector : DeclaredElementVisitor 
		{
			private ArrayList myElements = new ArrayList();

			public override void VisitDeclaredElement(IDeclaredElement element)
			{
				Element elem = element as Element;
				// Elements whose reference name is the missing-declaration marker are not
				// collected.
				if (elem != null && elem.ReferenceName != SharedImplUtil.MISSING_DECLARATION_NAME)
					myElements.Add(elem);
			}

			public override void VisitClass(IClass element)
			{
				// A non-public class is dropped together with all of its members.
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				// The base call records the class itself before its members are visited.
				base.VisitClass (element);
				VisitTypeElement(element);
			}

			public override void VisitConstructor(IConstructor element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitConstructor (element);
				VisitInvocable(element);
			}

			public override void VisitConversionOperator(IConversionOperator element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitConversionOperator (element);
				VisitInvocable(element);
			}

			public override void VisitDelegate(IDelegate element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitDelegate (element);
				VisitInvocable(element);
			}

			public override void VisitDestructor(IDestructor element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitDestructor (element);
				VisitInvocable(element);
			}

			public override void VisitEnum(IEnum element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
				{}
			}

			public override void VisitIndexer(IIndexer element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitIndexer (element);
				VisitInvocable(element);
			}

			public override void VisitInterface(IInterface element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitInterface (element);
				VisitTypeElement(element);
			}

			public override void VisitMethod(IMethod element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitMethod (element);
				VisitInvocable(element);
			}

			public override void VisitSignOperator(ISignOperator element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitSignOperator (element);
				VisitInvocable(element);
			}

			public override void VisitStruct(IStruct element)
			{
				if (element.GetAccessRights() != AccessRights.PUBLIC)
					return;
				base.VisitStruct (element);
				VisitTypeElement(element);
			}
			
			private void VisitTypeElement(ITypeElement element)
			{
				foreach (ITypeMember member in element.GetMembers())
				{
					member.Accept(this);
				}
			}

			private void VisitInvocable(IInvocable element)
			{
				foreach (IDeclaredElement param in element.Parameters)
				{
					param.Accept(this);
				}
			}

			public ICompiledElement[] GetCollectedElements()
			{
				ArrayList ourResult = new ArrayList();
				foreach (IDeclaredElement elem in myElements)
				{
					// Elements that do not implement ICompiledElement are filtered out only here,
					// at the end.
					if (elem is ICompiledElement)
						ourResult.Add(elem);
				}
				return (ICompiledElement[]) ourResult.ToArray(typeof (ICompiledElement));
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the types array is written; the manager and module are not, so a read-back file
			// has neither until the setters run.
			info.AddValue(SerializationConstants.TYPE, myTypes);
		}

		protected File(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			myTypes = (TypeElement[]) info.GetValue(SerializationConstants.TYPE, typeof(TypeElement[]));
		}

		public IModule GetModule()
		{
			return myCachedLibrary;
		}
	}
}
