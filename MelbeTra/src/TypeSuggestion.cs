/*
 * Finds candidate types for a type name that does not resolve at a given tree position. The name
 * is parsed into a throwaway declaration statement, and the leftmost part of its qualified
 * reference is taken. If that part does not resolve, every solution type with the same short name
 * is bound to it in turn. When the full reference then resolves to a type, that type is kept, put
 * back into the shape of the original type. The results are left in Types, which stays empty
 * whenever any step fails.
 */
using System.Collections;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
    public class TypeSuggestion
    {
        /// <summary>
        /// Starts as an empty array, so callers get no suggestions, never null, when the
        /// constructor returns early.
        /// </summary>
        private Psi.IType[] myTypes = new Psi.IType[0];

        public Psi.IType[] Types
        {
            get
            {
                return myTypes;
            }
        }

        public TypeSuggestion( string typeName, Psi.ITreeNode context )
        {
            Psi.ITypeUsageNode typeUsageNode = CreateTypeUsageNode(typeName, context);
            if ( typeUsageNode == null )
            {
                return;
            }
            // Makes references in the dummy statement resolve as if they were written at the
            // context node.
            typeUsageNode.SetResolveContextForDummyContainer(context);
            Psi.IReferenceNameNode refName = typeUsageNode.Qualification;
            Psi.IReferenceName refNameElem = (Psi.IReferenceName)refName.ToElement();
            Psi.IReference referenceElem = refNameElem.Reference;
            Psi.Resolve.IQualifiableReference qualifierRef = (Psi.Resolve.IQualifiableReference)referenceElem;
            Psi.IType type = Psi.TypeFactory.CreateType(typeName, context);
            // Keeps the full type parsed from typeName so that each candidate can be put back into
            // it by ReplaceScalarType later.
            Psi.Types.ITypePointer typePointer = Psi.Types.TypePointerFactory.CreatePointer(type);

            // Moves to the leftmost qualifier: for "A.B.C" the loop stops at "A"; for an
            // unqualified "C" it stays on "C" itself.
            while ( qualifierRef.IsQualified() )
            {
                qualifierRef = qualifierRef.GetQualifier() as Psi.Resolve.IQualifiableReference;

                if ( qualifierRef == null )
                {
                    return;
                }
            }

            if ( qualifierRef != null )
            {
                // If the leftmost part already resolves, the name is not fixed by supplying a
                // missing type here, so Types stays empty.
                if ( qualifierRef.Resolve() != null )
                {
                    return;
                }

                Psi.IDeclaredType[] suggestions = SuggestTypes( context.GetManager(), qualifierRef.GetName() );

                ArrayList generatedTypes = new ArrayList();

                foreach ( Psi.IDeclaredType suggestion in suggestions )
                {
                    Psi.ITypeElement suggestionElem = suggestion.GetTypeElement();
                    // Rebinds only the dummy statement's reference; afterwards the whole chain is
                    // resolved again. For "A.B" bound to some type A, a candidate is kept only if
                    // A really contains a type B.
                    qualifierRef.BindTo( suggestionElem );

                    Psi.IDeclaredElement reference = referenceElem.Resolve();

                    if ( reference != null && reference is Psi.ITypeElement )
                    {
                        Psi.IType generatedType = Psi.TypeFactory.CreateType( ( Psi.ITypeElement ) reference );
                        generatedTypes.Add(Psi.Types.TypePointerFactory.ReplaceScalarType( typePointer, generatedType ).Type );
                    }
                }

                myTypes = ( Psi.IType[] ) generatedTypes.ToArray( typeof( Psi.IType ) );
            }
        }

        private Psi.IDeclaredType[] SuggestTypes( Psi.PsiManager manager, string name )
        {
            // Looks up declarations across the whole solution; the boolean passed to the scope is
            // not explained by the code here.
            Psi.Caches.IDeclarationsCache cache = manager.GetDeclarationsCache(Psi.Caches.DeclarationsCacheScope.SolutionScope( manager.Solution, true ) );
            Psi.IDeclaredElementInfo[] infos = cache.GetElementsByShortName( name );
            ArrayList types = new ArrayList();

            foreach ( Psi.IDeclaredElementInfo info in infos )
            {
                // Only type-like declarations count; methods, fields and other members that share
                // the short name are dropped.
                if (info.GetSymbolType() == Psi.DeclaredElementType.INTERFACE ||
                    info.GetSymbolType() == Psi.DeclaredElementType.CLASS ||
                    info.GetSymbolType() == Psi.DeclaredElementType.STRUCT ||
                    info.GetSymbolType() == Psi.DeclaredElementType.DELEGATE ||
                    info.GetSymbolType() == Psi.DeclaredElementType.ENUM )
                {
                    Psi.ITypeElement typeElem = info.GetDeclaredElement() as Psi.ITypeElement;

                    if ( typeElem != null )
                    {
                        types.Add( Psi.TypeFactory.CreateType( typeElem ) );
                    }
                }
            }

            return ( Psi.IDeclaredType[] ) types.ToArray( typeof( Psi.IDeclaredType ) );
        }

        private Psi.ITypeUsageNode CreateTypeUsageNode(string typeName, Psi.ITreeNode context )
        {
            Psi.PsiManager manager = context.GetManager();
            Psi.IElementFactory factory = manager.ElementFactory;

            // "$0" is replaced by typeName, giving a statement such as "List<Foo> a;" whose
            // declared type is the usage to inspect.
            string statementStr = "$0 a;";
            Psi.IDeclarationStatement statement = factory.CreateStatement(statementStr, typeName) as Psi.IDeclarationStatement;

            if ( statement == null )
            {
                return null;
            }

            Psi.ILocalVariableDeclaration[] varDecls = statement .VariableDeclarations;

            // Anything other than exactly one declared variable means typeName did not parse as a
            // single type, so null is returned.
            if ( varDecls.Length != 1 )
            {
                return null;
            }

            Psi.ILocalVariableDeclarationNode varDecl = ( Psi.ILocalVariableDeclarationNode ) varDecls[0].ToTreeNode();

            return varDecl .TypeUsage;
        }
    }
}
