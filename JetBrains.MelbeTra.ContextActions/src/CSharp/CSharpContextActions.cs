/*
 * Feeds C# context actions into the light bulb. The shell reports loaded types that carry
 * CSharpContextActionAttribute to CSharpContextActionTable, which validates them, keeps them in a
 * list sorted by name, and drops them again on unload. When the bulb asks CSharpContextActions
 * whether it is available, the table builds one data provider for the caret, creates every
 * registered action with it, and gathers the items of the actions that report themselves
 * available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.ContextActions.CSharp {
  [ContextAction]
  public class CSharpContextActions: IContextAction, IBulbAction {
    ISolution mySolution;
    ITextControl myTextControl;

    public CSharpContextActions(ISolution solution, ITextControl textControl) {
      mySolution = solution;
      myTextControl = textControl;
    }

    /// <summary>
    /// IsAvailable replaces this array, so Items reflects the most recent IsAvailable call. Before
    /// the first call it is empty.
    /// </summary>
    IBulbItem[] myBulbItems = new IBulbItem[0];
    public bool IsAvailable() {
      myBulbItems = CSharpContextActionTable.Instance.Actions(mySolution, myTextControl);
      return myBulbItems.Length > 0;
    }
    public IBulbItem[] Items {
      get {
        return myBulbItems;
      }
    }
  }

  [ShellComponentImplementation]
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  public class CSharpContextActionTable: IShellComponent, ITypeLoadingHandler {
    #region static members
    /// <summary>
    /// Every action type must declare a constructor that takes the shared data provider, and no
    /// other parameters.
    /// </summary>
    static readonly Type[] ourConstructorSignature = new Type[] { typeof(ICSharpContextActionDataProvider) };
    public static CSharpContextActionTable Instance {
      get {
        return (CSharpContextActionTable)Shell.Shell.Instance.GetComponent(typeof(CSharpContextActionTable));
      }
    }
    #endregion


    #region table implementation

    static readonly IContextAction[] Empty = new IContextAction[0];
    Type[] myActions = new Type[0];

    public void Init() {
      Shell.Shell.Instance.RegisterTypeLoadingHandler(this);
    }

    public void Dispose() {
      Shell.Shell.Instance.UnregisterTypeLoadingHandler(this);
    }

    /// <summary>
    /// Sorting by full name gives the bulb a fixed order that does not depend on the order in which
    /// assemblies load.
    /// </summary>
    class TypeNameSorter: IComparer {
      public static readonly TypeNameSorter Instance = new TypeNameSorter();
      public int Compare(object x, object y) {
        return ((Type)x).FullName.CompareTo(((Type)y).FullName);
      }
    }

    Type[] ITypeLoadingHandler.AttributeTypes {
      get { return new Type[] { typeof(CSharpContextActionAttribute) }; }
    }

    /// <summary>
    /// The whole batch is validated first, so one bad type throws before any type from that batch
    /// is added. Accepted types are then merged with the known ones and everything is sorted again.
    /// For example, known [B.X] plus loaded [A.Y, C.Z] gives [A.Y, B.X, C.Z].
    /// </summary>
    void ITypeLoadingHandler.TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types) {
      foreach (Type type in types) {
        ConstructorInfo ctor = type.GetConstructor(ourConstructorSignature);
        if (ctor == null) {
          throw new InvalidOperationException("CSharp Context action " + type.FullName + " doesn't have valid constructor");
        }
        if (!typeof(ICSharpContextAction).IsAssignableFrom(type)) {
          throw new InvalidOperationException("CSharp Context action " + type.FullName + " doesn't implement IContextAction interface");
        }
      }

      ArrayList actionTypes = new ArrayList();
      actionTypes.AddRange(myActions);
      foreach (Type type in types) {
        if (!Shell.Shell.Instance.IsInInternalMode) {
          CSharpContextActionAttribute attr = (CSharpContextActionAttribute)type.GetCustomAttributes(typeof(CSharpContextActionAttribute), false)[0];
          if (attr.Internal) continue;
        }
        actionTypes.Add(type);
      }
      actionTypes.Sort(TypeNameSorter.Instance) ;
      myActions = (Type[])actionTypes.ToArray(typeof (Type));
    }

    /// <summary>
    /// ArrayList.Remove does nothing for a type that is not in the list.
    /// </summary>
    void ITypeLoadingHandler.TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types) {
      ArrayList actionTypes = new ArrayList(myActions);
      foreach (Type type in types) {
        actionTypes.Remove(type);
      }
      myActions = (Type[])actionTypes.ToArray(typeof (Type));
    }

    /// <summary>
    /// Creates a fresh instance of every registered type on each call. All instances share one
    /// provider, and the items of available actions are joined in sorted type order.
    /// </summary>
    public IBulbItem[] Actions(ISolution solution, ITextControl control) {
      ArrayList actions = new ArrayList();
      CachedCSharpContextActionDataProvider dataProvider = new CachedCSharpContextActionDataProvider(solution, control);
      for (int i=0; i< myActions.Length; i++) {
        ConstructorInfo ctor = myActions[i].GetConstructor(ourConstructorSignature);
        IContextAction action = (IContextAction)ctor.Invoke(new object[] { dataProvider });
        if (action.IsAvailable()) {
          actions.AddRange(action.Items);
        }
      }
      return (IBulbItem[]) actions.ToArray(typeof(IBulbItem));
    }
    public int ActionsCount {
      get {
        return myActions.Length;
      }
    }

    #endregion
  }
}
