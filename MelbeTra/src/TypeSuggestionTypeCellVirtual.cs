/*
 * Supplies the editable grid column that shows the chosen type for each unknown name. Grid row n
 * reads and writes the entry for name Types[n - 1], so row 1 is the first name. Starting an edit
 * builds a combo box from the cached suggestions for that name. A confirmed choice is written back
 * through MapType, and the cell then raises a value change.
 */
using SourceGrid2;
using SourceGrid2.Cells.Virtual;
using SourceGrid2.DataModels;
using SourceGrid2.VisualModels;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
    public class TypeSuggestionTypeCellVirtual : CellVirtual
    {
        private TypeSuggestions myTypeSuggestions;

        public TypeSuggestionTypeCellVirtual(TypeSuggestions typeSuggestions)
        {
            myTypeSuggestions = typeSuggestions;

            // Plain text model used until StartEdit replaces it with a combo box.
            DataModel = new EditorTextBox( typeof( string ) );
            VisualModel = ( IVisualModel ) SourceGrid2.VisualModels.Common.Default.Clone( false );
            EnableEdit = true;
        }

        public override void StartEdit(Position p_Position, object p_NewStartEditValue)
        {
            int dataRow = p_Position.Row - 1;
            Psi.IType[] suggestions = myTypeSuggestions.GetSuggestions( myTypeSuggestions.Types[ dataRow ] );

            // With no suggestions the editor is never opened, so the cell cannot be edited for
            // that name.
            if ( suggestions.Length == 0 )
            {
                return;
            }

            TypeChoice[] items = new TypeChoice[ suggestions.Length ];

            for ( int i = 0; i < suggestions.Length; ++i )
            {
                Psi.IType type = suggestions[ i ];
                items[ i ] = new TypeChoice( type );
            }

            // The data model is rebuilt on every edit, so each row's combo lists only that row's
            // suggestions.
            DataModel = new EditorComboBox( typeof( TypeChoice ), items, true );

            base.StartEdit (p_Position, p_NewStartEditValue);
        }

        public override void SetValue(Position p_Position, object p_Value) 
        {
            // The value is assumed to come from the combo built in StartEdit, so it is always a
            // TypeChoice.
            TypeChoice typeChoice = ( TypeChoice ) p_Value;
            int dataRow = p_Position.Row - 1;

            myTypeSuggestions.MapType( myTypeSuggestions.Types[ dataRow ], typeChoice.Type );
            OnValueChanged( new PositionEventArgs( p_Position, this ) );
		}

	    public override object GetValue(Position p_Position) 
	    {
	        int dataRow = p_Position.Row - 1;
            Psi.IType type = myTypeSuggestions.GetType( myTypeSuggestions.Types[ dataRow ] );

	        // The mapped type can be null when nothing was chosen; the wrapper then displays "<no
	        // suggestions>".
	        return new TypeChoice( type );
        }

        
        class TypeChoice
        {
            Psi.IType myType;

            public Psi.IType Type
            {
                get
                {
                    return myType;
                }
            }

            public TypeChoice( Psi.IType type )
            {
                myType = type;
            }

            public override bool Equals(object obj)
            {
                TypeChoice otherChoice = obj as TypeChoice;
                
                // Equality follows the wrapped type, so two wrappers around the same type, or two
                // around null, compare equal.
                return otherChoice != null && object.Equals( myType, otherChoice.myType ); 
            }
            
            public override string ToString()
            {
                if ( myType == null )
                {
                    return "<no suggestions>";
                }

                return myType.GetLongPresentableName();
            }
        }
    }
}
