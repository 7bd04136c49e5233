/*
 * Runs a daemon stage that walks a C# file, resolves each reference and adds a warning wherever
 * the shared FrameworkDifference reports the resolved class, method, constructor or property
 * accessor as missing. Execute chooses the scope. When a full rehighlight is not required and the
 * file-structure collector stage is available, only the member declarations it collected are
 * walked; otherwise the whole file is. Each walked element contributes its warnings, and its whole
 * range is added to the result's rehighlighted ranges.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.CSharp.Stages;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using IHighlighting = JetBrains.MelbeTra.CodeInsight.IHighlightInfo;
using DocumentRange = JetBrains.MelbeTra.Util.TextRange;
using IParametersOwner = JetBrains.MelbeTra.Psi.IInvocable;

namespace JetBrains.MelbeTra.FrameworkInfo.Highlighting
{
  internal class FrameworkUsagesDaemonProcess : IDaemonStageProcess
  {
    private IDaemonProcess myProcess;

    public FrameworkUsagesDaemonProcess(IDaemonProcess process)
    {
      myProcess = process;
    }

    public DaemonStageProcessResult Execute()
    {
      ArrayList highlightings = new ArrayList();
      ArrayList ranges = new ArrayList();

      // An incremental pass reuses the member declarations gathered by the collector stage; if
      // that stage is absent, it falls through to the whole-file walk below.
      if( !myProcess.FullRehighlightingRequired )
      {
        FileStructureCollectorProcess collectorProcess = (FileStructureCollectorProcess)myProcess.GetStage( FileStructureCollectorStage.KEY );
        if( collectorProcess != null )
        {
          foreach (ITypeMemberDeclaration memberDeclaration in collectorProcess.TypeMemberDeclarations)
            HighlightElement( memberDeclaration, highlightings, ranges );

          return CreateResult( highlightings, ranges );
        }
      }

      IFile file = PsiManager.PsiFile(myProcess.ProjectFile);
      HighlightElement(file, highlightings, ranges);

      return CreateResult(highlightings, ranges);
    }

    private DaemonStageProcessResult CreateResult(ArrayList highlightings, ArrayList ranges)
    {
      DaemonStageProcessResult result = new DaemonStageProcessResult();
      // ToArray with an element type produces a typed array, so the lists must hold only that type
      // or the cast fails.
      result.Highlightings = (IHighlighting[])highlightings.ToArray(typeof(IHighlighting));
      result.RehighlightedRanges = (TextRange[])ranges.ToArray(typeof(TextRange));
      return result;
    }

    private void HighlightElement(IElement element, ArrayList highlightings, ArrayList ranges)
    {
      Logger.Assert( element != null );

      // A fresh processor is used for each element, and the element's own references are handled
      // before its descendants are walked.
      ReferencesHighlighter rh = new ReferencesHighlighter(myProcess);
      rh.ProcessBeforeInterior(element);
      element.ProcessDescendants(rh);

      highlightings.AddRange(rh.Highlightings);
      // The element's full range is reported whether or not any warning was found in it.
      ranges.Add(element.ToTreeNode().GetRange());
    }

    private class ReferencesHighlighter : IRecursiveElementProcessor
    {
      private IDaemonProcess myProcess;
      private FrameworkDifference myDiff;

      private ArrayList myHighlightings = new ArrayList();
      public ArrayList Highlightings
      {
        get { return myHighlightings; }
      }

      private ArrayList myRanges = new ArrayList();
      public ArrayList Ranges
      {
        get { return myRanges; }
      }

      public ReferencesHighlighter(IDaemonProcess process)
      {
        myProcess = process;
        // This reads the lazily loaded shared difference, so the first processor created triggers
        // loading of the embedded resource.
        myDiff = FrameworkDifference.Difference;
      }

      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      private void AddHighlighter(IReference reference, bool isClass)
      {
        TextRange range = reference.GetRange();
        myRanges.Add(range);
        // The file's tree offsets are the document's, so the warning lands on the real text.
        DocumentRange documentRange = range;
        myHighlightings.Add(new FrameworkUsageHighlighting(documentRange, isClass));
      }

      private void CheckInterrupt()
      {
        // Called before each reference, so a cancelled pass stops by throwing
        // ProcessCancelledException out of the walk.
        if( myProcess.InterruptFlag )
          throw new ProcessCancelledException();
      }

      private static string GetTypeName(ITypeElement typeElement)
      {
        Logger.Assert( typeElement != null );

        // Nested types are joined with '+' after the recursively built outer name, so a type Inner
        // inside System.Outer gives "System.Outer+Inner".
        ITypeElement containingTypeElement = typeElement.GetContainingType();
        if (containingTypeElement == null)
          return typeElement.QualifiedName;
        else
          return String.Format("{0}+{1}", GetTypeName(containingTypeElement), typeElement.ShortName);
      }

      /// <summary>
      /// Returns the static type of the qualifier of a reference expression such as s.Length. It
      /// returns an empty string when there is no qualifier, when the qualifier is not a declared
      /// type, or when that type has no element.
      /// </summary>
      private static string GetClassName(IReference reference)
      {
        if (reference is IReferenceExpression)
        {
          IReferenceExpression referenceExp = (IReferenceExpression)reference;
          if( referenceExp.QualifierExpression != null)
          {
            IDeclaredType type = referenceExp.QualifierExpression.Type() as IDeclaredType;
            if (type != null)
            {
              ITypeElement typeElement = type.GetTypeElement();
              if (typeElement != null)
                return GetTypeName(typeElement);
            }
          }
        }
        return string.Empty;
      }

      /// <summary>
      /// Returns empty when the declared element has no containing type.
      /// </summary>
      private static string GetClassName( IDeclaredElement declaredElement)
      {
        ITypeElement containingType = declaredElement.GetContainingType();
        if (containingType == null)
          return String.Empty;
        
        string typeName = GetTypeName(containingType);
        return typeName;
      }

      /// <summary>
      /// Each parameter is encoded with ParamsTrieNode.GetParamType from its ref, out and params
      /// flags and its type string, so the array can be matched against the recorded signature
      /// tries.
      /// </summary>
      private static string[] GetParameters( IParametersOwner owner )
      {
        string[] parameters = new string[owner.Parameters.Length];
        for (int i = 0; i < owner.Parameters.Length; ++i)
        {
          IParameter parameter = owner.Parameters[i];
          bool isOut = parameter.Kind == ParameterKind.OUTPUT;
          bool isRef = parameter.Kind == ParameterKind.REFERENCE;
          bool isArray = parameter.IsParameterArray;
          parameters[i] = ParamsTrieNode.GetParamType(isRef, isOut, isArray, GetTypeString(parameter.Type));
        }
        return parameters;
      }

      public void ProcessBeforeInterior(IElement element)
      {
        CheckInterrupt();
        foreach (IReference reference in element.GetReferences())
        {
          CheckInterrupt();
          IDeclaredElement di = reference.Resolve();
          if (di != null)
          {
            // A type reference is checked as a class. The same reference then reaches the member
            // checks, which act only if it also resolves to a function or a property.
            ITypeElement type = di as ITypeElement;
            if (type != null)
            {
              string typeName = GetTypeName(type);
              if (myDiff.ClassIsMissing(typeName))
                AddHighlighter(reference, true);
            }

            string className = GetClassName(di);
            string realClassName = GetClassName(reference);
            // Without this skip, MethodIsMissingInternal would return true for both empty names
            // and flag every such member.
            if (className == string.Empty && realClassName == string.Empty)
              continue;

            IFunction function = di as IFunction;
            if( function  != null )
            {
              // Constructors are looked up under ".ctor", the metadata name of instance
              // constructors; other functions are looked up by their short name.
              string methodName = (function is IConstructor) ? ".ctor" : function.ShortName;
              string[] parameters = GetParameters( function );
              if (myDiff.MethodIsMissing(className, realClassName, methodName, parameters))
                AddHighlighter(reference, false);
            }

            IProperty property = di as IProperty;
            if( property != null )
            {
              IExpression expr = reference.GetElement() as IExpression;
              // Property use is checked through its get_ and set_ accessors. A reference that is
              // not an expression counts as read-write, so both accessors are checked, as they are
              // for x.Count += 1.
              ExpressionAccessType accessType = expr != null ? expr.GetAccessType() : ExpressionAccessType.READ_WRITE;
              
              if( (accessType & ExpressionAccessType.READ) != 0 )
              {
                string methodName = "get_" + property.ShortName;
                if (myDiff.MethodIsMissing(className, realClassName, methodName, new string[0]))
                  AddHighlighter(reference, false);
              }
              
              if( (accessType & ExpressionAccessType.WRITE) != 0 )
              {
                string methodName = "set_" + property.ShortName;
                // The setter is looked up with a single parameter of the property's type, the
                // accessor's value parameter.
                string[] parameters = new string[] { ParamsTrieNode.GetParamType(false, false, false, GetTypeString(property.Type)) };
                if( myDiff.MethodIsMissing(className, realClassName, methodName, parameters ))
                  AddHighlighter(reference, false);
              }
            }
          }
        }
      }

      /// <summary>
      /// A declared type gives its qualified name, or an empty string when it is unresolved. An
      /// array wraps its element's string recursively, so a jagged array goes through
      /// GetArrayTypeString once per level. Any other type falls back to its presentable name.
      /// </summary>
      private static string GetTypeString(IType type)
      {
        IDeclaredType classType = type as IDeclaredType;
        if( classType != null )
        {
          ITypeElement element = classType.GetTypeElement();
          return element == null ? String.Empty : element.QualifiedName;
        }

        IArrayType arrayType = type as IArrayType;
        if (arrayType != null)
        {
          return ParamsTrieNode.GetArrayTypeString(GetTypeString(arrayType.ElementType));
        }

        return type.PresentableName;
      }

      public void ProcessAfterInterior(IElement element)
      {
      }
    }
  }
}
