/*
 * Offers an "Implement member" action on the name of an interface member or an abstract class
 * member, and generates an implementation of it in chosen inheriting types.
 * ExecuteBeforeTransaction finds and filters the inheritors, then either shows a popup whose
 * choice re-runs the action with a one-element ITypeElement array or, in the test shell, passes
 * the whole filtered array on. ExecuteInternalEx turns such an array into an initialised
 * GenerateChangePerformer, ExecuteInternalPostPSITransaction applies its generators and
 * ExecuteInternalFinally disposes it. The performer keeps one text control and one template
 * manager per project file across these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.MelbeTra.ContextActions.CSharp.UI;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.Generate;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Util;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.TextControl;
using TextControlTextControlScrollType=JetBrains.MelbeTra.TextControl.TextControlScrollType;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.PopupList;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextActionAttribute]
  public class ImplementAbstractMemberAction : OneItemContextActionBase
  {
    public override string Text
    {
      get
      {
        return "Implement member";
      }
    }

    public ImplementAbstractMemberAction (ICSharpContextActionDataProvider  provider)
      : base(provider)
    {
    }

    private IClassMemberDeclaration FindMemberDeclaration()
    {
      return (IClassMemberDeclaration)GetSelectedElement(typeof(IClassMemberDeclaration));
    }
    private IOverridableMember FindOverridableMember( ITypeMemberDeclaration declaration )
    {
      if (declaration == null)  
        return null;   
      return declaration.DeclaredElement as IOverridableMember;
    }

    protected override bool IsAvailableInternal()
    {
      // The cast passes null through, so a caret outside any member declaration falls to the null
      // check.
      ITypeMemberDeclaration declaration = (ITypeMemberDeclaration) FindMemberDeclaration();
      if( declaration == null )
        return false;
      IOverridableMember member = FindOverridableMember( declaration );
      if (member == null)
        return false;
      // The action is offered only while the caret sits in the member's name, not anywhere else in
      // its declaration.
      if( !declaration.GetNameRange().Contains( TreeOffset ) )
        return false;
      ITypeElement baseType = member.GetContainingType();

      if (baseType == null)
        return false;

      // Every interface member needs an implementation, but a class member needs one only when it
      // is abstract; other containing types get nothing.
      if (baseType is IInterface)
        return true;

      if (baseType is IClass && member.IsAbstract)
        return true;

      return false;
        
    }

    protected override object[] ExecuteInternalEx( params object[] param )
    {
      ExecuteInternal(param);
      // A call without an ITypeElement array, or with an empty one, produces no performer and an
      // empty result, which the later steps ignore because they require exactly one
      // GenerateChangePerformer.
      if( param != null && param is ITypeElement[] && param.Length > 0 ) {
        IClassMemberDeclaration declaration = FindMemberDeclaration();
        IOverridableMember member = FindOverridableMember((ITypeMemberDeclaration) declaration);
        ITypeElement baseType = member.GetContainingType();
        ITypeElement[] selelectedTypeElements = (ITypeElement[])param;
        GenerateChangePerformer changePerformer = CreateTreeStructure(selelectedTypeElements, baseType, member, declaration);
        changePerformer.Init();
        return new object[]{changePerformer};
      }
      return new object[0];
    }

    protected override object[] ExecuteBeforeTransaction(object[] data, out bool needContinue)
    {

      // A null or non-empty array means the inheritors have already been chosen, so it is handed
      // on unchanged; only an empty array starts the search.
      if( data == null || data.Length != 0 )
      {
        needContinue = true;
        return data;
      }
      
      IClassMemberDeclaration declaration = FindMemberDeclaration();
      IOverridableMember member = FindOverridableMember( (ITypeMemberDeclaration) declaration );
      ITypeElement baseType = member.GetContainingType();
      
      ITypeElement[] inheritors = Util.ImplementAbstractMember.FindInheritors(baseType, CreateTaskExecutor());
      // A missing inheritor list, or a containing type that is neither class nor interface, ends
      // the action here.
      if( inheritors == null || !(baseType is IClass || baseType is IInterface) )
      {
        needContinue = false;
        return new object[0];
      }

      ArrayList filteredInheritors = Util.ImplementAbstractMember.FilterInheritors( baseType, inheritors, member );
      // Outside the test shell the user picks one inheritor from a popup anchored below the caret,
      // and the current run stops; the pick re-enters through ExecuteAgain. The test shell instead
      // continues with every filtered inheritor.
      if (!Shell.Shell.Instance.IsTestShell)
      {
        IPopupListProvider popupItemsProvider = new PopupListProvider(new ImplementationDelegate(delegate(ITypeElement element) { ExecuteAgain(new ITypeElement[]{element}); }), (ITypeElement[])filteredInheritors.ToArray(typeof(ITypeElement)) );
        IPositionProvider positionProvider = new EditorPositionProvider( new EditorView(TextControl), RelativeEditorPosition.Bottom, TextControl.CaretModel.Offset, true );
        MultipleAlternativesProcessor.Run( popupItemsProvider, positionProvider, "No places were found to implement this member");
        needContinue = false;
        return new object[0];
      } else
      {
        needContinue = true;
        return (ITypeElement[])filteredInheritors.ToArray(typeof(ITypeElement));
      }
    }
    
    /// <summary>
    /// Passes an empty array, the input that takes the search branch of ExecuteBeforeTransaction.
    /// </summary>
    public ITypeElement[] GetSelectedElements()
    {
      bool needContinue;
      return (ITypeElement[]) ExecuteBeforeTransaction(new object[0], out needContinue);
    }
    
    /// <summary>
    /// Wraps the element in a one-element array, the shape ExecuteInternalEx expects when it builds
    /// the performer.
    /// </summary>
    public void ProcessSelectedElement(ITypeElement element)
    {
      ExecuteAgain(new ITypeElement[]{element});
    }

    protected override void ExecuteInternal() 
    {
    }
    
    private GenerateChangePerformer CreateTreeStructure( ICollection selectedElements, ITypeElement baseType, IOverridableMember member, IClassMemberDeclaration memberDeclaration ) {
      return new GenerateChangePerformer(Solution, selectedElements, baseType, member, memberDeclaration);
    }

    protected override object[] ExecuteInternalPostPSITransaction(params object[] data)
    {
      // Generators run only for the single-performer result built by ExecuteInternalEx; any other
      // data passes through untouched.
      if( data != null && data.Length==1 && data[0] is GenerateChangePerformer )
        ((GenerateChangePerformer)data[0]).ApplyGenerators();
      return data;
    }
    
    protected override object[] ExecuteInternalFinally( params object[] data)
    {
      if( data != null && data.Length==1 && data[0] is GenerateChangePerformer )
      {
        GenerateChangePerformer performer = (GenerateChangePerformer)data[0];
        performer.Dispose();
      }
      return data;
    }

    /// <summary>
    /// Supplies the body-generation step for the implement-member logic, and holds the per-file
    /// editor state it needs until Dispose.
    /// </summary>
    public class GenerateChangePerformer: Util.ImplementAbstractMember, IDisposable
    {
      /// <summary>
      /// Holds the control of the file whose template manager was created most recently; Dispose
      /// focuses it again outside the test shell.
      /// </summary>
      private ITextControl myControlToFocus;
      private Hashtable myCreatedControls = new Hashtable();
      private Hashtable myGenerateManagers = new Hashtable(); //keys - IProjectFile

      public GenerateChangePerformer( ISolution solution, ICollection membersToImplement, ITypeElement baseType, IOverridableMember member, IClassMemberDeclaration memberDeclaration)
        : base( solution, membersToImplement, baseType, member, memberDeclaration)
      {
      }

      protected override void GenerateBody(ITypeElement baseType, IClassMemberDeclaration newDecl, IProjectFile projectFile, ISolution solution, ISubstitution substitution)
      {
        // When the type is a non-abstract class, the new member gets a call to the base member;
        // abstract classes and interfaces instead get a default body through the file's template
        // manager.
        if (baseType is IClass && !((IClass)baseType).IsAbstract)
          OverridesUtil.AddCallToBase((ITypeMemberDeclaration) newDecl, substitution);
        else
        {
          GenerateTemplateManager generateManager = CreateGenerateTemplateManager(projectFile, solution);
          generateManager.AddDefaultBody((ITypeMemberDeclaration)newDecl);
        }
      }
      
      private GenerateTemplateManager CreateGenerateTemplateManager(IProjectFile projectFile, ISolution solution)
      {
        // Each project file gets one manager, so several members generated into the same file
        // share one manager and one text control.
        if( myGenerateManagers.ContainsKey( projectFile )) 
          return (GenerateTemplateManager)myGenerateManagers[projectFile];
        IProject project = projectFile.GetProject();
        myControlToFocus = CreateTextControl( projectFile, solution );
        GenerateTemplateManager generateManager = new GenerateTemplateManager( project, myControlToFocus );
        myGenerateManagers[projectFile] = generateManager;
        return generateManager;
      }

      private ITextControl CreateTextControl(IProjectFile projectFile, ISolution solution)
      {
        if (myCreatedControls.ContainsKey( projectFile ))
          return (ITextControl)myCreatedControls[projectFile];

        ITextControl control;
        // The test shell builds a bare text control on the document; otherwise the file is opened
        // in an editor and made the active control.
        if (Shell.Shell.Instance.IsTestShell)
        {
          IDocument document = DocumentManager.GetInstance(solution).GetDocument(projectFile);
          control = TextControlManager.Instance.CreateTextControl(document);
        }
        else
        {
          EditorManager.EditorManager em = EditorManager.EditorManager.GetInstance( solution );
          control = em.OpenProjectFile(projectFile, true);
          em.ActivateTextControl( control );
        }
        myCreatedControls[projectFile] = control;
        return control;
      }

      public void Dispose()
      {
        // Only test-shell controls are disposed here; editor controls opened by OpenProjectFile
        // stay open, and the last one gets focus back.
        if( Shell.Shell.Instance.IsTestShell ) {
          foreach( DictionaryEntry entry in myCreatedControls ) {
            ((ITextControl)entry.Value).Dispose();
          }          
        } else {
          if (myControlToFocus != null)
          {
            EditorManager.EditorManager.GetInstance(Solution).ActivateTextControl(myControlToFocus);
            myControlToFocus.WindowModel.Focus();
          }
        }
        myCreatedControls.Clear();
        myGenerateManagers.Clear();
      }

      public void ApplyGenerators()
      {
        DocumentManager manager = DocumentManager.GetInstance( Solution );
        foreach( DictionaryEntry entry in myGenerateManagers ) {
          // Templates run only for documents that can be made writable; a file that fails this
          // check is skipped without an error.
          if (Shell.Shell.Instance.DocumentManager.EnsureWritable(manager.GetDocument((IProjectFile)entry.Key)) == JetBrains.MelbeTra.Editor.EnsureWritableResult.SUCCESS)
            GenerateTemplateManager.DoExecuteTemplate((GenerateTemplateManager)entry.Value);
        }
      }
    }
  }
}
