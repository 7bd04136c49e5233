/*
 * Holds the unknown type names gathered for one context, each mapped to the chosen type or to
 * null. It also caches each name's suggestion list, so the grid cells can ask for it again without
 * another solution-wide search.
 */
using System.Collections;
using Psi = JetBrains.MelbeTra.Psi;


namespace MelbeTra
{
    public class TypeSuggestions
    {
        private Psi.ITreeNode myContext;
        public string[] Types 
        {   
            get
            {
                // Rebuilt from the table keys on every call; the order follows Hashtable
                // enumeration, not the order in which names were added.
                return (string[])new ArrayList( myTypes.Keys ).ToArray( typeof( string ) );
            }
        }

        private Hashtable myTypes = new Hashtable();
        /// <summary>
        /// Caches empty results too, so a name without candidates is searched only once.
        /// </summary>
        private Hashtable mySuggestions = new Hashtable();

        public TypeSuggestions( Psi.ITreeNode context )
        {
            myContext = context;
        }

        public void AddUnknownTypeName( string typeName )
        {
            if ( !myTypes.Contains( typeName ) )
            {
                // Added with null before the lookup, so MapType below finds the key and can set
                // the default.
                myTypes.Add( typeName, null );

                Psi.IType[] suggestions = GetSuggestions( typeName );

                if ( suggestions.Length > 0 )
                {
                    // The first suggestion becomes the default choice; with none, the name stays
                    // mapped to null.
                    MapType( typeName, suggestions[0] );
                }
            }
        }

        public Psi.IType GetType( string typeName )
        {
            return (Psi.IType)myTypes[typeName];
        }

        public void MapType( string typeName, Psi.IType type )
        {
            // Names never passed to AddUnknownTypeName are ignored rather than added.
            if ( myTypes.Contains (typeName ) )
            {
                myTypes[typeName] = type;
            }
        }

        public Psi.IType[] GetSuggestions( string typeName )
        {
            Psi.IType[] suggestions = (Psi.IType[])mySuggestions[typeName];
            
            if ( suggestions != null )
            {
                return suggestions;
            }

            TypeSuggestion suggestion = new TypeSuggestion(typeName, myContext );
            suggestions = suggestion.Types;

            mySuggestions[typeName] = suggestions;

            return suggestions;
        }
    }
}
