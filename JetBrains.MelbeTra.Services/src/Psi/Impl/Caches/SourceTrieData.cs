/*
 * Stores one cached declared-element entry for a qualified name, keyed to the project item that
 * holds its main declaration and to a table of further items, each with its own TypePart of
 * element type, declaration flag and base short names. Callers record occurrences with
 * StoreDeclaration and AddBaseName and drop them with RemoveDeclarationAt, which promotes another
 * part to main when needed. GetDeclaredElement and GetDeclarations resolve the entry back into PSI
 * trees of those files. For persistence, Hibernate swaps items for integer file handles,
 * serialization writes them, and WakeUp maps them back through the persistence manager.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
	/// <summary>
	/// An entry is a namespace when NotNamespace is false; then the main item may be the project
	/// itself, and the entry counts as empty once no other parts remain.
	/// </summary>
	[Serializable]
	internal class SourceTrieData : TrieDataBase, IDeclaredElementInfo, IModifiersOwner, IComparable
	{
		public SourceTrieData(IProjectItem file, string qualification, DeclaredElementType type, MemberDecoration decoration) :
			base(qualification, type, decoration, false)
		{
			myProjectItem = file;
			myProject = (IProject)myProjectItem.GetProject();
		}

		/// <summary>
		/// While EnsureValidData runs, GetDeclaredElement returns this symbol straight from
		/// mySymbol; it is cleared afterwards so the entry does not keep the symbol.
		/// </summary>
		public SourceTrieData(IProjectItem file, string qualification, IDeclaredElement symbol) :
			base(qualification)
		{
			Logger.Assert(symbol != null);
			myProjectItem = file;
			myProject = (IProject)myProjectItem.GetProject();
			mySymbol = symbol;
			EnsureValidData();
			mySymbol = null;
		}

		public SourceTrieData(IProject prj) : base(string.Empty)
		{
			// Root entry with an empty qualified name, whose main item is the project itself.
			myProjectItem = myProject = prj;
		}

		private static void SignalFault(IProjectItem item)
		{
			SymbolCache.GetInstance(item.GetSolution()).SignalFault(item);
		}
		
		/// <summary>
		/// Returns null both for an invalid item, after reporting it through SignalFault, and for
		/// an item with no PSI file; project items are not accepted.
		/// </summary>
		private IFileNode GetFileNode(IProjectItem item)
		{
			Logger.Assert(!(item is IProject));
			if (!item.IsValid)
			{
				SignalFault(item);
				return null;
			}
			IFile file = PsiManager.PsiFile(item);
			if (file == null)
				return null;
			Logger.Assert(file.IsValid());
			return (IFileNode) file.ToTreeNode();
		}

		/// <summary>
		/// The main item maps to MainPart; any other item gets a TypePart created on first use, so
		/// calling this for an unknown item adds a part to myOtherParts.
		/// </summary>
		private TypePart GetTypePart(IProjectItem item)
		{
			Logger.Assert(!(item is IProject));
			if (item.Equals(myProjectItem))
			{
				return MainPart;
			}
			if (myOtherParts == null)
			{
				myOtherParts = new Hashtable();
			}
			TypePart part = (TypePart) myOtherParts[item];
			if (part == null)
			{
				part = new TypePart();
				myOtherParts [item] = part;
			}
			return part;
		}

		public void AddBaseName(IProjectItem item, string name)
		{
			TypePart part = GetTypePart(item);
			part.Add(name);
		}

		public string[] GetAllBaseShortNames ()
		{
			HashSet result = new HashSet();
			foreach (string name in MainPart.BaseShortNames)
			{
				result.Add(name);
			}
			if (myOtherParts != null)
			{
				foreach (TypePart otherPart in myOtherParts.Values)
				{
					foreach (string name in otherPart.BaseShortNames)
					{
						result.Add(name);
					}
				}
			}
			return (string[]) result.ToArray(typeof(string));
		}

		/// <summary>
		/// Unlike GetTypePart this only reads: an item with no part yields an empty array and no
		/// part is created.
		/// </summary>
		public string [] GetBaseShortNames (IProjectItem item)
		{
			if (item.Equals(myProjectItem))
				return (string[]) MainPart.BaseShortNames.ToArray(typeof(string));
			if (myOtherParts == null)
				return new string[0];
			TypePart part = (TypePart) myOtherParts[item];
			if (part == null)
				return new string[0];
			return (string[]) part.BaseShortNames.ToArray(typeof(string));
		}

		/// <summary>
		/// Returns true when at is a project, when the entry had no other parts, or when a
		/// namespace is left with only the project as main item and no other parts; otherwise
		/// false. Example: main A (class), others {B}; removing A promotes B to main, drops B from
		/// the table, finds it empty, sets it to null and returns false.
		/// </summary>
		public bool RemoveDeclarationAt(IProjectItem at)
		{
			mySymbol = null;
			if (at is IProject)
			{
				return true;
			}
			if (myOtherParts == null)
			{
				Logger.Assert(NotNamespace);
				Logger.Assert(at.Equals(myProjectItem));
				return true;
			}
			if (myProjectItem.Equals(at))
			{
				Logger.Assert(NotNamespace);
				// Null marks that the loop found no other part to promote.
				myProjectItem = null;				
				foreach (DictionaryEntry entry in myOtherParts)
				{
					myProjectItem = (IProjectItem)entry.Key;
					MainPart = (TypePart) entry.Value;					
					// The promoted part turned out to be a namespace, so the project becomes the
					// main item with a fresh NAMESPACE part, and the promoted part stays in the
					// table.
					if (!NotNamespace)
					{
						myProjectItem = (IProject)myProjectItem.GetProject();
						MainPart = new TypePart();
						MainPart.Type = DeclaredElementType.NAMESPACE;
						return false;
					}					
					// The promoted item is now main, so it is removed from the table below.
					at = myProjectItem;
					break;
				}
				if (myProjectItem == null)
				{
					myOtherParts = null;
					return true;
				}
			}
			myOtherParts.Remove(at);
			// A namespace entry with no remaining NAMESPACE-typed part takes its first remaining
			// part as the new main part.
			if (!NotNamespace && myOtherParts.Count > 0)
			{
				bool hasNamespace = false;
				foreach (DictionaryEntry entry in myOtherParts)
				{
					if (((TypePart) entry.Value).Type == DeclaredElementType.NAMESPACE)
					{
						hasNamespace = true;
					}
				}
				if (!hasNamespace)
				{
					foreach (DictionaryEntry entry in myOtherParts)
					{
						myProjectItem = (IProjectItem) entry.Key;
						MainPart = (TypePart) entry.Value;
						at = myProjectItem;
						break;
					}
					myOtherParts.Remove(at);
				}
			}
			if (myOtherParts.Count == 0)
			{
				if (myProjectItem is IProject)
				{
					return true;
				}
				myOtherParts = null;
			}
			return false;
		}

		/// <summary>
		/// Only parts flagged as declarations are searched, and the main part is not among them; a
		/// file whose tree can't be obtained is reported through SignalFault and skipped.
		/// </summary>
		public IDeclaration [] GetDeclarations ()
		{
			ArrayList list;
			lock (this)
			{
				Logger.Assert(myOtherParts != null);
				list = new ArrayList(myOtherParts.Count);
				foreach (DictionaryEntry entry in myOtherParts)
				{
					if (((TypePart)entry.Value).IsDeclaration)
					{
						IProjectItem item = (IProjectItem)entry.Key;
						IFileNode fileNode = GetFileNode(item);
						if (fileNode == null)
						{
							SignalFault(item);
						}
						else
						{
							list.AddRange(fileNode.FindByQualifiedName(QualifiedName));
						}
					}
				}
			}
			return (IDeclaration[]) list.ToArray(typeof(IDeclaration));
		}

		/// <summary>
		/// The files declaring this entry: the main file and the other parts' files (the parts of
		/// a partial type, C# 2.0).
		/// </summary>
		public IProjectItem[] GetDeclaringItems()
		{
			ArrayList items = new ArrayList();
			// The main item is always listed first, whatever its declaration flag.
			items.Add(myProjectItem);
			if (myOtherParts != null)
				foreach (DictionaryEntry entry in myOtherParts)
					if (((TypePart) entry.Value).IsDeclaration)
						items.Add(entry.Key);
			return (IProjectItem[]) items.ToArray(typeof (IProjectItem));
		}

		/// <summary>
		/// A part keeps the first element type stored for it; a different type later is ignored.
		/// The declaration flag is only ever set here, never cleared.
		/// </summary>
		public void StoreDeclaration (bool declaration, IProjectItem item, DeclaredElementType elementType)
		{
			TypePart part = GetTypePart(item);
			if (part.Type == DeclaredElementType.NONE || part.Type == elementType)
			{
				part.Type = elementType;
				if (declaration)
				{
					part.IsDeclaration = true;
				}
			}
		}

		/// <summary>
		/// Any part counts, whether or not it is flagged as a declaration.
		/// </summary>
		public bool HasDeclarationsIn (IProjectItem item)
		{
			if (myProjectItem.Equals(item))
			{
				return true;
			}
			if (myOtherParts != null)
			{
				foreach (IProjectItem located in myOtherParts.Keys)
				{
					if (located.Equals(item))
					{
						return true;
					}
				}
			}
			return false;
		}

		// returns the resolved symbol
		public override IDeclaredElement GetDeclaredElement ()
		{
			// A namespace result is cached in mySymbol, while a type is looked up again in its
			// main file on every call.
			IDeclaredElement result = mySymbol;
			if (result != null)
			{
				return result;
			}
			lock (this)
			{
				if (!NotNamespace)
				{
					result = mySymbol = NamespacePart.GetNamespace(myProject, QualifiedName);
					return result;
				}
			}
			IFileNode fileNode = GetFileNode(myProjectItem);
			if (fileNode == null)
			{
				SignalFault(myProjectItem);
				return null;
			}
			IDeclaration declaration = fileNode.FindElementByQualifiedName(QualifiedName) as IDeclaration;
			if (declaration == null)
			{
				SignalFault(myProjectItem);
				return null;
			}
			return declaration.DeclaredElement;
		}

		/// <summary>
		/// Gets declared element info for containing type or namespace
		/// </summary>
		/// <returns>declared element info for the containing type or namespace</returns>
		public IDeclaredElementInfo GetContainingTypeOrNamespaceInfo ()
		{
			// Returns null when SplitName yields no name; otherwise looks the name up in the
			// declarations cache for this project's scope.
			string short_name;
			StringUtil.SplitName(QualifiedName, out short_name);
			if (short_name == null)
			{
				return null;
			}
			DeclarationsCacheScope scope = DeclarationsCacheScope.ProjectScope(myProject, false);
			IDeclaredElementInfo result = GetManager ().GetDeclarationsCache (scope) [short_name];
			return result;
		}

		public IModule Module
		{
			get
			{
				return myProject;
			}
		}

		public IProjectItem ProjectItem
		{
			get
			{
				return myProjectItem;
			}
		}

		public PsiManager GetManager ()
		{
			return PsiManager.GetInstance((ISolution) myProjectItem.GetSolution());
		}

		/// <summary>
		/// Orders by qualified name; on a tie, other IDeclaredElementInfo kinds sort after this
		/// one, a null project sorts first, and different projects are ordered by Location.
		/// Example: "A.B" against "A.C" returns a negative result before projects are compared.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (this == obj)
			{
				return 0;
			}
			IDeclaredElementInfo info = obj as IDeclaredElementInfo;
			if (info == null)
			{
				return -1;
			}
			int res = string.Compare(QualifiedName, info.QualifiedName);
			if (res != 0)
			{
				return res;
			}
			SourceTrieData data = obj as SourceTrieData;
			if (data == null)
			{
				return -1;
			}
			if (myProject == null)
			{
				if (data.myProject != null)
				{
					return -1;
				}
				return 0;
			}
			else if (data.myProject == null)
			{
				return 1;
			}
			else if (myProject.Equals (data.myProject))
			{
				return 0;
			}
			return string.Compare(myProject.Location, data.myProject.Location);
		}

		/// <summary>
		/// Writes the handles set by Hibernate, so Hibernate must run first; by then the table keys
		/// are integer handles. Part i is stored under "i"+i with its key under "j"+i, next to the
		/// count under "i".
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(MY_PROJECT_ITEM_HANDLE, myProjectItemHandle);
			info.AddValue(MY_PROJECT_HANDLE, myProjectHandle);
			if (myOtherParts == null)
			{
				info.AddValue(MY_OTHER_PART_, 0);
				return;
			}
			int count = myOtherParts.Count;
			info.AddValue(MY_OTHER_PART_, count);
			int i = 0;
			string n;
			foreach (DictionaryEntry entry in myOtherParts)
			{
				n = i.ToString();
				info.AddValue(MY_OTHER_ITEM_ + n, entry.Key);
				info.AddValue(MY_OTHER_PART_ + n, entry.Value);
				i++;
			}
		}

		/// <summary>
		/// Table keys come back as integer file handles and stay so until WakeUp maps them to
		/// items.
		/// </summary>
		protected SourceTrieData(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			myProjectItemHandle = info.GetInt32(MY_PROJECT_ITEM_HANDLE);
			myProjectHandle = info.GetInt32(MY_PROJECT_HANDLE);
			int count = info.GetInt32(MY_OTHER_PART_);
			if (count > 0)
			{
				myOtherParts = new Hashtable (count);
				for (int i = 0; i < count; i++)
				{
					string n = i.ToString();
					myOtherParts [info.GetInt32(MY_OTHER_ITEM_ + n)] = info.GetValue(MY_OTHER_PART_ + n, typeof(TypePart));
				}
			}			
		}

		/// <summary>
		/// Handles are taken before base.Hibernate runs, and the part table is rebuilt keyed by
		/// file handle instead of item.
		/// </summary>
		public override void Hibernate(IPersistenceManager manager)
		{
			myProjectItemHandle = manager.GetFileHandle(myProjectItem);
			myProjectHandle = manager.GetFileHandle(myProject);
			base.Hibernate(manager);
			if (myOtherParts != null)
			{
				Hashtable table = new Hashtable (myOtherParts.Count);
				foreach (DictionaryEntry entry in myOtherParts)
				{
					table[manager.GetFileHandle((IProjectItem)entry.Key)] = entry.Value;
				}
				myOtherParts = table;
			}
		}
		/// <summary>
		/// Returns true when the project can't be found, or when the base reports so or the main
		/// item can't be found. Other parts are kept only when their handle is up to date, their
		/// location maps to an item, and TypePart.WakeUp returns false; if none survive the table
		/// is left empty, not null.
		/// </summary>
		public override bool WakeUp(IPersistenceManager manager, Map map)
		{
			string fileLocation = manager.GetFileLocation(myProjectItemHandle);
			string projectLocation = manager.GetFileLocation(myProjectHandle);
			myProject = (IProject) map.Get(projectLocation);
			if (myProject == null)
			{
				// Early return leaves myOtherParts still keyed by handles.
				return true;
			}
			myProjectItem = (IProjectItem) map.Get(myProject, fileLocation);
			bool result = base.WakeUp(manager, map) || myProjectItem == null;
			if (myOtherParts != null)
			{
				Hashtable target = new Hashtable (myOtherParts.Count);
				foreach (DictionaryEntry entry in myOtherParts)
				{
					int key = (int) entry.Key;
					if (manager.IsUpToDate(key))
					{
						string location = manager.GetFileLocation(key);
						if (location != null && myProject != null)
						{
							object item = map.Get(myProject, location);
							if (item != null)
							{
								Logger.Assert(item is IProjectItem);
								TypePart part = (TypePart) entry.Value;
								if (!part.WakeUp(manager))
								{
									target[item] = part;
								}
							}
						}
					}
				}
				myOtherParts = target;
			}
			return result;
		}

		public override bool IsEmpty()
		{
			return !NotNamespace && (myOtherParts == null || myOtherParts.Count == 0);
		}

		/// <summary>
		/// The clone shares the main item and part keys, copies MainPart's base names, and clones
		/// each other part, but does not copy mySymbol or the handles.
		/// </summary>
		public override object Clone()
		{
			SourceTrieData result = new SourceTrieData(myProjectItem, QualifiedName, (DeclaredElementType) GetSymbolType(), MainPart.Decoration);
			foreach (string name in MainPart.BaseShortNames)
			{
				result.MainPart.Add(name);
			}
			if (myOtherParts != null)
			{
				result.myOtherParts = new Hashtable (myOtherParts.Count);
				foreach (DictionaryEntry entry in myOtherParts)
				{
					result.myOtherParts[entry.Key] = ((TypePart)entry.Value).Clone();
				}
			}
			return result;
		}

		/// <summary>
		/// Keys for the values written by GetObjectData.
		/// </summary>
		private const string MY_PROJECT_ITEM_HANDLE = "Z";
		private const string MY_PROJECT_HANDLE = "Y";
		private const string MY_OTHER_PART_ = "i";
		private const string MY_OTHER_ITEM_ = "j";
		private IProject myProject;
		// source file which contains the declaration
		private IProjectItem myProjectItem;
		/// <summary>
		/// Keys are IProjectItem while live and int file handles between Hibernate or
		/// deserialization and WakeUp; null when no other parts exist.
		/// </summary>
		private Hashtable myOtherParts;
		/// <summary>
		/// Cached resolved element, cleared by RemoveDeclarationAt.
		/// </summary>
		private IDeclaredElement mySymbol;
		/// <summary>
		/// Valid only after Hibernate or deserialization.
		/// </summary>
		private int myProjectItemHandle;
		private int myProjectHandle;
	}
}
