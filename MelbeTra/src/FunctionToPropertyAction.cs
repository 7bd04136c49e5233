/*
 * Offers a command that turns a method into a property accessor: the action hands a fresh process
 * to the shared RefactoringProcessor, and the process accepts only non-compiled methods. It
 * classifies the method as a getter (non-void, no parameters) or a setter (void, one parameter),
 * runs an inheritance check and asks the user for a property name. It then checks that name
 * against same-named properties on the containing type. Finally it builds the refactoring object
 * under a read lock in a progress window and stores it in a field that the later conflict-search,
 * document and Execute calls read, so Initialize has to succeed before they run.
 */
using System.Windows.Forms;
using DialogResult=System.Windows.Forms.DialogResult;

using JetBrains.MelbeTra.Actions;

using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Shell;

using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Resources;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
    public class FunctionToPropertyAction : Action
    {
        public FunctionToPropertyAction()
        { }

        public override string Description
        {
          get { 
            return ResourcesMessages.GetConvertFunctionToProperty();
          }
        }

        public override bool IsAvailable(IDataContext context)
        {
          // A new process is built for every check and every run, so no state carries over from
          // one invocation to the next.
          RefactoringProcess refactoring = new FunctionToPropertyRefactoringProcess();
          return RefactoringProcessor.Instance.IsAvailable(refactoring, context);
        }

        public override void Execute(IDataContext invocationContext)
        {
          RefactoringProcess refactoring = new FunctionToPropertyRefactoringProcess();
          RefactoringProcessor.Instance.ExecuteRefactoring(refactoring, invocationContext);
        }
    }

    public class FunctionToPropertyRefactoringProcess : RefactoringProcess
    {
      /// <summary>
      /// Set only by Initialize; it is reset to null at the start of every Initialize and stays
      /// null when the user cancels or a check fails.
      /// </summary>
      private FunctionToPropertyRefactoring myRefactoring;

      public override bool IsAvailable(IDataContext context)
      {
        // A null element passes the cast and makes both type tests false, so IsAvailable returns
        // false.
        Psi.IDeclaredElement element = (Psi.IDeclaredElement) context.GetData("psiDeclaredElement");
        return element is Psi.IMethod && !(element is Psi.ICompiledElement);
      }

      public override bool Initialize(IDataContext context)
      {
        // Clearing first keeps a refactoring from an earlier Initialize from surviving a failed or
        // cancelled one.
        myRefactoring = null;

        // The cast relies on IsAvailable having accepted the element as a method.
        Psi.IMethod method = (Psi.IMethod) context.GetData("psiDeclaredElement");
        Psi.PsiManager manager = method.GetManager();

        Psi.IType suggestedPropertyType = null;
        FunctionRole functionRole = FunctionRole.Getter;
        // Examples: void SetName(string s) becomes a Setter with suggested type string; int
        // GetCount() becomes a Getter with type int; void Reset() or int Add(int a, int b) shows
        // the criteria message and returns false.
        if (method.ReturnType.Equals(manager.Predefined.Type.Void) && method.Parameters.Length == 1)
        {
          functionRole = FunctionRole.Setter;
          suggestedPropertyType = method.Parameters[0].Type;
        }
        else if (!method.ReturnType.Equals(manager.Predefined.Type.Void) && method.Parameters.Length == 0)
        {
          functionRole = FunctionRole.Getter;
          suggestedPropertyType = method.ReturnType;
        }
        else
        {
          MessageBox.Show(UIManager.Instance.GetMainWindow(), ResourcesMessages.GetDoesntMatchGetterSetterCriteria(), "Convert Method to Property", MessageBoxButtons.OK, MessageBoxIcon.Stop);
          return false;
        }

        // CheckInheritance takes a ref IDeclaredElement, so a variable of that type is needed;
        // whatever element it leaves there is cast back to a method below.
        Psi.IDeclaredElement method2 = method;
        if (!RefactoringProcessUtil.CheckInheritance(ref method2, "Convert Method to Property"))
          return false;
        method = (Psi.IMethod) method2;

        FunctionToPropertyDialog dlg = new FunctionToPropertyDialog(method);
        string suggestedPropertyName = method.ShortName;
        // The comparison is case-insensitive, so a getter named getCount suggests count. A prefix
        // is stripped only when it matches the role, so a getter named SetX keeps its full name.
        if ((functionRole == FunctionRole.Getter && suggestedPropertyName.ToLower().StartsWith("get")) || (functionRole == FunctionRole.Setter && suggestedPropertyName.ToLower().StartsWith("set")))
          suggestedPropertyName = suggestedPropertyName.Substring(3);
        dlg.PropertyName = suggestedPropertyName;
        if (dlg.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
        {
          // Check if the property already exists and has the right shape
          Psi.ITypeElement declaringType = method.GetContainingType();
          Psi.IProperty[] properties = declaringType.Properties;
          string propertyName = dlg.PropertyName;
          // Only the first property with the chosen name is checked, because the loop breaks after
          // it; if none matches, every check is skipped.
          foreach (Psi.IProperty property in properties)
          {
            if (property.ShortName == propertyName)
            {
              // Adding a getter to a property that already has one, or a setter to one that
              // already has a setter, is refused.
              if (functionRole == FunctionRole.Getter && property.Getter != null)
              {
                MessageBox.Show(UIManager.Instance.GetMainWindow(), ResourcesMessages.GetExistingPropertyAlreadyHasGetter(propertyName), "Convert Method to Property", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
              }

              if (functionRole == FunctionRole.Setter && property.Setter != null)
              {
                MessageBox.Show(UIManager.Instance.GetMainWindow(), ResourcesMessages.GetExistingPropertyAlreadyHasSetter(propertyName), "Convert Method to Property", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
              }

              // A same-named property is accepted only if its type equals the suggested type,
              // which is the return type for a getter or the parameter type for a setter.
              if (property.Type.Equals(suggestedPropertyType))
              {
                if (property.IsStatic && !method.IsStatic)
                {
                  MessageBox.Show(UIManager.Instance.GetMainWindow(), ResourcesMessages.GetExistingPropertyIsStaticAndMethodIsNot(propertyName), "Convert Method to Property", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                  return false;
                }

                if (!property.IsStatic && method.IsStatic)
                {
                  MessageBox.Show(UIManager.Instance.GetMainWindow(), ResourcesMessages.GetExistingPropertyIsNotStaticAndMethodIs(propertyName), "Convert Method to Property", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                  return false;
                }

                // A difference in accessibility only asks the user: Yes continues, and any other
                // answer cancels.
                if (property.GetAccessRights() != method.GetAccessRights())
                  if (MessageBox.Show(UIManager.Instance.GetMainWindow(), ResourcesMessages.GetExistingPropertyHasDifferentAccessibility(propertyName), "Convert Method to Property", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return false;
              }
              else
              {
                MessageBox.Show(UIManager.Instance.GetMainWindow(), ResourcesMessages.GetExistingPropertyHasDifferentType(propertyName), "Convert Method to Property", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
              }

              break;
            }
          }

          // The using block disposes the progress window even when the task throws.
          using(ProgressWindow progressWindow = new ProgressWindow(true))
          {
            bool progressUserStop;
            Psi.IDeclaredElement elementToTest = 
              method;

            // Compute refactoring in background
            myRefactoring = (FunctionToPropertyRefactoring) progressWindow.ExecuteTask(new TaskWithProgress(new RefactoringInitializer((Psi.IMethod) elementToTest, propertyName, functionRole).Execute), "Initializing", out progressUserStop);
            // If the user stops the progress window, Initialize reports failure.
            return !progressUserStop;
          }
        }
        else
        {
          return false;
        }
      }

      /// <summary>
      /// Holds the method, name and role so that its Execute can be passed to TaskWithProgress as a
      /// delegate that takes only the progress indicator.
      /// </summary>
      private class RefactoringInitializer
      {
        private Psi.IMethod myMethod;
        private string myPropertyName;
        private FunctionRole myFunctionRole;

        public RefactoringInitializer(Psi.IMethod method, string propertyName, FunctionRole functionRole)
        {
          myMethod = method;
          myPropertyName = propertyName;
          myFunctionRole = functionRole;
        }

        public object Execute(IProgressIndicator pi)
        {
          // The read lock stays held while the refactoring is constructed; the finally block
          // releases it even if the constructor throws.
          ReadLockCookie readLockCookie = ReadLockCookie.Create();
          try
          {
            return new FunctionToPropertyRefactoring(myMethod, myPropertyName, myFunctionRole, pi);
          }
          finally
          {
            readLockCookie.Dispose();
          }
        }
      }

      public override JetBrains.MelbeTra.Services.Refactoring.Conflicts.IConflictSearcher GetConflictSearcher()
      {
        // Reads myRefactoring, so it depends on a successful Initialize.
        return myRefactoring.GetConflictSearcher();
      }

      public override JetBrains.MelbeTra.Editor.IDocument[] GetDocumentsToModify()
      {
        Logger.Assert(myRefactoring != null);
        return myRefactoring.GetDocuments();
      }

      public override bool HandleContextChange()
      {
        return false;
      }

      public override void Execute()
      {
        // When Initialize did not produce a refactoring, nothing is executed.
        if (myRefactoring != null)
          myRefactoring.Execute();
      }

      public override string PresentableName {
        get {
          return ResourcesMessages.GetConvertFunctionToProperty();
        }
      }

    }
}
