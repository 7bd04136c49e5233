/*
 * Loads every DLL in the runtime directory into one MetaDataImporter, then walks each imported
 * assembly's types and their members, counting members by kind, counting type references that come
 * back null and collecting names. At the end it prints the unresolved count, the name count and
 * the elapsed ticks; the importer is disposed in finally even when loading or walking throws.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.IO;

namespace JetBrains.MelbeTra.Util.MetaData.Tests
{
  public class MetaDataPerfTest
  {
    /// <summary>
    /// Running totals shared by the Check methods and the walk in testAllFramework.
    /// </summary>
    class MDStatistics
    {
      /// <summary>
      /// Its Count is what gets printed as the number of different names.
      /// </summary>
      public HashSet Names = new HashSet();
      public int NumUnresolvedTypeReferences = 0;
      public int NumConstructors = 0;
      public int NumMethods = 0;
      public int NumProperties = 0;
      public int NumEvents = 0;
      public int NumNestedTypes = 0;
      public int NumFields = 0;
      public int NumTopLevelTypes = 0;
    }

    MDStatistics myStatistics = new MDStatistics();

    public MetaDataPerfTest()
    {
    }

    /// <summary>
    /// Counts each parameter whose type is null and records each parameter name.
    /// </summary>
    private void CheckParameters(MDParameterInfo[] parameters)
    {
      foreach (MDParameterInfo parameter in parameters)
      {
        MDTypeInfo typeInfo = parameter.ParameterType;
        if (typeInfo == null)
          myStatistics.NumUnresolvedTypeReferences ++;
        myStatistics.Names.Add(parameter.Name);
      }
    }

    /// <summary>
    /// A null method is ignored without counting, so event and property accessors can be passed in
    /// unchecked; otherwise a null return type counts as unresolved and the parameters are checked.
    /// </summary>
    private void CheckMethod(MDMethodInfo method)
    {
      if (method == null)
        return;
        MDTypeInfo typeInfo = method.ReturnType;
        if (typeInfo == null)
          myStatistics.NumUnresolvedTypeReferences ++;
        CheckParameters(method.GetParameters());
      }

    /// <summary>
    /// Only the base type is checked; a null base counts as unresolved, and the nested type's own
    /// members are not walked.
    /// </summary>
    private void CheckType(MDTypeInfo type)
    {
      MDTypeInfo baseType = type.BaseType;
      if (baseType == null) 
        myStatistics.NumUnresolvedTypeReferences ++;
    }

    public void testAllFramework()
    {
      string runTimeDirectory = RuntimeEnvironment.GetRuntimeDirectory();
      DirectoryInfo dir = new DirectoryInfo(runTimeDirectory);

      // Environment.TickCount is in milliseconds, so the printed elapsed value covers both loading
      // and walking.
      long startTicks = Environment.TickCount;
      MetaDataImporter mdAssemblyImporter = new MetaDataImporter();
      try
      {
        // All DLLs are loaded before the walk starts, so the walk sees every assembly the importer
        // has taken in.
        foreach (FileInfo info in dir.GetFiles("*.dll"))
          mdAssemblyImporter.LoadFrom(info);
        {
          MDAssembly[] mdAssemblies = mdAssemblyImporter.GetImportedAssemblies();
          ConsoleHelper.WriteLine("Total assemblies:" + mdAssemblies.Length);
          int n = 0;
          foreach (MDAssembly mdAssembly in mdAssemblies)
          {
            ConsoleHelper.WriteLine("Assembly:" + mdAssembly.Location + "," + (++n));
            MDTypeInfo[] types = mdAssembly.GetTypes();
            foreach (MDTypeInfo type in types)
            {
              // Every type returned by GetTypes is counted here as top level.
              this.myStatistics.NumTopLevelTypes ++;
              this.myStatistics.Names.Add(type.Name);
              MDMemberInfo[] members = type.GetMembers();
              foreach (MDMemberInfo member in members)
              {
                myStatistics.Names.Add(member.Name);
                // Each listed kind bumps its own counter; kinds not listed fall through with only
                // their name recorded.
                switch(member.MemberType)
                {
                  case MemberTypes.Constructor:
                    {
                      this.myStatistics.NumConstructors ++;
                      this.CheckMethod( (MDMethodInfo) member );
                      break;
                    }
                  case MemberTypes.Event:
                    {
                      MDEventInfo eventMember = (MDEventInfo) member;
                      this.CheckMethod(eventMember.AddMethod);
                      this.CheckMethod(eventMember.RemoveMethod);
                      this.CheckMethod(eventMember.RaiseMethod);
                      this.myStatistics.NumEvents ++;
                      break;
                    }
                  case MemberTypes.Field:
                    {
                      MDFieldInfo field = (MDFieldInfo) member;
                      if (field.FieldType == null)
                        myStatistics.NumUnresolvedTypeReferences ++;
                      this.myStatistics.NumFields ++;
                      break;
                    }
                  case MemberTypes.Method:
                    {
                      CheckMethod((MDMethodInfo)member);
                      this.myStatistics.NumMethods ++;
                      break;
                    }
                  case MemberTypes.Property:
                    {
                      MDPropertyInfo property = (MDPropertyInfo) member;
                      CheckMethod(property.SetMethod);
                      CheckMethod(property.GetMethod);
                      this.myStatistics.NumProperties ++;
                      break;
                    }
                  // Nested types only get their base type checked.
                  case MemberTypes.TypeInfo:
                  case MemberTypes.NestedType:
                    {
                      this.CheckType( (MDTypeInfo) member );
                      this.myStatistics.NumNestedTypes ++;
                      break;
                    }
                }
              }
            }
          }

          ConsoleHelper.WriteLine("Statistics");
          ConsoleHelper.WriteLine("Unresolved type references:" + myStatistics.NumUnresolvedTypeReferences);
          ConsoleHelper.WriteLine("Different names:" + myStatistics.Names.Count);
          ConsoleHelper.WriteLine("Elapsed ticks:" + unchecked(Environment.TickCount - startTicks));

        }
      }
      finally
      {
        mdAssemblyImporter.Dispose();
      }
    }
  }
}
