/*
 * Finds the declarations that own an attribute by asking each per-kind navigator in a fixed order
 * and keeping the first answer that adds anything. A count snapshot before each call shows whether
 * that call added entries, and if so every later lookup is skipped. The result is always a new
 * array, empty when no lookup matches.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class ModifiersOwnerDeclarationNavigator
	{
		private ModifiersOwnerDeclarationNavigator()
		{
		}

		/// <summary>
		/// Tries each declaration kind in turn and stops at the first that adds anything; field,
		/// event and constant lookups may add several entries at once.
		/// </summary>
		public static IDeclaration[] GetByAttribute(IAttribute param)
		{
			ArrayList _result = new ArrayList();
			int _length = _result.Count;
			// Type declarations are asked first, so an attribute they claim is never offered to
			// the member lookups.
			AddIfNotNull(_result, TypeDeclarationNavigator.GetByAttribute(param));
			if (_length == _result.Count)
			{
				_length = _result.Count;
				// A null or empty collection leaves the count unchanged, so the chain moves on in
				// both cases.
				AddRangeIfNotNull(_result, FieldDeclarationNavigator.GetByAttribute(param));
				if (_length == _result.Count)
				{
					_length = _result.Count;
					AddIfNotNull(_result, MethodDeclarationNavigator.GetByAttribute(param));
					if (_length == _result.Count)
					{
						_length = _result.Count;
						AddIfNotNull(_result, PropertyDeclarationNavigator.GetByAttribute(param));
						if (_length == _result.Count)
						{
							_length = _result.Count;
							AddIfNotNull(_result, IndexerDeclarationNavigator.GetByAttribute(param));
							if (_length == _result.Count)
							{
								_length = _result.Count;
								AddIfNotNull(_result, OperatorDeclarationNavigator.GetByAttribute(param));
								if (_length == _result.Count)
								{
									_length = _result.Count;
									AddIfNotNull(_result, ConstructorDeclarationNavigator.GetByAttribute(param));
									if (_length == _result.Count)
									{
										_length = _result.Count;
										AddIfNotNull(_result, DestructorDeclarationNavigator.GetByAttribute(param));
										if (_length == _result.Count)
										{
											_length = _result.Count;
											AddRangeIfNotNull(_result, EventDeclarationNavigator.GetByAttribute(param));
											if (_length == _result.Count)
											{
												_length = _result.Count;
												AddRangeIfNotNull(_result, ConstantDeclarationNavigator.GetByAttribute(param));
												if (_length == _result.Count)
												{
													_length = _result.Count;
													// Runs last, only when every more specific lookup
													// found nothing.
													AddIfNotNull(_result, DeclarationWithParametersNavigator.GetByAttribute(param));
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// ToArray with the element type builds a typed IDeclaration array, and an element that
			// is not an IDeclaration would throw InvalidCastException here.
			return (IDeclaration[]) _result.ToArray(typeof(IDeclaration));
		}

		/// <summary>
		/// Skipping null keeps the count unchanged after a failed lookup, which the chain of count
		/// checks relies on.
		/// </summary>
		private static void AddIfNotNull(ArrayList list, object item)
		{
			if (item != null)
				list.Add(item);
		}

		private static void AddRangeIfNotNull(ArrayList list, ICollection items)
		{
			if (items != null)
				list.AddRange(items);
		}
	}
}
