/*
 * Generates write-only properties for selected fields. The shared base filter already drops
 * readonly fields, which this setter would assign, so only the property text is defined here.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  internal class SettersGenerator : PropertiesGenerator
  {
    public SettersGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
    {
    }

    protected override string FormatString
    {
      get
      {
        // $2 becomes "this.value" for a field named value, so the assignment targets the field.
        return "$0 $1 { set { $2 = value; } }";
      }
    }
  }
}
