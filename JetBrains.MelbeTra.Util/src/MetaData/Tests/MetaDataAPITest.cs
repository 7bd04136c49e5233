/*
 * Tests a metadata importer by compiling small C# sources from the test data folder with the
 * CodeDom C# compiler, loading the result through a MetaDataImporter and asserting on the types,
 * members, parameters and constant values it reports. Init runs the steps in a fixed order:
 * CompileSource picks a fresh temp output directory and compiles into it, GetMetaDataImporter
 * builds the importer over every file in that directory plus an mscorlib, and the compiled
 * assembly is then opened by path. Several tests skip compilation and build an importer over
 * mscorlib alone, or over a prebuilt assembly. The importer, assembly and output directory are
 * instance fields shared between these steps, and TearDown disposes and deletes them after each
 * test.
 */
using System;
using System.IO;
using System.CodeDom.Compiler;
using NUnit.Framework;
using Microsoft.Win32;
using System.Collections;

namespace JetBrains.MelbeTra.Util.MetaData.Tests
{
  [TestFixture]
  public class MetaDataAPITest
  {
    /// <summary>
    /// One compiler instance, created in the static initializer, is shared by every compilation in
    /// the fixture.
    /// </summary>
    private static ICodeCompiler ourCodeCompiler = new
      Microsoft.CSharp.CSharpCodeProvider().CreateCompiler();

    /// <summary>
    /// Keeps only the base file name, so "1\test.cs" becomes "test.dll". Both the compile output
    /// path and the path later handed to the importer are built from it, which keeps the two in
    /// step.
    /// </summary>
    private static string GetAssemblyNameFromSourceName(string sourceFile)
    {
      return Path.GetFileNameWithoutExtension(sourceFile) + ".dll";
    }

    /// <summary>
    /// Set once in the static constructor to the mscorlib.dll of the runtime executing the tests.
    /// </summary>
    private static string COR_PATH;
    private static string CFCOR_PATH;

    /// <summary>
    /// Set anew by each CompileSource call. It is never cleared, so tests that skip compilation
    /// leave it null or pointing at a directory an earlier teardown already removed.
    /// </summary>
    private string myOutputDirectory; 
    /// <summary>
    /// Combined under PathUtil.TestDataPath to give the fixture's data root; source paths passed to
    /// Init are relative to this.
    /// </summary>
    private string ourLocalTestDataPath = Path.Combine("util", "MetaData");

    MetaDataImporter myMetaDataImporter;

    MDAssembly myTestAssembly;

    public string TestDataPath
    {
      get
      {
        return Path.Combine(PathUtil.TestDataPath, ourLocalTestDataPath);
      }
    }
    
    public string GetFullPath(string relPath)
    {
      return Path.Combine(TestDataPath, relPath);
    }

    /// <summary>
    /// Compilation must come first: it sets myOutputDirectory, and the importer's file list is read
    /// from that directory.
    /// </summary>
    private void Init(string sourceFilePath, string compilerOptions, string corPath)
    {
      CompileSource(sourceFilePath, new string[] {}, compilerOptions);
      myMetaDataImporter = GetMetaDataImporter(corPath);
      string testAssemblyFileName = Path.Combine(myOutputDirectory, GetAssemblyNameFromSourceName(sourceFilePath));
      myTestAssembly = myMetaDataImporter.GetAssembly(testAssemblyFileName);
    }

    /// <summary>
    /// The source path is resolved against TestDataPath here, so callers pass relative paths.
    /// </summary>
    protected void CompileSource(string sourceFilePath, string[] referencedAssemblies, string CompilerOptions)
    {
      sourceFilePath = GetFullPath(sourceFilePath);
      // Create a temp file and name a directory
      myOutputDirectory = Path.GetTempFileName();
      // GetTempFileName creates a uniquely named empty file. Deleting it and creating a directory
      // under the same name gives each compilation a fresh, unused output directory.
      File.Delete(myOutputDirectory);
      Directory.CreateDirectory(myOutputDirectory);

      // Then compile
      CompilerParameters cpars = new CompilerParameters();
      cpars.CompilerOptions = CompilerOptions;
      cpars.GenerateExecutable = false;
      cpars.OutputAssembly = Path.Combine(myOutputDirectory, 
        GetAssemblyNameFromSourceName(sourceFilePath));
      // Reference names are resolved inside the new output directory, not the test data folder.
      foreach (string reference in referencedAssemblies)
        cpars.ReferencedAssemblies.Add(Path.Combine(myOutputDirectory, reference));

      CompilerResults cr = ourCodeCompiler.CompileAssemblyFromFile(cpars, sourceFilePath);
      // Errors and warnings are only written to the console; nothing is asserted, so a failed
      // build first shows up when the output assembly is loaded or inspected.
      foreach (CompilerError e in cr.Errors)
        System.Console.WriteLine(e.ToString());
    }

    /// <summary>
    /// Carries both NUnit and csUnit attributes so the fixture runs under either framework.
    /// </summary>
    [TearDown, csUnit.TearDown]
    public void TearDown()
    {
      // Dispose runs before the directory is deleted.
      myMetaDataImporter.Dispose();
      myTestAssembly = null;
      // The two caught exceptions cover a null myOutputDirectory and one that no longer exists,
      // which is what tests that never call Init leave behind.
      try 
      {
        // Delete the directory without prompting to delete files.
        Directory.Delete(myOutputDirectory, true);
      }
      catch (DirectoryNotFoundException)
      {
        /* ok */
      }
      catch (ArgumentNullException)
      {
        /* ok */
      }
    }

    [SetUp, csUnit.SetUp]
    public void SetUp()
    {
    }

    static MetaDataAPITest()
    {
      // GetRuntimeDirectory gives the install folder of the CLR running the tests, so this
      // mscorlib matches the desktop framework in use.
      COR_PATH = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(),
                                     "mscorlib.dll");

      // The Compact Framework mscorlib is found relative to the Visual Studio 7.1 install
      // directory; without that registry key CFCOR_PATH stays null and only the Compact
      // Framework test fails.
      RegistryKey vsKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\7.1");
      if (vsKey != null)
      {
        // The InstallDir value is joined with a relative tail that climbs two levels. Wrapping the
        // result in DirectoryInfo and taking FullName collapses the ".." segments into an absolute
        // path.
        DirectoryInfo directoryInfo =
          new DirectoryInfo((string)vsKey.GetValue("InstallDir") 
                            + @"..\..\CompactFrameworkSDK\v1.0.5000\Windows CE\mscorlib.dll");
        CFCOR_PATH = directoryInfo.FullName;
      }
    }

    /// <summary>
    /// The importer receives every file in the output directory (the freshly compiled assembly)
    /// plus the given corlib. Calling this before CompileSource would fail, because
    /// myOutputDirectory would not yet name a directory.
    /// </summary>
    private MetaDataImporter GetMetaDataImporter(string corPath)
    {
      ArrayList refPath = new ArrayList(new DirectoryInfo(myOutputDirectory).GetFiles());
      refPath.Add(new FileInfo(corPath));
      return new MetaDataImporter((FileInfo[])refPath.ToArray(typeof(FileInfo)));
    }

    /// <summary>
    /// Shared by the desktop and Compact Framework tests. Only the corlib and compiler options
    /// differ, so both must yield the same single sealed public class with one static Main.
    /// </summary>
    private void DoTestHelloWorld(string corPath, string compilerOptions)
    {
      Init(Path.Combine("1", "test.cs"), compilerOptions, corPath);

      MDTypeInfo[] types = myTestAssembly.GetTypes();
      Assert.IsTrue(types.Length == 1);   // Only one class declared
      MDTypeInfo type = types[0];
      Assert.IsTrue(type.BaseType.FullName == "System.Object");
      Assert.IsTrue(type.FullName == "HelloWorld.Test");
      Assert.IsTrue(type.IsPublic && type.IsSealed);

      MDMemberInfo[] memberInfos = type.GetMembers(System.Reflection.MemberTypes.Method);
      Assert.IsTrue(memberInfos.Length == 1);     //Only one method declared
      MDMethodInfo method = (MDMethodInfo) memberInfos[0];
      Assert.IsTrue(method.Name == "Main");
      Assert.IsTrue(method.IsPublic && method.IsStatic);
      Assert.IsTrue(method.ReturnType.FullName == "System.Int32");

      // Following base types from Int32 to ValueType to Object checks that the importer resolves
      // types inside the corlib, not just in the compiled assembly.
      MDTypeInfo retType = method.ReturnType.BaseType;
      Assert.IsTrue(retType.FullName == "System.ValueType");
      Assert.IsTrue(retType.BaseType.FullName == "System.Object");
    }

    [Test]
    public void testHelloWorld()
    {
      // Empty options let the compiler reference its default mscorlib, matching COR_PATH.
      DoTestHelloWorld(COR_PATH, "");
    }

    [Test]
    public void testImplementedInterfaces()
    {
      // No compilation here: the importer sees only mscorlib, and GetCorAssembly returns that
      // assembly directly.
      myMetaDataImporter = new MetaDataImporter(new FileInfo[] {new FileInfo(COR_PATH)});
      myTestAssembly = myMetaDataImporter.GetCorAssembly();

      MDTypeInfo stringType = myTestAssembly.GetTypeInfoByFullName("System.String");
      Assert.IsTrue(stringType.IsClass);
      MDTypeInfo[] infaces = stringType.GetImplementedInterfaces();
      // Both the count and the order are asserted exactly, so this depends on how the mscorlib at
      // COR_PATH lists String's interfaces.
      Assert.IsTrue(infaces.Length == 4);
      Assert.IsTrue(infaces[0].FullName == "System.IComparable");
      Assert.IsTrue(infaces[1].FullName == "System.ICloneable");
      Assert.IsTrue(infaces[2].FullName == "System.IConvertible");
      Assert.IsTrue(infaces[3].FullName == "System.Collections.IEnumerable");
    }

    [Test]
    public void testDayOfWeek()
    {
      myMetaDataImporter = new MetaDataImporter(new FileInfo[] {new FileInfo(COR_PATH)});
      myTestAssembly = myMetaDataImporter.GetCorAssembly();

      MDTypeInfo dayOfWeek = myTestAssembly.GetTypeInfoByFullName("System.DayOfWeek");
      Assert.IsTrue(dayOfWeek.IsEnum);
      MDFieldInfo field = dayOfWeek.GetField("Saturday");
      // GetValue returns the constant as an object. Casting it to the real enum and comparing with
      // Saturday checks the stored value, not just the field name.
      Assert.IsTrue((System.DayOfWeek)field.GetValue() == System.DayOfWeek.Saturday);
    }

    [Test]
    public void testBaseType()
    {
      myMetaDataImporter = new MetaDataImporter(new FileInfo[] {new FileInfo(COR_PATH)});
      myTestAssembly = myMetaDataImporter.GetCorAssembly();

      MDTypeInfo obj = myTestAssembly.GetTypeInfoByFullName("System.Object");
      MDTypeInfo intf = myTestAssembly.GetTypeInfoByFullName("System.ICloneable");
      // The test asserts that the importer reports Object as an interface's base type.
      Assert.IsTrue(intf.BaseType.Equals(obj));
    }

    [Test]
    public void testCFHelloWorld()
    {
      // /nostdlib stops the compiler from referencing the desktop mscorlib, and /r supplies the
      // Compact Framework one instead. The quotes guard against spaces in the path, and the same
      // path is then given to the importer.
      DoTestHelloWorld(CFCOR_PATH, "/nostdlib /r:\"" + CFCOR_PATH + "\"");
    }

    [Test]
    public void testMultidimensionalArray()
    {
      Init(Path.Combine("methods", "array.cs"), "/unsafe", COR_PATH);

      MDTypeInfo testType = myTestAssembly.GetTypeInfoByFullName("Test");
      MDMethodInfo method = testType.GetMethod("Foo");
      MDParameterInfo[] pars = method.GetParameters();
      Assert.IsTrue(pars.Length == 1);
      // A rank-2 array is named with one comma inside the brackets; the return type below, with
      // rank 3, has two commas.
      Assert.IsTrue(pars[0].ParameterType.FullName == "System.Byte[,]");
      Assert.IsTrue(method.ReturnType.FullName == "System.Int32[,,]");
    }

    [Test]
    public void testTypeExtendingItsNestedType()
    {
      // Loads a prebuilt assembly from the test data folder instead of compiling one. The
      // importer's file list holds only that assembly.
      string assemblyLocation = GetFullPath(@"NestedTypes\ClassLibrary2.dll");
      
      myMetaDataImporter = new MetaDataImporter(new FileInfo[] {new FileInfo(assemblyLocation) });
      myTestAssembly = myMetaDataImporter.GetAssembly(assemblyLocation);

      MDTypeInfo comClassType = myTestAssembly.GetTypeInfoByFullName("ClassLibrary2.ComClass1");
      MDTypeInfo nestedType = comClassType.GetNestedTypes()[0];
      // The first interface resolved from ComClass1 must be the same type as its own first nested
      // type. This checks resolution when a type's supertype is declared inside it.
      Assert.IsTrue(comClassType.GetImplementedInterfaces()[0] == nestedType, 
        "Base type:" + comClassType.GetImplementedInterfaces()[0].FullName + ", expected:" + nestedType.FullName);
    }

    [Test]
    public void testPointer()
    {
      Init(Path.Combine("methods", "pointer.cs"), "/unsafe", COR_PATH);

      MDTypeInfo testType = myTestAssembly.GetTypeInfoByFullName("Test");
      MDMethodInfo method = testType.GetMethod("Foo");
      MDParameterInfo[] pars = method.GetParameters();
      Assert.IsTrue(pars.Length == 1);
      // An unmanaged pointer parameter is named with a trailing "*", which is why pointer.cs is
      // compiled with /unsafe.
      Assert.IsTrue(pars[0].ParameterType.FullName == "System.Byte*");
    }

    [Test]
    public void testEvent()
    {
      Init(Path.Combine("events", "Event.cs"), "", COR_PATH);

      MDTypeInfo testType = myTestAssembly.GetTypeInfoByFullName("Test");
      MDEventInfo evt = testType.GetEvent("SomeEvent");

      Assert.IsTrue(evt.EventHandlerType.FullName == "SomeEventHandler");
      System.Console.WriteLine(evt.AddMethod.Name);
      // An event must expose both accessor methods, add and remove.
      Assert.IsTrue(evt.AddMethod != null && evt.RemoveMethod != null);
    }
 
    [Test]
    public void testMethods()
    {
      Init(Path.Combine("methods", "Test.cs"), "", COR_PATH);
      MDTypeInfo[] types = myTestAssembly.GetTypes();
      Assert.IsTrue(types.Length == 2);   // Two classes 
      
      MDTypeInfo testType = myTestAssembly.GetTypeInfoByFullName("Test");
      MDMethodInfo doSomethingMethod = testType.GetMethod("DoSomething");
      MDParameterInfo[] parInfos = doSomethingMethod.GetParameters();

      // Method information
      Assert.IsTrue(doSomethingMethod.ReturnType.FullName == "System.Int32");
      Assert.IsTrue(parInfos[0].Name == "i" && parInfos[0].ParameterType.FullName == "System.Int32");
      Assert.IsTrue(parInfos[1].Name == "sh" && parInfos[1].ParameterType.FullName == "System.Int16");
      Assert.IsTrue(parInfos[2].Name == "f" && parInfos[2].ParameterType.FullName == "System.Single");
      Assert.IsTrue(parInfos[3].Name == "d" && parInfos[3].ParameterType.FullName == "System.Double");
      Assert.IsTrue(parInfos[4].Name == "s" && parInfos[4].ParameterType.FullName == "System.String");
      Assert.IsTrue(parInfos[5].Name == "o" && parInfos[5].ParameterType.FullName == "System.Object");

      // Lookup by name returns both overloads. The test relies on their order: the first takes a
      // by-ref parameter (marked by the "&" suffix on its type name), the second a Type.
      MDMemberInfo[] fooMethods = testType.GetMembers("Foo");
      Assert.IsTrue(fooMethods.Length == 2);
      MDMethodInfo fooMethod1 = (MDMethodInfo) fooMethods[0];
      MDMethodInfo fooMethod2 = (MDMethodInfo) fooMethods[1];
      MDParameterInfo referencedParam = fooMethod1.GetParameters()[0];
      MDParameterInfo typeRefParam = fooMethod2.GetParameters()[0];

      Assert.IsTrue(fooMethod1.ReturnType.FullName == "System.Void"
                    && referencedParam.Name == "sc" && referencedParam.ParameterType.FullName == "SomeClass&");
      Assert.IsTrue(typeRefParam.Name == "t" && typeRefParam.ParameterType.FullName == "System.Type");
    }

    [Test]
    public void testNestedTypeReference()
    {
      Init(Path.Combine("typeReferences", "NestedTypeRef.cs"), "", COR_PATH);
      MDTypeInfo testType = myTestAssembly.GetTypeInfoByFullName("Test");
      MDPropertyInfo someProp = (MDPropertyInfo) testType.GetMember("Folder");
      // Nested types are named with "+" between the outer and inner type.
      Assert.IsTrue(someProp.PropertyType.FullName == "System.Environment+SpecialFolder");
    }

    [Test]
    public void testEnumConstant()
    {
      Init(Path.Combine("literals", "Enum.cs"), "", COR_PATH);
      MDTypeInfo enumType = myTestAssembly.GetTypeInfoByFullName("EnumTest.SomeEnum");
      Assert.IsTrue(enumType.IsEnum);
      MDFieldInfo e1 = enumType.GetField("VALUE_1");
      MDFieldInfo e2 = enumType.GetField("VALUE_2");
      // The enum's declared underlying type is byte, so GetValue yields boxed bytes and the casts
      // below rely on that.
      Assert.IsTrue(MDTypeInfo.GetUnderlyingTypeForEnum(enumType).FullName == "System.Byte");
      Assert.IsTrue(e1.IsStatic && (byte)e1.GetValue() == 0);
      Assert.IsTrue(e1.IsStatic && (byte)e2.GetValue() == 112);      
    }

    [Test]
    public void testPropertyIndexer()
    {
      Init(Path.Combine("methods", "Indexer.cs"), "", COR_PATH);
      MDTypeInfo testType = myTestAssembly.GetTypeInfoByFullName("Test");

      MDPropertyInfo prop = (MDPropertyInfo) testType.GetMember("Property"); 
      Assert.IsTrue(prop.GetParameters().Length == 0);
      Assert.IsTrue(prop.PropertyType.FullName == "System.Object");
      Assert.IsTrue(prop.GetMethod != null);

      // A C# indexer compiles to a property named "Item", and the declaring type is marked with
      // that name as its default member. That is why GetDefaultMembers returns exactly this
      // property.
      MDPropertyInfo indexer = (MDPropertyInfo) testType.GetMember("Item"); 
      Assert.IsTrue(indexer.PropertyType.FullName == "System.String");
      MDParameterInfo[] parInfos = indexer.GetParameters();
      Assert.IsTrue(parInfos.Length == 2);
      Assert.IsTrue(parInfos[0].Name == "i" && parInfos[0].ParameterType.FullName == "System.Int32");
      Assert.IsTrue(parInfos[1].Name == "s" && parInfos[1].ParameterType.FullName == "System.String");
      Assert.IsTrue(indexer.SetMethod != null && indexer.GetMethod != null);
     
      MDMemberInfo[] defaultMembers = testType.GetDefaultMembers();
      Assert.IsTrue(defaultMembers.Length == 1);
      Assert.IsTrue(defaultMembers[0].Equals(indexer));
    }

    [Test]
    public void testWriteOnlyProperty()
    {
      Init(Path.Combine("methods", "writeonly.cs"), "", COR_PATH);
      MDTypeInfo testType = myTestAssembly.GetTypeInfoByFullName("Test");
      MDMemberInfo[] defaultMembers = testType.GetDefaultMembers();
      Assert.IsTrue(defaultMembers.Length == 1);
      MDPropertyInfo indexer = (MDPropertyInfo) defaultMembers[0];
      Assert.IsTrue(indexer.PropertyType.FullName == "System.Int32");
      MDParameterInfo[] parInfos = indexer.GetParameters();
      Assert.IsTrue(parInfos.Length == 1);
      Assert.IsTrue(parInfos[0].Name == "s" && parInfos[0].ParameterType.FullName == "System.String");
      // A property with only a setter must report a null GetMethod, while its index parameter is
      // still read from the setter's signature.
      Assert.IsTrue(indexer.GetMethod == null); // write-only property
    }

    [Test]
    public void testNestedClasses()
    {
      Init(Path.Combine("nestedTypes", "NestedTypes.cs"), "", COR_PATH);
      MDTypeInfo nsType = myTestAssembly.GetTypeInfoByFullName("SomeNamespace.Outer"); 
      MDTypeInfo[] nestedTypes = nsType.GetNestedTypes();
      // The nested types are expected in declaration order, and each must point back to its
      // enclosing type through DeclaringType.
      Assert.IsTrue(nestedTypes.Length == 2);
      Assert.IsTrue(nestedTypes[0].Name == "Inner1");
      Assert.IsTrue(nestedTypes[0].DeclaringType.Equals(nsType));
      Assert.IsTrue(nestedTypes[1].Name == "Inner2");
      Assert.IsTrue(nestedTypes[1].DeclaringType.Equals(nsType));
      MDTypeInfo[] doubleNested = nestedTypes[0].GetNestedTypes();
      Assert.IsTrue(doubleNested.Length == 1);
      Assert.IsTrue(doubleNested[0].Name == "Inner11");
      Assert.IsTrue(doubleNested[0].DeclaringType.Equals(nestedTypes[0]));
    }

    [Test]
    public void testLiterals()
    {
      bool isTrue = true;
      Init(Path.Combine("literals", "Literals.cs"), "", COR_PATH);

      MDTypeInfo[] types = myTestAssembly.GetTypes();
      Assert.IsTrue(types.Length == 1);  // Only one class here
      MDTypeInfo testType = types[0];
      testType.GetMethods();
      MDFieldInfo cFlag = testType.GetField("CFlag");
      MDFieldInfo cFlag2 = testType.GetField("CFlag2");
      MDFieldInfo cByte = testType.GetField("CByte");
      MDFieldInfo cChar = testType.GetField("CChar");
      MDFieldInfo cShort = testType.GetField("CShort");
      MDFieldInfo cInt = testType.GetField("CInt");
      MDFieldInfo cLong = testType.GetField("CLong");
      MDFieldInfo cString = testType.GetField("CString");
      MDFieldInfo cFloat = testType.GetField("CFloat");
      MDFieldInfo cDouble = testType.GetField("CDouble");
      MDFieldInfo cDecimal = testType.GetField("CDecimal");
      MDFieldInfo cUShort = testType.GetField("CUShort");
      MDFieldInfo cUInt = testType.GetField("CUInt");
      MDFieldInfo cULong = testType.GetField("CULong");

      Assert.IsTrue((bool)cFlag.GetValue() == false);
      Assert.IsTrue((bool)cFlag2.GetValue() == isTrue);
      Assert.IsTrue((byte)cByte.GetValue() == 128);
      Assert.IsTrue((char)cChar.GetValue() == 's');
      Assert.IsTrue((short)cShort.GetValue() == 10);
      Assert.IsTrue((int)cInt.GetValue() == -200);
      Assert.IsTrue((long)cLong.GetValue() == -1000);
      Assert.IsTrue((string)cString.GetValue() == "Morgan");
      Assert.IsTrue((float)cFloat.GetValue() == 1999.45F);
      Assert.IsTrue((double)cDouble.GetValue() == 2004.4);
      // The decimal constructor takes low, mid and high 32-bit parts, a sign flag and a scale.
      // Here 78 with scale 1 and the negative flag gives -7.8.
      Assert.IsTrue((decimal)cDecimal.GetValue() == new decimal(78, 0, 0, true /*negative*/, (byte)1));

      // The unsigned maximums check that all bits of the stored constant come back unchanged, with
      // no sign extension.
      Assert.IsTrue((ushort)cUShort.GetValue() == UInt16.MaxValue);
      Assert.IsTrue((uint)cUInt.GetValue() == UInt32.MaxValue);
      Assert.IsTrue((ulong)cULong.GetValue() == UInt64.MaxValue);
    }
  }
}
