using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MacrosEditor.CodeStructure
{
#if false // the same delegates are built from MacrosEvents.cs
	public delegate void SolutionChangedHandler(Macros sender);
	public delegate void ClassAddedExternallyHandler(string name);
	public delegate void SolutionCodeChangedExternallyHandler();
	public delegate void MacrosPropertiesChangedHandler(string oldName, string oldDescription);
	public delegate void ClassAddedHandler(ClassCode info);
#endif
	
	//This class represents a macros to be used in the macros generator
	public partial class Macros : IEnumerable
	{		
		//static fields
		public const string NAMESPACE = "GeneratedNamespace"; 
		public const string CLASS = "GeneratedClass";
		public const string METHOD = "Run";
		public const int	BETWEEN_CLASSES_INTERVAL = 3;
		public const string BETWEEN_CLASSES_STRING = "   ";
		public const string DEFAULT_SOLUTION_NAME = "Untitled";
		
		//macros xml helpers
		public const string MACROS = "macros";
			public const string USINGS = "usings";
				public const string USING = "using";
			public const string CODE = "code";
				public const string MAIN = "main";
				public const string CLASS_TAG = "class";
					public const string CLASS_NAME = "name";
			public const string ASSEMBLY_REFERENCES = "assembly_references";
				public const string REFERENCE = "reference";
			public const string COMPILE_TIME = "compile_time";
			public const string CHANGE_TIME = "change_time";
			public const string GUID = "guid";
			public const string NAME = "name";
			public const string DESCRIPTION = "description";
		
		//members
		private string myFilePath = null;
		private bool myIsLoading = false;
		private string myPath = null;
		private SolutionChangedHandler mySolutionChanged;
		private ClassAddedExternallyHandler myClassAddedExternally;
		private SolutionCodeChangedExternallyHandler mySolutionCodeChangedExternally;
		private MacrosPropertiesChangedHandler myMacrosPropertiesChanged;
		private ClassAddedHandler myClassAdded;
		private StringCollection myReferencedNamespaces;
		private StringCollection myReferencedAssemblies;
		private Hashtable myClasses; //associates a ClassCode to each class name
		private ArrayList myClassesList;
		private static int myNamesCount = 1;
		private string mySourceCode; //holds the sources of the result class, from "macros" to the method or the constructor
		
		private JetBrains.MelbeTra.Util.TextRange myMainSourceRange;
		private int myBeforeSourceCodeLength; //the length of the code that preceedes the source code in the result class
		private int myAfterSourceCodeLength; //the length of the code after the source code
		
		private ClassCode myCurrentClassCode; //here is stored the current className where cursor entered
		
		private IDocument myCurrentDocument; //here is stored the current document
		
		private DateTime myLastCompileTime;
		private DateTime myLastChangeTime;
		private DateTime mySolutionOpenTime;
		private string myGuid;
		
		private string myName;
		private string myDescription;
		
		public event SolutionChangedHandler SolutionChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mySolutionChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mySolutionChanged -= value;
			}
		}
		
		public event ClassAddedExternallyHandler ClassAddedExternally
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				myClassAddedExternally += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				myClassAddedExternally -= value;
			}
		}
		
		public event SolutionCodeChangedExternallyHandler SolutionCodeChangedExternally
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mySolutionCodeChangedExternally += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mySolutionCodeChangedExternally -= value;
			}
		}
		
		public event MacrosPropertiesChangedHandler MacrosPropertiesChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				myMacrosPropertiesChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				myMacrosPropertiesChanged -= value;
			}
		}
		
		public event ClassAddedHandler ClassAdded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				myClassAdded += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				myClassAdded -= value;
			}
		}
		
		public Macros()
		{
			myReferencedNamespaces = new StringCollection();
			myReferencedAssemblies = new StringCollection();
			myClasses = new Hashtable();
			// Starts empty so the first UpdateSourceRanges call and the DocumentRange property
			// always have a non-null string to measure.
			mySourceCode = "";
			myClassesList = new ArrayList();
			myLastCompileTime = DateTime.MinValue;
			
			// The object subscribes to its own change event so that every edit notification also
			// stamps myLastChangeTime, which Changed and IsUpToDate compare with the compile time.
			mySolutionChanged += new SolutionChangedHandler(Solution_SolutionChanged);
			
			//Generate GUID
			myGuid = System.Guid.NewGuid().ToString();
			myName = GenerateMacrosName();
			myDescription = "";
			
			// Computes the ranges from the default usings and an empty main body, so
			// MainSourceRange holds a value before any code is set.
			UpdateSourceRanges();
		}
		
		public static string GenerateMacrosName()
		{
			// The counter is static and shared by all instances, so the first call yields
			// "Untitled1", the next "Untitled2", and Reset also takes the next number instead of
			// reusing one.
			string name = DEFAULT_SOLUTION_NAME + myNamesCount;
			myNamesCount++;
			return name;
		}

		/// <summary>
		/// Constructs the beginning of the macros according to the current namespaces
		/// </summary>
		/// <returns></returns>
		private string ConstructUsings()
		{
			// The default usings from the namespaces manager come first, and each referenced
			// namespace follows on its own line, so a namespace added here changes the length of
			// everything that comes before the main code.
			string usings = MacrosManager.Instance.NamespacesManager.ConstructDefaultUsings();
			usings += "\n";
			
			foreach(string ns in myReferencedNamespaces)
				usings += "using " + ns + ";\n";

			// MacrosContext is emitted into the generated file itself, so the type names in its
			// fields must resolve through the usings built above.
			usings += "public class MacrosContext\n{\n";
			usings += "public ISolution Solution;\n";
			usings += "public IEditor Editor;\n";
			usings += "public ITextControl TextControl;\n";
			usings += "public IPopupWindowContext PopupWindowContext;\n";
			usings += "public IProjectModelElement ProjectModelElement;\n";
			usings += "public IProjectModelElement[] ProjectModelElements;\n";
			usings += "public IDeclaredElement DeclaredElement;\n";
			usings += "public IDeclaredElement TypeOrTypeMember;\n";
			usings += "public IReference Reference;\n";
			usings += "}\n";
			
			return usings;
		}
		/// <summary>
		/// Adds a new reference to a namespace
		/// </summary>
		/// <param name="ns">
		/// The namespace to add to the generated sources
		/// </param>
		public void AddReferencedNamespace(string ns)
		{
			// Duplicates are ignored silently here, unlike AddReferencedAssembly, which throws.
			// Load relies on this when it re-adds namespaces from a file.
			if(!myReferencedNamespaces.Contains(ns))
			{
				myReferencedNamespaces.Add(ns);
				// The generated prefix grows by one using line, so the offsets of the main code
				// must be recomputed.
				UpdateSourceRanges();
			}
		}

		/// <summary>
		/// Removes a reference to a certain namespace
		/// </summary>
		/// <param name="ns">
		/// The namespace to remove from the generated sources
		/// </param>
		public void RemoveReferencedNamespace(string ns)
		{
			if(myReferencedNamespaces.Contains(ns))
			{
				myReferencedNamespaces.Remove(ns);
				UpdateSourceRanges();
			}
		}

		/// <summary>
		/// Adds a reference to a certain assembly
		/// </summary>
		/// <param name="assemblyName">
		/// The name of the assembly to be added to the generated sources
		/// </param>
		public void AddReferencedAssembly(string assemblyName)
		{
			// Throws on a duplicate name, so callers must check first or expect an
			// ArgumentException.
			if(!myReferencedAssemblies.Contains(assemblyName))
				myReferencedAssemblies.Add(assemblyName);
			else
				throw new ArgumentException("The assembly " + assemblyName + " is already referenced");
		}
		
		/// <summary>
		/// Removes a reference to a certain assembly
		/// </summary>
		/// <param name="assemblyName">
		/// The name of the assembly to be removed from the generated sources
		/// </param>
		public void RemoveReferencedAssembly(string assemblyName)
		{
			if(myReferencedAssemblies.Contains(assemblyName))
				myReferencedAssemblies.Remove(assemblyName);
			else
				throw new ArgumentException("The assembly " + assemblyName + " is not referenced");
		}

		/// <summary>
		/// Says if a class with a certain name exists
		/// </summary>
		/// <param name="name">
		/// The name of the queried class
		/// </param>
		/// <returns>
		/// True if the class exists, or false otherwise.
		/// </returns>
		public bool ClassExists(string name)
		{
			return (myClasses.Contains(name));
		}

		/// <summary>
		/// Retrieves a class with a certain name
		/// </summary>
		/// <param name="name">
		/// The requested class name
		/// </param>
		/// <returns>
		/// The request class, if it exists.
		/// </returns>
		/// <exception cref="ArgumentException">
		/// If no class with the requested name exists
		/// </exception>
		public ClassCode GetClass(string name)
		{
			if(!ClassExists(name))
				throw new ArgumentException("Class " + name + " doesn't exist", "name");

			return (ClassCode)myClasses[name];
		}

		/// <summary>
		/// Adds a new class to the macros.
		/// </summary>
		/// <param name="name">
		/// The name of the new class
		/// </param>
		public void AddClass(string name)
		{
			// A name that already exists makes Hashtable.Add throw, and that happens after
			// myCurrentClassCode has been set to the new, unstored class.
			ClassCode newClass = new ClassCode(name);
			
			myCurrentClassCode = newClass;
			myClasses.Add(name, newClass);
			// The list keeps insertion order, which sets the order of files in ConstructSources
			// and in enumeration. The hashtable serves lookups by name.
			myClassesList.Add(newClass);

			UpdateSourceRanges();
			
			// Listeners run after the ranges are updated, so they see the new class already
			// counted.
			if(myClassAdded != null)
				myClassAdded(newClass);
		}

		/// <summary>
		/// Removes a the class having the given name from the macros.
		/// </summary>
		/// <param name="name">
		/// The name of the class to remove
		/// </param>
		public void RemoveClass(string name)
		{
			// The list entry is removed by object reference looked up from the table, so it must
			// happen before the table entry is removed. The class's highlighting file is not
			// touched here.
			myClassesList.Remove(myClasses[name]);
			myClasses.Remove(name);
		}
		
		/// <summary>
		/// Constructs the "generatedClass.cs"'s code.
		/// </summary>
		/// <returns>
		/// An array holding the complete source code for the generated class, followed by the sources of the classes
		/// </returns>
		public string[] ConstructSources()
		{
			// Slot 0 holds the generated main class and slots 1 to N hold the extra classes in
			// list order, so N classes give N + 1 files.
			string[] files = new string[myClassesList.Count + 1];
			string beginning = ConstructUsings();
			
			beginning += "namespace " + NAMESPACE;
			// The namespace and class openers have no newlines, so they share one line with the
			// namespace declaration. Any change here shifts the offsets recorded for the main
			// code.
			beginning += "{ ";
			beginning += "public class " + CLASS + ":MarshalByRefObject";
			beginning += "{";
			
			//add any extra fields
			beginning += GetFields();
			
			beginning += "\n";

			//add constructor
			beginning += GetConstructor();

			//constructs the main method
			beginning += " public StringBuilder Run()\n{\n";
			
			//construct the return statement
			string end = "\r\n" + GenReturn() + "}}}";

			// The user's main code sits between the generated prefix and suffix, and
			// BeforeSourceCodeLength and AfterSourceCodeLength describe exactly these two parts.
			string source = beginning + mySourceCode + end;
			files[0] = source;
			
			int i = 0;
			foreach(ClassCode info in myClassesList)
			{
				files[i+1] = info.GetFullClassSource();
				i++;
			}
			
			return files;
		}
		
		private string GetConstructor()
		{
			// The constructor creates the StringBuilder that Run returns. Output writes into the
			// same builder, so anything written to Output becomes the macro's result.
			return "public " + CLASS + "()\n{\n" + " Builder = new StringBuilder(); \n" + "Output = new StringWriter(Builder); \n" + "}\n";
		}
		
		private string GetFields()
		{
			return "StringBuilder " + "Builder; \n" + "StringWriter " + "Output; \n" + "public MacrosContext Context = new MacrosContext();";
		}
		
		private string GenReturn()
		{
			return "return " + "Builder" + ";";
		}
		
		/// <summary>
		/// Called when the MAIN document has changed.
		/// </summary>
		/// <param name="source">
		/// The new sources of the document
		/// </param>
		public void MainDocumentChanged(string source)
		{
			// The text is stored before the ranges are recomputed, so listeners of SolutionChanged
			// see offsets that match the new source.
			mySourceCode = source;
			UpdateSourceRanges();
			if(mySolutionChanged != null)
				mySolutionChanged(this);
		}

		/// <summary>
		/// Called when one of the class documents has changed.
		/// </summary>
		/// <param name="className">
		/// The name of the class
		/// </param>
		/// <param name="source">
		/// The new sources of the document
		/// </param>
		public void ClassCodeChanged(string className, string source)
		{
			//if the class exists
			if(myClasses[className] != null)
			{
				ClassCode info = ((ClassCode)myClasses[className]);
				info.CodeChanged(source);
				UpdateSourceRanges();
			}
			
			if(mySolutionChanged != null)
				mySolutionChanged(this);
		}
		
		public void UpdateSources()
		{
			// With no current class, the editor text is treated as the main code. This path does
			// not call UpdateSourceRanges and raises no event. It needs CurrentDocument to be set.
			if(CurrentClassCode == null)
				mySourceCode = myCurrentDocument.GetText();
			else
				myCurrentClassCode.ClassSourceCode = myCurrentDocument.GetText();
		}

		/// <summary>
		/// The list of all namespaces used in MAIN sources.
		/// </summary>
		public StringCollection ReferencedNamespaces
		{
			get
			{
				return myReferencedNamespaces;
			}
		}

		/// <summary>
		/// The number of classes in the macros.
		/// </summary>
		public int ClassesCount
		{
			get
			{
				return myClasses.Count;
			}
		}

		/// <summary>
		/// The main source code of the macros.
		/// </summary>
		public string SourceCode
		{
			get
			{
				return mySourceCode;
			}
			set
			{
				mySourceCode = value;
				UpdateSourceRanges();
			}
		}

		/// <summary>
		/// The text range where the document in the main document is not altered.
		/// </summary>
		public JetBrains.MelbeTra.Util.TextRange MainSourceRange
		{
			get
			{
				return myMainSourceRange;
			}
		}

		/// <summary>
		/// The length of the code that is written before the source code of the main document.
		/// </summary>
		public int BeforeSourceCodeLength
		{
			get
			{
				return myBeforeSourceCodeLength;
			}
		}

		/// <summary>
		/// The length of the code that is written after the source code of the main document.
		/// </summary>
		public int AfterSourceCodeLength
		{
			get
			{
				return myAfterSourceCodeLength;
			}
		}

		/// <summary>
		/// The range of the main document.
		/// </summary>
		public JetBrains.MelbeTra.Util.TextRange DocumentRange
		{
			get
			{
				return new JetBrains.MelbeTra.Util.TextRange(0, mySourceCode.Length);
			}
		}

		/// <summary>
		/// The info of the class where the cursor is currently located.
		/// </summary>
		public ClassCode CurrentClassCode
		{
			get
			{
				return myCurrentClassCode;
			}
			set
			{
				myCurrentClassCode = value;
			}
		}

		/// <summary>
		/// The current document in the editor.
		/// </summary>
		public IDocument CurrentDocument
		{
			get
			{
				return myCurrentDocument;
			}
			set
			{
				myCurrentDocument = value;
			}
		}

		/// <summary>
		/// Returns a class stored in the macros with a certain name.
		/// </summary>
		/// <param name="name">
		/// The name of the class
		/// </param>
		/// <returns>
		/// The ClassCode object holding information for that class
		/// </returns>
		public ClassCode this[string name]
		{
			get
			{
				return (ClassCode)myClasses[name];
			}
		}

		public string MainSourceCode
		{
			get
			{
				// Builds every source file each time it is read, only to return the first one.
				return ConstructSources()[0];
			}
		}
		
		public string Name
		{
			get
			{
				return myName;
			}
			set
			{
				// The old values are captured before the change so that handlers receive the
				// previous name together with the current description.
				if(value == null || value == "")
					throw new ArgumentException("Value of Solution.Name cannot be null or empty");
				
				string oldName = myName;
				myName = value;
				
				if(myMacrosPropertiesChanged != null)
					myMacrosPropertiesChanged(oldName, myDescription);
			}
		}
				
		public string Description
		{
			get
			{
				return myDescription;
			}
			set
			{
				if(value == null)
					throw new ArgumentException("Value for description cannot be null", "value");
				
				string oldDescription = myDescription;
				myDescription = value;
				
				if(myMacrosPropertiesChanged != null)
					myMacrosPropertiesChanged(myName, oldDescription);
			}
		}
		
		public bool Changed
		{
			get
			{
				// A macro never edited since creation or reset counts as unchanged, even if it was
				// never compiled.
				return (myLastChangeTime != DateTime.MinValue && myLastChangeTime > myLastCompileTime);
			}
		}

		/// <summary>
		/// Saves the macros in an XML file having a certain file name.
		/// </summary>
		/// <param name="fileName">
		/// The name of the XML file to save the macros in
		/// </param>
		public void Save(string fileName)
		{
			try
			{
				XmlTextWriter w = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
			
				w.WriteStartElement(MACROS);
					
					if(myLastCompileTime != DateTime.MinValue)
						w.WriteAttributeString(COMPILE_TIME, myLastCompileTime.ToFileTime().ToString());
					else
						w.WriteAttributeString(COMPILE_TIME, "0");
					
					if(myLastChangeTime != DateTime.MinValue)
						w.WriteAttributeString(CHANGE_TIME, myLastChangeTime.ToFileTime().ToString());
					else
						w.WriteAttributeString(CHANGE_TIME, "0");

					w.WriteAttributeString(GUID, myGuid);
					w.WriteAttributeString(NAME, myName);
					w.WriteAttributeString(DESCRIPTION, myDescription);
			
					w.WriteStartElement(USINGS);
						foreach(string ns in myReferencedNamespaces)
						{
							w.WriteStartElement(USING);
								w.WriteString(ns);
							w.WriteEndElement();
						}
					w.WriteEndElement();
						
					w.WriteStartElement(ASSEMBLY_REFERENCES);
						foreach(string assemblyName in myReferencedAssemblies)
						{
							w.WriteStartElement(REFERENCE);
								// Stores the assembly's file location rather than its name. Load
								// passes the stored text to AddAssemblyReference on the namespaces
								// manager instead of to this object.
								w.WriteString(MacrosManager.Instance.NamespacesManager.GetLocationFromAssemblyName(assemblyName));
							w.WriteEndElement();
						}
					w.WriteEndElement();
						
					w.WriteStartElement(CODE);
						w.WriteStartElement(MAIN);
							w.WriteString(SourceCode);
						w.WriteEndElement();
	
						// Classes are written in hashtable order, which is not the insertion order
						// kept in myClassesList, so a save and reload can reorder the classes.
						foreach(DictionaryEntry entry in myClasses)
						{
							ClassCode info = (ClassCode)entry.Value;
							
							w.WriteStartElement(CLASS_TAG);
								w.WriteAttributeString(NAME, info.ClassName);
								w.WriteString(info.ClassSourceCode);
							w.WriteEndElement();
						}
					w.WriteEndElement();
							
				w.WriteEndElement();
				
				w.Flush();
				w.Close();
			}
			catch(Exception ex)
			{
				// Errors are shown to the user and not rethrown. The writer is not closed on this
				// path.
				MessageBox.Show("Error while saving macros: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Saves the macros using its file name, or a temporary file if it has none
		/// </summary>
		public void Save()
		{
			if(myFilePath == null)
				myFilePath = System.IO.Path.GetTempFileName();
			
			Save(myFilePath);
		}

		/// <summary>
		/// Loads the macros from an XML file having a given filename
		/// </summary>
		/// <param name="fileName">
		/// The name of the file to load the macros from.
		/// </param>
		public void Load(string fileName)
		{
			Load(fileName, false);
		}
		
		public void Load(string fileName, bool quiet)
		{
			// This flag stops the self-subscribed change handler from stamping a change time while
			// loaded content is applied.
			myIsLoading = true;
			myPath = fileName;
			// Only the reference lists are cleared here, not the classes or main code, so loading
			// into a used instance without calling Reset first can trip the duplicate-name throw
			// in AddClass.
			myReferencedAssemblies.Clear();
			myReferencedNamespaces.Clear();

			try
			{
				XmlTextReader r = new XmlTextReader(fileName);
				r.XmlResolver = null;
		
				//set the flags
				bool isUsings = false;
				bool isMain = false;
				bool isClass = false;
				bool isReference = false;
				string className = "";
				
				while(r.Read())
				{
					switch(r.NodeType)
					{
						case XmlNodeType.Element :
							if(r.Name == MACROS)
							{
								// Reads the attribute through MoveToAttribute, so a missing
								// attribute leaves the reader on the element, and Value then holds
								// the element's value instead.
								r.MoveToAttribute(COMPILE_TIME);
								long value = 0;
								
								try
								{
									// A bad or missing number is swallowed and leaves value at 0,
									// which is read as "never".
									value = Int64.Parse(r.Value);
								}
								catch{}
								
								if(value > 0)
									myLastCompileTime = DateTime.FromFileTime(value);
								else
									myLastCompileTime = DateTime.MinValue;
								
								r.MoveToAttribute(CHANGE_TIME);
								value = 0;
								
								try
								{
									value = Int64.Parse(r.Value);
								}
								catch{}
								
								if(value > 0)
									myLastChangeTime = DateTime.FromFileTime(value);
								else
									myLastChangeTime = DateTime.MinValue;
								
								r.MoveToAttribute(GUID);
								myGuid = r.Value;
								
								r.MoveToAttribute(NAME);
								myName = r.Value;
								
								r.MoveToAttribute(DESCRIPTION);
								myDescription = r.Value;
							}
							
							else if(r.Name == USING)
								isUsings = true;
							
							else if(r.Name == MAIN)
								isMain = true;							
							
							else if(r.Name == CLASS_TAG)
							{
								isClass = true;
								
								r.MoveToAttribute(NAME);
								className = r.Value;
							}
								
							else if(r.Name == REFERENCE)
								isReference = true;							
	
							// An element written as <name /> has no end element of its own.
							r.MoveToElement();
							if(r.IsEmptyElement)
								goto case XmlNodeType.EndElement;
							break;
						
						case XmlNodeType.EndElement :
							// An element with no code has no text node, so an empty main or class
							// takes its empty text at its end, which also clears its flag.
							if(isMain || isClass)
								goto case XmlNodeType.Text;
							break;
						
						case XmlNodeType.Text :
							// Each flag is cleared after its first text node, so only the text
							// directly following its element is taken. isReference is never
							// cleared, so every later text node is also sent to
							// AddAssemblyReference.
							if(isUsings)
							{
								AddReferencedNamespace(r.Value); 
								isUsings = false;
							}
							else if(isMain)
							{
								// Set directly rather than through SourceCode, so the source
								// ranges are not recomputed here.
								mySourceCode = r.Value;
								
								if(mySolutionCodeChangedExternally != null && !quiet)
									mySolutionCodeChangedExternally();
															
								isMain = false;
							}
							else if(isClass)
							{
								string source = r.Value;
								
								// AddClass raises ClassAdded and recomputes the ranges before the
								// source is assigned, so those listeners see the class with empty
								// code.
								AddClass(className);
								ClassCode info = this[className];
								info.ClassSourceCode = source;
								
								if(myClassAddedExternally != null && !quiet)
									myClassAddedExternally(className);
								
								isClass = false;
							}
							else if(isReference)
							{
								string refValue = r.Value;
								MacrosManager.Instance.NamespacesManager.AddAssemblyReference(refValue);
							}
							break;
					}
				}
				
				r.Close();
			
				// Only a load that runs to the end records the file path and the open time. myPath
				// is set earlier, even if the load fails.
				myFilePath = fileName;
				mySolutionOpenTime = DateTime.Now;
			}
			catch(Exception ex)
			{
				MessageBox.Show("Error while opening the macros: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Cleared on both success and failure, because the catch above does not rethrow.
			myIsLoading = false;
		}
		
		public void Reset()
		{
			myClasses.Clear();
			myClassesList.Clear();
			mySourceCode = "";
			// The reference lists of this instance are not cleared here. myLastCompileTime is kept
			// as well; the file path goes, so that a run of the next macro does not save it over
			// the file of this one.
			MacrosManager.Instance.NamespacesManager.Reset();
			
			myName = GenerateMacrosName();
			myGuid = System.Guid.NewGuid().ToString();
			myDescription = "";
			myPath = null;
			myFilePath = null;

			myLastChangeTime = DateTime.MinValue;
		}
		
		public IEnumerator GetEnumerator()
		{
			return myClassesList.GetEnumerator();
		}

		private void Solution_SolutionChanged(Macros sender)
		{
			if(!myIsLoading)
				myLastChangeTime = DateTime.Now;
		}
		
		public void RunFinished(string output)
		{
			myLastCompileTime = DateTime.Now;
		}
		
		public bool IsUpToDate()
		{
			// Holds only when a compile came strictly after the last change. A macro that was
			// never compiled and never changed compares two MinValues and counts as out of date.
			return myLastCompileTime > myLastChangeTime;
		}
		
		public string GetAssemblyPath()
		{
			//get the application data settings
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string file1 = System.IO.Path.Combine(folder, "JetBrains\\MelbeTra\\");
			string file = System.IO.Path.Combine(file1, "AssemblyCache\\");
			
			// Creates the cache folder on demand, so the returned path's directory exists.
			if(!Directory.Exists(file))
				Directory.CreateDirectory(file);
			
			// Each macro gets its own DLL named after its GUID, so Reset, which makes a new GUID,
			// also gives a new output path.
			return System.IO.Path.Combine(file, myGuid + ".dll");
		}
		
		/// <summary>
		/// Returns the name of the solution at a given path without actually loading the solution
		/// </summary>
		/// <returns></returns>
		public static string FetchNameFromFile(string path)
		{
			string name = null;
			try
			{
				XmlTextReader r = new XmlTextReader(path);
				r.XmlResolver = null;
				while(r.Read())
				{
					XmlNodeType type = r.NodeType;
					
					if(type == XmlNodeType.Element && r.Name == MACROS)
					{
						r.MoveToAttribute(NAME);
						name = r.Value;
						r.Close();
						return name;
					}
				}
				
				r.Close();
			}
			catch (Exception)
			{
			}
			
			return null;
		}
		
		public bool IsLoaded
		{
			get
			{
				return myPath != null;
			}
		}
		
		public string Path
		{
			get
			{
				return myPath;
			}
		}
		
		public StringCollection Classes
		{
			get
			{
				StringCollection col = new StringCollection();
				
				foreach(string name in myClasses.Keys)
					col.Add(name);
				
				return col;
			}
		}
		
		/// <summary>
		/// Changes the name of the macros into the file at the given path. This method is useful when writing a new name when it is not 
		/// desirable to load the solution into the application.
		/// </summary>
		/// <param name="path">
		/// The path of the XML file holding the macros
		/// </param>
		/// <param name="newName">
		/// The new name of the macros
		/// </param>
		public static void ChangeName(string path, string newName)
		{
			try
			{
				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.Load(path);
				
				ChangeNameNode(document, newName);
				
				document.Save(path);
			}
			catch(Exception ex)
			{
				Logger.LogException("An exception occured while changing the name of the macros", ex);
			}
		}
		
		private static void ChangeNameNode(XmlNode root, string name)
		{
			foreach(XmlNode node in root.ChildNodes)
			{
				// Only the first matching node that has a name attribute is changed, and the
				// search is depth-first. A file with no such node is saved back unchanged.
				if(node.Name == MACROS && node.Attributes[NAME] != null)
				{
					node.Attributes[NAME].Value = name;
					return;
				}
				ChangeNameNode(node, name);
			}
		}
	}
}
