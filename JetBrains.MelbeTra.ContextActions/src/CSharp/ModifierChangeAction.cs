/*
 * Offers alternative access levels, each as its own menu item, when the caret is on an access
 * keyword of a declaration. IsAvailableInternal finds the declaration owning that keyword and
 * classifies where it lives: outside any type, in a class, in a static class or in a struct. It
 * then builds the items from the current access rights and that place, and any other enclosing
 * type turns the action off. Each BulbItem passes its caption to the action's Execute, and
 * ExecuteInternal reads its first argument as one of those captions, maps it to access rights and
 * applies them to the owner, which it finds again from the selection. Items holds what the last
 * IsAvailableInternal call built, and stays empty before it.
 */
using JetBrains.MelbeTra.ContextActions;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.TextControl;
using System.Collections;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
    [CSharpContextActionAttribute]
    public class ModifierChangeAction : ContextActionBase
    {
        /// <summary>
        /// Menu entry whose caption doubles as the command sent back to the action.
        /// </summary>
        private class BulbItem : IBulbItem
        {
            private string myText;
            private ContextActionBase myContextAction;
            public BulbItem(string text, ContextActionBase contextAction)
            {
                myText = text;
                myContextAction = contextAction;
            }

            public string Text
            {
                get
                {
                    return myText;
                }
            }

            public void Execute(ISolution solution, ITextControl textControl)
            {
                // The caption is passed as the parameters; ExecuteInternal switches on the first
                // of them.
                myContextAction.Execute(solution, textControl, Text, Text);
            }
        }

        /// <summary>
        /// Place of the modified declaration. NAMESPACE means no enclosing class-like declaration
        /// with a declared element was found.
        /// </summary>
        private enum ModifierPlaces { NAMESPACE, CLASS, STRUCT, STATIC_CLASS};

        /// <summary>
        /// These captions are both the menu text and the keys ExecuteInternal matches, so one
        /// constant serves both sides.
        /// </summary>
        private const string PUBLIC = "To public";
        private const string PROTECTED = "To protected";
        private const string INTERNAL = "To internal";
        private const string PRIVATE = "To private";

        /// <summary>
        /// The four access keywords; the action is offered only when the caret token is one of
        /// them.
        /// </summary>
        private static NodeTypeSet ourModifiers = new NodeTypeSet(NodeType.Get(CSharpTokenType.PUBLIC_KEYWORD),
                                                                NodeType.Get(CSharpTokenType.PRIVATE_KEYWORD),
                                                                NodeType.Get(CSharpTokenType.PROTECTED_KEYWORD),
                                                                NodeType.Get(CSharpTokenType.INTERNAL_KEYWORD));


        public ModifierChangeAction(ICSharpContextActionDataProvider provider) : base(provider)
        {
        }        

        private IModifiersListOwnerNode FindModifiersListNode()
        {
            IElement element = (IElement) SelectedElement;
            if (element == null)
            {
                return null;
            }

            ITokenNode t = element as ITokenNode;
            if (t == null)
            {
                return null;
            }
            // A token the C# language service filters falls back to the token just before it.
            if (LanguageService.GetLanguageService(LanguageType.CSHARP).FilteredNode(t))
            {
                t = t.GetPrevToken();
            }
            if (t == null)
            {
                return null;
            }
            if (!ourModifiers[t.GetTokenType()])
            {                
                return null;
            }
           
            // The nearest modifiers-list owner around the keyword is the declaration whose access
            // gets changed.
            return (IModifiersListOwnerNode) t.ToElement().GetContainingElement(typeof (IModifiersListOwnerNode), true);
        }

        /// <summary>
        /// Checks every declaration of the type, e.g. each part of a partial class, and is true if
        /// any of them carries static.
        /// </summary>
        private bool HasStaticKeyword(ITypeElement element)
        {
            IDeclaration[] declarations = element.GetDeclarations();
            foreach (IDeclaration declaration in declarations)
            {
                IModifiersOwnerDeclarationNode owner = declaration.ToTreeNode() as IModifiersOwnerDeclarationNode;
                if (owner != null && owner.ModifiersList != null && owner.ModifiersList.HasModifier(CSharpTokenType.STATIC_KEYWORD))
                {
                    return true;
                }
            }

            return false;
        }

        protected override bool IsAvailableInternal()
        {
            // Cleared first, so every early return below leaves no stale items from an earlier
            // caret position.
            myItems = EMPTY_ITEMS;
            IModifiersListOwnerNode modifierListOwner = FindModifiersListNode();
            if (modifierListOwner == null)
            {
                return false;
            }
            // Looks outward from the owner for the type that contains it; a top-level type finds
            // none and counts as NAMESPACE.
            IClassLikeDeclaration owner = (IClassLikeDeclaration)modifierListOwner.GetContainingElement(typeof(IClassLikeDeclaration), false);
            ITypeElement element = owner == null ? null : owner.DeclaredElement;

            ModifierPlaces modifierPlaces;
            if (element == null)
            {
                modifierPlaces = ModifierPlaces.NAMESPACE;
            }
            else if (element is IClass)
            {
                modifierPlaces = HasStaticKeyword(element) ? ModifierPlaces.STATIC_CLASS : ModifierPlaces.CLASS;
            }
            else if (element is IStruct) 
            {
                modifierPlaces = ModifierPlaces.STRUCT;

            } 
            else
            {
                // Interfaces, enums and other type kinds get no items.
                return false;                
            }
            ArrayList list = new ArrayList();
            // Offers each level other than the current one that the place allows. Protected is
            // offered only in a plain class, and private only inside a type. E.g. a public method
            // of a static class gets "To internal" and "To private"; a public top-level class gets
            // only "To internal".
            switch (AccessUtil.GetAccessRights(modifierListOwner))
            {
                // A private member of a struct or static class gets public and internal but not
                // protected.
                case AccessRights.PRIVATE:
                    list.Add(new BulbItem(PUBLIC, this));
                    list.Add(new BulbItem(INTERNAL, this));
                    if (modifierPlaces == ModifierPlaces.CLASS)
                    {
                        list.Add(new BulbItem(PROTECTED, this));
                    }
                    break;
                // Both protected forms are offered the same three plain levels.
                case AccessRights.PROTECTED:
                case AccessRights.PROTECTED_OR_INTERNAL:
                    list.Add(new BulbItem(PUBLIC, this));
                    list.Add(new BulbItem(INTERNAL, this));
                    list.Add(new BulbItem(PRIVATE, this));
                    break;
                case AccessRights.INTERNAL:
                case AccessRights.PROTECTED_AND_INTERNAL:
                    list.Add(new BulbItem(PUBLIC, this));
                    if (modifierPlaces == ModifierPlaces.STRUCT)
                    {
                        list.Add(new BulbItem(PRIVATE, this));
                    }
                    else if (modifierPlaces == ModifierPlaces.CLASS)
                    {
                        list.Add(new BulbItem(PRIVATE, this));
                        list.Add(new BulbItem(PROTECTED, this));
                    }
                    else if (modifierPlaces == ModifierPlaces.STATIC_CLASS)
                    {
                        list.Add(new BulbItem(PRIVATE, this));
                    }
                    break;
                case AccessRights.PUBLIC:
                    list.Add(new BulbItem(INTERNAL, this));
                    if (modifierPlaces == ModifierPlaces.STRUCT)
                    {
                        list.Add(new BulbItem(PRIVATE, this));
                    }
                    else if (modifierPlaces == ModifierPlaces.CLASS)
                    {
                        list.Add(new BulbItem(PRIVATE, this));
                        list.Add(new BulbItem(PROTECTED, this));
                    }
                    else if (modifierPlaces == ModifierPlaces.STATIC_CLASS)
                    {
                        list.Add(new BulbItem(PRIVATE, this));
                    }
                    break;
            }
            // The BulbItem array also serves as the IBulbItem[] that Items returns.
            myItems = (BulbItem[]) list.ToArray(typeof (BulbItem));
            return true;
        }

        protected override void ExecuteInternal(params object[] pars)
        {
            string par = (string) pars[0];
            // A caption outside the four constants leaves NONE.
            AccessRights rights = AccessRights.NONE;
            switch (par)
            {
                case PUBLIC:
                    rights = AccessRights.PUBLIC;
                    break;
                case PROTECTED:
                    rights = AccessRights.PROTECTED;
                    break;
                case INTERNAL:
                    rights = AccessRights.INTERNAL;
                    break;
                case PRIVATE:
                    rights = AccessRights.PRIVATE;
                    break;
            }

            // The owner is looked up again from the current selection instead of being kept from
            // IsAvailableInternal.
            IModifiersListOwnerNode modifierListOwner = FindModifiersListNode();
            AccessUtil.SetAccessRights(modifierListOwner, rights);
        }

        /// <summary>
        /// Items built by the last IsAvailableInternal call and returned by Items.
        /// </summary>
        private IBulbItem[] myItems = EMPTY_ITEMS;
        public override IBulbItem[] Items
        {
            get
            {
                return myItems;
            }
        }
    }
}
