/*
 * Builds getter-only properties for fields of the edited type. It replaces the base field filter
 * so that readonly fields stay eligible too: any field whose derived property name is not yet a
 * member of the type is offered. The getter-only format string is then filled by the inherited
 * Generate.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  internal class GettersGenerator : PropertiesGenerator
  {
    public GettersGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
    {}

    protected override IDeclaredElement[] FilterMembers()
    {
      ITypeMember[] fields = Fields();
      ITypeElement decl = TypeDeclaration.DeclaredElement;

      ArrayList result = new ArrayList(fields.Length);

      foreach (ITypeMember member in fields)
      {
        IField field = (IField)member;
        // Unlike the base filter, IsReadonly is not checked, because a getter-only property never
        // assigns the field.
        if (decl.GetMembers(PropertyName(field)).Length == 0)
        {
          result.Add(field);
        }
      }

      return (IField[])result.ToArray(typeof(IField));
    }

    protected override string FormatString
    {
      get
      {
        // In the inherited Generate, $0 is the field type, $1 the escaped property name and $2 the
        // field reference, with access and static modifiers prefixed.
        return "$0 $1 { get { return $2; } }";
      }
    }
  }
}
