/*
 * Describes either a variable or a path of instance fields inside a struct-typed variable, as a
 * tree. The root holds the variable. Each node of struct type gets one child per non-static field,
 * built eagerly in the constructors, so that a.b.c can be matched to a node. Equality and hashing
 * follow the field, the variable and the whole parent chain.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.ControlFlow.Error
{
  internal class VariableInfo
  {
    private IVariable myVariable;
    private IField myField;
    private VariableInfo myParent;
    private VariableInfo[] myChildren;

    private static readonly VariableInfo[] EMPTY_ARRAY = new VariableInfo[0];
    /// <summary>
    /// A shared scratch set for the public constructor. It holds the types on the current expansion
    /// path. It is static, so the constructor locks it and clears it before each use.
    /// </summary>
    private static HashSet ourConstructorHashSet = new HashSet();

    public VariableInfo(IVariable variable)
    {
      myVariable = variable;
      myField = null;
      myParent = null;

      myChildren = EMPTY_ARRAY;

      lock(ourConstructorHashSet)
      {
        ourConstructorHashSet.Clear();
        // A variable whose type is not a struct gets no children, so IsStruct is false for it.
        AddStructureFields(variable.Type as IDeclaredType, ourConstructorHashSet);
      }
    }

    public IVariable Variable
    {
      get
      {
        // A field node holds no variable of its own, so the variable is found by walking up to the
        // root.
        VariableInfo cur = this;
        while (cur.myParent != null)
          cur = cur.myParent;

        return cur.myVariable;
      }
    }

    public static VariableInfo CreateByReferenceExpression(IReferenceExpression expression)
    {
      Resolve.IQualifiableReference reference = (Resolve.IQualifiableReference) expression.Reference;
      // For a qualified reference, the qualifier is resolved first and then the matching field
      // child is taken. For a.b.c, this gives the root a, then its child b, then b's child c. The
      // result is null if the qualifier is not a reference expression or cannot be resolved, or if
      // the member is not one of the child fields.
      if (reference.IsQualified())
      {
        IReferenceExpression qualifierReference = reference.GetQualifier() as IReferenceExpression;
        if (qualifierReference == null) return null;

        VariableInfo qualifierInfo = CreateByReferenceExpression(qualifierReference);
        if (qualifierInfo == null) return null;

        return qualifierInfo.GetChildByField(reference.Resolve() as IField);
      }
      else
      {
        IVariable variable = reference.Resolve() as IVariable;
        if (variable == null) return null;

        return new VariableInfo(variable);
      }
    }

    public bool IsVariable { get { return myVariable != null; } }
    public bool IsStruct { get { return myChildren.Length > 0; } }
    public VariableInfo Parent { get { return myParent; } }
    public VariableInfo[] Children { get { return myChildren; } }
    public string Name
    {
      get
      {
        if (myParent == null)
          return myVariable.ShortName;

        // A field node's name is its parent's name joined to the field name with a dot, for
        // example "a.b".
        return myParent.Name + "." + myField.ShortName;
      }
    }

    private VariableInfo GetChildByField(IField field)
    {
      foreach (VariableInfo child in myChildren)
      {
        if (child.myField == field)
          return child;
      }

      return null;
    }

    private VariableInfo(IField structureField, VariableInfo parent, HashSet types)
    {
      myVariable = null;
      myField = structureField;
      myChildren = EMPTY_ARRAY;
      myParent = parent;
      AddStructureFields(structureField.Type as IDeclaredType, types);
    }

    private void AddStructureFields(IDeclaredType type, HashSet types)
    {
      // A type that is already on the expansion path is skipped, so a struct that reaches its own
      // type again does not recurse without end.
      if (type == null || types.Contains(type))
        return;

      types.Add(type);

      ITypeElement typeElem = type.GetTypeElement();
      if (typeElem is IStruct)
      {
        ArrayList children = new ArrayList();
        foreach (IField field in ((IStruct) typeElem).Fields)
        {
          if (!field.IsStatic)
            children.Add(new VariableInfo(field, this, types));
        }

        myChildren = (VariableInfo[]) children.ToArray(typeof(VariableInfo));
      }

      // The type is taken off the path on exit, so two sibling fields of the same struct type are
      // both expanded.
      types.Remove(type);
    }

    public override bool Equals(object obj)
    {
      if (!(obj is VariableInfo))
        return false;

      VariableInfo info = (VariableInfo) obj;
      // Parents are compared recursively, so two nodes built separately for the same path count as
      // equal.
      return Equals(info.myField, myField) && Equals(info.myVariable, myVariable) &&
             Equals(info.myParent, myParent);
    }

    public override int GetHashCode()
    {
      // A root hashes by its variable; a field node combines its field's hash with its parent's.
      if (myVariable == null)
        return myField.GetHashCode() + myParent.GetHashCode();

      return myVariable.GetHashCode();
    }
  }
}
