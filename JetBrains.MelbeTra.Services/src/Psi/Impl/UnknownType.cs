/*
 * An IType that reports every conversion to any type as possible, has a fixed presentable name, is
 * its own scalar type and is never a legal constant type. CSharpParserUtil.TypeUsage returns null
 * for it.
 */
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class UnknownType : IType
	{
		private PsiManager myManager;
		public UnknownType(PsiManager manager)
		{
			myManager = manager;
		}

		public PsiManager GetManager()
		{
			return myManager;
		}

		public bool IsExplicitlyConvertibleTo(IType type)
		{
			return true;
		}

		public bool IsImplicitlyConvertibleTo(IType type)
		{
			return true;
		}

		public bool IsPredefinedImplicitlyConvertibleTo(IType type)
		{
			return true;
		}

		public string PresentableName
		{  
			get 
			{
                return "_UNKNOWN_TYPE_";
			}
		}

		public string GetLongPresentableName()
		{
			return PresentableName;
		}

		public IType GetScalarType()
		{
			return this;
		}

		public bool IsLegalConstantType()
		{			
			return false;
		}
	}
}
