/*
 * Checks whether a planned signature change of a method, constructor or indexer would clash with
 * existing code, and collects each clash as an IConflict. SearchConflicts first uses the model's
 * ConflictsWithSignature to compare the new signature with the other members of the same kind in
 * the containing type. It then walks the supplied references to find uses of the member that are
 * passed into a delegate creation expression. NonResolveableConflicts reads the list that
 * SearchConflicts builds, so SearchConflicts must run first. FixResolveableConflicts does nothing.
 */
using System.Collections;

using JetBrains.MelbeTra.Psi;

using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.ChangeSignature {
  public class ChangeSignatureConflictSearcher : IConflictSearcher {
    private ChangeSignatureModel myChangeSignatureModel;

    private ArrayList myConflicts;
    private IList myReferences;

    public ChangeSignatureConflictSearcher(ChangeSignatureModel changeSignatureModel, IList references) {
      myChangeSignatureModel = changeSignatureModel;
      myReferences = references;
    }

    /// <summary>
    /// myConflicts is assigned only in SearchConflicts, so calling this getter before that call
    /// dereferences null.
    /// </summary>
    public IConflict[] NonResolveableConflicts {
      get {
        return (IConflict[]) myConflicts.ToArray(typeof(IConflict));
      }
    }

    public void FixResolveableConflicts() {
    }

    public void SearchConflicts() {
      // Each search starts a fresh list, so conflicts from an earlier call are discarded.
      myConflicts = new ArrayList();
      
      // search for overload conflicts
      ITypeElement containigType = myChangeSignatureModel.Invocable.GetContainingType();
      Logger.Assert(containigType != null);

      if (myChangeSignatureModel.Invocable is IConstructor) {
        IConstructor[] constructors = containigType.Constructors;
        foreach (IConstructor constructor in constructors) {
          if (!constructor.Equals(myChangeSignatureModel.Invocable) && myChangeSignatureModel.ConflictsWithSignature(constructor.Signature)) {
            myConflicts.Add(new ConflictWithDeclaredElement(constructor));
          }
        }
      } else if (myChangeSignatureModel.Invocable is IIndexer) {
        IIndexer[] indexers = containigType.Indexers;
        foreach (IIndexer indexer in indexers) {
          if (!indexer.Equals(myChangeSignatureModel.Invocable) && myChangeSignatureModel.ConflictsWithSignature(indexer.Signature)) {
            myConflicts.Add(new ConflictWithDeclaredElement(indexer));
          }
        }
      } else if (myChangeSignatureModel.Invocable is IMethod) {
        IMethod[] methods = containigType.Methods;
        foreach (IMethod method in methods) {
          // A method counts as a rival overload only if it also has the model's new Name;
          // constructors and indexers are compared by signature alone.
          if (!method.Equals(myChangeSignatureModel.Invocable) && method.ShortName == myChangeSignatureModel.Name && myChangeSignatureModel.ConflictsWithSignature(method.Signature)) {
            myConflicts.Add(new ConflictWithDeclaredElement(method));
          }
        }
      }
      

      // search for conflicts with delegate conversion
      foreach (IReference reference in myReferences) {
        // Only references that are reference expressions used directly as an argument of an object
        // creation, as in new Handler(obj.Method), are examined, and the created type must resolve
        // to a delegate.
        IReferenceExpression referenceExpression = reference.GetElement() as IReferenceExpression;
        if (referenceExpression != null) {
          IArgument argument = ArgumentNavigator.GetByValue(referenceExpression);
          if (argument != null) {
            IObjectCreationExpression creationExpression = ObjectCreationExpressionNavigator.GetByArgument(argument);
            if (creationExpression != null && creationExpression.TypeReference != null) {
              IDelegate delegateType = creationExpression.TypeReference.Resolve() as IDelegate;
              if (delegateType != null && !myChangeSignatureModel.ConflictsWithSignature(delegateType.Signature)) {
                myConflicts.Add(new ConflictWithDelegateSignature(delegateType));
              }
            }
          }
        }
      }
    }
  }
}
