/*
 * Base for generators that turn fields into properties. FilterMembers keeps fields that are not
 * readonly and whose derived property name is not yet a member. Generate reruns the filter so that
 * the selected indices refer to the same list. It prefixes access and static modifiers to the
 * subclass FormatString and passes the field type, property name and field reference to
 * CreateAndAddDeclaration. PropertyName derives the property name.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  /// <summary>
  /// Represents base class for generators which generate properties, such as <see cref="GettersGenerator"/>, <see cref="SettersGenerator"/>, or <see cref="GettersSettersGenerator"/>.
  /// </summary>
  internal abstract class PropertiesGenerator : Generator
  {
    protected PropertiesGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor)
      : base(typeDeclaration, editor)
    {
    }

    protected override IDeclaredElement[] FilterMembers()
    {
      ITypeMember[] fields = Fields();
      ITypeElement decl = TypeDeclaration.DeclaredElement;

      ArrayList result = new ArrayList(fields.Length);

      foreach (ITypeMember member in fields)
      {
        IField field = (IField)member;
        if (!field.IsReadonly && decl.GetMembers(PropertyName(field)).Length == 0)
        {
          result.Add(field);
        }
      }

      return (IField[])result.ToArray(typeof(IField));
    }

    protected override void Generate(HashSet indices)
    {
      IDeclaredElement[] fields = FilterMembers();
      string format = FormatString;
      // Selected fields are processed from the last index to the first.
      for (int i = fields.Length-1; i >= 0; i--)
      {
        if (indices.Contains(i))
        {
          IField field = (IField) fields[i];
          IType type = field.Type;
          string modifier = format;
          if (field.IsStatic)
          {
            modifier = "static " + modifier;
          }
          // The access text comes from the base generator and always precedes any static keyword.
          modifier = myAccessRightsString + " " + modifier;

          string escapedPropertyName = Escape(PropertyName(field));
          // Inside a setter, value names the implicit parameter, so a field called value has to be
          // reached through this.
          string value = Escape(field.ShortName) == "value" ? "this.value" : Escape(field.ShortName);
          object[] args = {
                            type,
                            escapedPropertyName,
                            value
                          };

          CreateAndAddDeclaration(modifier, args);
        }
      }
    }

    protected static string PropertyName(IField field)
    {
      string result = EntityName(field, NamingEntityKind.Property);
      while (result.Length > 0 && result[0] == '_')
      {
        result = result.Substring(1);
      }
      if (result.Length > 0 && !char.IsLetter(result[0]) && result[0] != '@')
      {
        result = '_'+result;
      }
      if (result.Length > 1 && result[0] == '@' && result[1] != char.ToUpper(result[1]))
      {
        result = char.ToUpper(result[1])+result.Substring(2);
      }

      if (result == field.ShortName)
      {
        result += "_";
      }

      return result.Length == 0 ? "_" : Escape(result);
    }

    protected abstract string FormatString { get; }
  }
}
