/*
 * Provides the read-only grid column that shows each unknown type name, with grid row n showing
 * Types[n - 1]. SetValue discards edits.
 */
using SourceGrid2;
using SourceGrid2.Cells.Virtual;

namespace MelbeTra
{

    public class TypeSuggestionTypeNameCellVirtual : CellVirtual
    {
        private TypeSuggestions myTypeSuggestions;

        public TypeSuggestionTypeNameCellVirtual( TypeSuggestions typeSuggestions)
        {
            myTypeSuggestions = typeSuggestions;
        }

        public override void SetValue(Position p_Position, object p_Value) 
        {
        }

        public override object GetValue(Position p_Position)
        {
            int dataRow = p_Position.Row - 1;
            return myTypeSuggestions.Types[ dataRow ];
        }

    }
}
