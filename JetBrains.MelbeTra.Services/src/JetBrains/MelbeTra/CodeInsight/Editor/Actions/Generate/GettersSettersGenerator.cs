/*
 * Builds read-write properties for fields. It relies on the inherited filter, which skips readonly
 * fields and fields whose property name is already taken. It supplies a format whose setter
 * assigns value to the field placeholder $2.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  internal class GettersSettersGenerator : PropertiesGenerator
  {
    public GettersSettersGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
    {
    }

    protected override string FormatString
    {
      get
      {
        return "$0 $1 { get { return $2; } set { $2 = value; } }";
      }
    }
  }
}
