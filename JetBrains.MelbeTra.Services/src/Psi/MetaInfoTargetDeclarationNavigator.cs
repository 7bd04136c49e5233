/*
 * Collects the declarations an attribute can belong to by trying the parameter, modifiers-owner
 * and type-member navigators in turn as fallbacks. The result is always an array, empty when no
 * lookup finds anything.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class MetaInfoTargetDeclarationNavigator
	{
		private MetaInfoTargetDeclarationNavigator()
		{
		}

		public static IDeclaration[] GetByAttribute(IAttribute param)
		{
			// Each later lookup runs only if the previous one added nothing, which the code
			// detects by comparing the list count with the count taken before the call.
			ArrayList _result = new ArrayList();
			int _length = _result.Count;
			AddIfNotNull(_result, ParameterDeclarationNavigator.GetByAttribute(param));
			if (_length == _result.Count)
			{
				_length = _result.Count;
				AddRangeIfNotNull(_result, ModifiersOwnerDeclarationNavigator.GetByAttribute(param));
				if (_length == _result.Count)
				{
					_length = _result.Count;
					AddRangeIfNotNull(_result, TypeMemberDeclarationNavigator.GetByAttribute(param));
				}
			}
			return (IDeclaration[]) _result.ToArray(typeof(IDeclaration));
		}

		/// <summary>
		/// Skips a null result, so a failed lookup leaves the count unchanged and lets the next
		/// fallback run.
		/// </summary>
		private static void AddIfNotNull(ArrayList list, object item)
		{
			if (item != null)
				list.Add(item);
		}

		/// <summary>
		/// Skips a null collection for the same reason. A non-null but empty collection also leaves
		/// the count unchanged, so it lets the next fallback run too.
		/// </summary>
		private static void AddRangeIfNotNull(ArrayList list, ICollection items)
		{
			if (items != null)
				list.AddRange(items);
		}
	}
}
