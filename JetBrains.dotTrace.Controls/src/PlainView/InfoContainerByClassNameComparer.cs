/*
 * Sort InfoContainer items alphabetically by QualifiedClassName followed by FunctionName, in
 * either direction. Both comparers use string.Compare with its default case-sensitive,
 * culture-aware rules.
 */
namespace JetBrains.dotTrace.Controls.PlainView
{
	using System.Collections;
	using JetBrains.DataStructures;
	using JetBrains.dotTrace.SnapShotTree;

	public class InfoContainerByClassNameComparer : IComparer
	{
		public InfoContainerByClassNameComparer()
		{
		}

		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			FunctionSignature sig1 = cont1.FunctionSignature;
			FunctionSignature sig2 = cont2.FunctionSignature;
			// The class name and the function name are joined with no separator before comparing,
			// so the class name decides the order first.
			return string.Compare(sig1.QualifiedClassName + sig1.FunctionName,  sig2.QualifiedClassName + sig2.FunctionName);
		}
    

	}

	public class InfoContainerByClassNameRevComparer : IComparer
	{
		public InfoContainerByClassNameRevComparer()
		{
		}

		int IComparer.Compare( object o1, object o2 )
		{
			InfoContainer cont1 = (InfoContainer)o1;
			InfoContainer cont2 = (InfoContainer)o2;
			FunctionSignature sig1 = cont1.FunctionSignature;
			FunctionSignature sig2 = cont2.FunctionSignature;
			// Negating the ascending result reverses the order and keeps 0 for equal names.
			return -string.Compare(sig1.QualifiedClassName + sig1.FunctionName,  sig2.QualifiedClassName + sig2.FunctionName);

		}
    

	}
}
