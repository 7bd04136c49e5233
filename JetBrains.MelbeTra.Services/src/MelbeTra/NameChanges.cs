/*
 * Groups declarations whose names may need to follow a renamed type, keyed by each declaration's
 * current name. Each key holds one NameChange carrying the new name from RenameUtil.SuggestName
 * and every declaration that had that name. Changes returns the groups sorted by old name.
 * GetRenames turns each group whose Rename flag is still set into one AtomicRename per
 * declaration. Rename starts as true, so a caller can switch groups off between building the
 * collection and asking for renames.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;

namespace MelbeTra
{
	public class NameChangesCollection
	{
        #region Member Data
        Hashtable myChanges = new Hashtable();
        #endregion

		public NameChangesCollection()
		{
		}

		/// <summary>
		/// A declaration whose name is already a key joins that group and takes its new name
		/// without another SuggestName call. When the suggestion equals the current name, nothing
		/// is stored and the declaration is dropped. A later declaration with the same name then
		/// calls SuggestName again.
		/// </summary>
		public void AddDeclaration(string oldName, string newTypeName, IDeclaration declaration) 
		{
			string declaredName = declaration.DeclaredName;
			NameChange nameChange = myChanges[declaredName] as NameChange;
			if (nameChange == null)
			{
				string newName = RenameUtil.SuggestName(oldName, newTypeName, declaredName);

				if (!newName.Equals(declaredName))
				{
					nameChange = new NameChange(declaredName, newName);
					myChanges[declaredName] = nameChange;
				}
				else
				{
					// we don't need to create rename if names are equal
					return;
				}
			}

			nameChange.AddDeclaration( declaration );
		}

		public NameChange[] Changes
		{
			get
			{
				ArrayList list = new ArrayList(myChanges.Values);
				// Sorting uses NameChange.CompareTo, so groups come out ordered by old name
				// through string.CompareTo.
				list.Sort(); 

				return (NameChange[])list.ToArray(typeof(NameChange));
			}
		}

		public AtomicRename[] GetRenames()
		{
			ArrayList renames = new ArrayList();
			foreach (NameChange change in Changes)
			{
				// selects rename atomic renames only
				if (change.Rename)
				{
					// Every declaration of a group is renamed to that group's single NewName.
					renames.AddRange( change.GetRenames() );
				}
			}

			return (AtomicRename[])renames.ToArray(typeof(AtomicRename));
		}
	}

	public class NameChange : IComparable
	{
		public string Description
		{
			get
			{
				// For example, a name "foo" with two declarations gives "foo (2 occurences)".
				return String.Format("{0} ({1} {2})", myName, myDeclarations.Count, myDeclarations.Count == 1 ? "occurence" : "occurences" );
			}
		}

		public bool Rename
		{
			get
			{
				return myRename;
			}
			set
			{
				this.myRename = value;
			}
		}

		public string Name
		{
			get
			{
				return myName;
			}
		}

		public IDeclaration[] Declarations
		{
			get
			{
				// Builds a new array on each call, so changes to the returned array do not reach
				// the stored list.
				return (IDeclaration[])myDeclarations.ToArray(typeof(IDeclaration));
			}
		}

		public string NewName
		{
			get
			{
				return myNewName;
			}
			set
			{
				myNewName = value;
			}
		}

		public NameChange(string name, string newName)
		{
			myName = name;
			myNewName = newName;
		}

		#region Member data
		




		ArrayList myDeclarations = new ArrayList();
		string myName;
		string myNewName;
		bool myRename = true;
		#endregion
		
		public void AddDeclaration(IDeclaration declaration)
		{
			myDeclarations.Add( declaration );
		}

		/// <summary>
		/// Reads myNewName at call time, so a NewName set after construction is what every rename
		/// uses.
		/// </summary>
		public AtomicRename[] GetRenames()
		{
			ArrayList list = new ArrayList();
			foreach (IDeclaration declaration in Declarations)
			{
				IDeclaredElement element = declaration.DeclaredElement;

				list.Add(new AtomicRename(element, myNewName));
			}
			return (AtomicRename[])list.ToArray(typeof(AtomicRename));
		}

		#region IComparable Members

		public int CompareTo(object obj) 
		{
			// Casts without checking, so comparing against anything but a NameChange throws
			// InvalidCastException.
			NameChange name = (NameChange)obj;
			return Name.CompareTo(name.Name);
		}

		#endregion
	}	
}
