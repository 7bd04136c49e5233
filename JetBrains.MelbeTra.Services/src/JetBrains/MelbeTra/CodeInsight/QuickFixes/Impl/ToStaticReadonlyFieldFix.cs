/*
 * Quick fix that turns a constant field whose value is not a compile-time constant into a static
 * readonly field with the same type, name, value and access. The constructor finds the constant
 * declaration that owns the initializer. IsAvailableEx limits the fix to constants inside a class
 * or struct, the only two containers that ExecuteEx edits.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class ToStaticReadonlyFieldFix : FixBase
  {
    IConstantDeclaration myDeclaration;

    public ToStaticReadonlyFieldFix(IExpression initializer)
    {
      myDeclaration = ConstantDeclarationNavigator.GetByValueExpression(initializer);
    }

    public override string Text
    {
      get
      {
        if (myDeclaration != null)
          return Resources.ResourcesMessages.GetQFixToStaticReadonlyField(myDeclaration.DeclaredName);
        else
          return ERROR;
      }
    }

    protected override bool IsValid
    {
      get { return Valid(myDeclaration); }
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] { myDeclaration };
    }

    protected override void ExecuteEx(IEditor editor)
    {
      IElementFactory factory = GetElementFactory(myDeclaration);

      // The template carries no access modifier, so the constant's access rights are copied onto
      // the new member afterwards, giving for example "private static readonly int Size =
      // Compute();".
      ITypeMemberDeclaration typeMemberDeclaration = factory.CreateTypeMemberDeclaration("static readonly $0 $1 = $2;",
        ((IConstant)myDeclaration.DeclaredElement).Type, myDeclaration.DeclaredName, myDeclaration.ValueExpression);
      typeMemberDeclaration.SetAccessRights(myDeclaration.GetAccessRights());
    
      ITypeDeclaration typeDeclaration = myDeclaration.GetContainingTypeDeclaration();      
      IClassDeclaration classDeclaration = typeDeclaration as IClassDeclaration;
      if (classDeclaration != null)
      {
        // The field is inserted before the constant and the constant is then removed, so the field
        // takes its place among the members. The struct branch does the same; for any other
        // container nothing changes, a case that IsAvailableEx excludes.
        classDeclaration.AddTypeMemberDeclarationBefore(typeMemberDeclaration, myDeclaration);
        classDeclaration.RemoveConstantDeclaration(myDeclaration);
      } else
      {
        IStructDeclaration structDeclaration = typeDeclaration as IStructDeclaration;
        if (structDeclaration != null)
        {
          structDeclaration.AddTypeMemberDeclarationBefore(typeMemberDeclaration, myDeclaration);
          structDeclaration.RemoveConstantDeclaration(myDeclaration);
        }
      }
    }

    protected override bool IsAvailableEx()
    {
      if (myDeclaration.ValueExpression.IsCompileTimeConstant()) return false;

      ITypeDeclaration typeDeclaration = myDeclaration.GetContainingTypeDeclaration();
      return typeDeclaration is IClassDeclaration || typeDeclaration is IStructDeclaration;
    }
  }
}
