/*
 * Opens the type hierarchy window for the type under the caret or in the selection. GetTypeElement
 * finds that type either from the declared element in the context or by resolving a reference, and
 * Update enables the action only for classes, interfaces and structs. Execute waits for the PSI
 * caches before looking the type up again, and GetShortCuts reports the keys bound to this action.
 */
using System;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TypeHierarchy.Actions
{
    [ActionHandler( ACTION_ID )]
    public class ShowTypeHierarchyAction : IActionHandler
    {
        /// <summary>
        /// Also the key that GetShortCuts looks up in the ActionManager.
        /// </summary>
        public const string ACTION_ID = "TypeHierarchy.Show";

        public bool Update( IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate )
        {
            ITypeElement typeElement = GetTypeElement( context );
            return ((typeElement is IClass) || (typeElement is IInterface) || (typeElement is IStruct));
        }


	    /// <summary>
	    /// Returns null when the context has no solution or when nothing resolves to a type.
	    /// </summary>
	    private static ITypeElement GetTypeElement( IDataContext context )
	    {
		    if( !context.CheckAllNotNull( DataConstants.SOLUTION ) )
			    return null;

		    ITypeElement typeElement = context.GetData( DataConstants.DECLARED_ELEMENT ) as ITypeElement;
		    // Reference fallback: a type resolves to itself, a constructor to its containing type,
		    // and a local variable, local constant or field to the type element of its declared
		    // type.
		    if( typeElement is null )
		    {
			    IReference reference = context.GetData( DataConstants.REFERENCE );
			    if( reference is object )
			    {
				    IDeclaredElement declaredElement = reference.Resolve();
				    if (declaredElement is ITypeElement) {
					    typeElement = (ITypeElement) declaredElement;
				    }
				    else if( declaredElement is IConstructor )
				    {
					    IConstructor constructor = (IConstructor) declaredElement;
					    typeElement = constructor.GetContainingType();
				    }
				    else if( declaredElement is ILocalVariable || declaredElement is ILocalConstant || declaredElement is IField )
				    {
					    ITypeOwner typeOwner = (ITypeOwner) declaredElement;
					    IDeclaredType type = typeOwner.Type as IDeclaredType;
					    // A type that is not an IDeclaredType yields no element, so the action
					    // stays disabled.
					    typeElement = type?.GetTypeElement();
				    }
			    }
		    }
		    return typeElement;
	    }

        public void Execute( IDataContext context, DelegateExecute nextExecute )
        {
            ISolution solution = context.GetData( DataConstants.SOLUTION );
		    // If waiting for the caches fails, nothing is shown.
		    if( !PsiManager.GetInstance( solution ).WaitForCaches() )
			    return;

		    TipsManager.Instance.FeatureIsUsed("TypeHierarchy");

		    // The type is looked up again here after the wait, rather than being carried over from
		    // Update.
		    ITypeElement typeElement = GetTypeElement( context );

		    // The window manager is taken from the type's own solution, not from the solution in
		    // the context.
		    TypeHierarchyWindowManager.GetInstance( typeElement.GetManager().Solution ).ShowTypeHierarchyWindow( typeElement );
		}


    	public string GetShortCuts()
    	{
    		ActionManager actionManager = ActionManager.Instance;
    		IUpdatableAction updatableAction = actionManager.GetAction( ACTION_ID );
    		// An empty string stands for an action that is not registered.
    		if( updatableAction != null )
    			return actionManager.GetShortcutsString( (IExecutableAction) updatableAction );
    		else
    			return string.Empty;
    	}
    }
}
