/*
 * Abstract base for the invocable Visual Basic members. Its child chain starts at myContents, and
 * Parameters and GetParameterIndex both read that chain. Subclasses answer the kind queries and
 * the ToAccessor, ToMethod and ToOperator conversions. ReturnType and Type are null here, and
 * every subclass is dispatched to visitors as a function.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal abstract class VBFunction : VBTypeMemberBase, IFunction
  {
    #region Fields

    /// <summary>
    /// Head of the child sequence, in which the parameters are stored; read and written only
    /// through FirstChild.
    /// </summary>
    private CachedDeclarationBase myContents;

    #endregion

    #region IParametersOwner Members

    /// <summary>
    /// Subclasses answer these; VBAccessor, for example, returns true only for IsAccessor.
    /// </summary>
    public abstract bool IsAccessor
    {
      get;
    }
    public abstract bool IsMethod
    {
      get;
    }
    public abstract bool IsConstructor
    {
      get;
    }
    public abstract bool IsOperator
    {
      get;
    }
    public abstract IAccessor ToAccessor();
    public abstract IOperator ToOperator();
    public abstract IMethod ToMethod();

    #endregion
    
    protected VBFunction()
    {
    }

    public override void Refresh(IDeclaration declaration)
    {
      base.Refresh(declaration);
    }

    /// <summary>
    /// Sealed, so every accessor or method subclass reaches visitors through VisitFunction.
    /// </summary>
    public sealed override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitFunction(this);
    }

    public sealed override CachedDeclarationBase FirstChild
    {
      get { return myContents; }
      set { myContents = value; }
    }

    public sealed override bool ProcessChildren
    {
      get { return true; }
    }

    public sealed override IValue ToValue(LanguageType language)
    {
      return null;
    }

    #region IFunction Members

    public bool IsPredefined
    {
      get { return false; }
    }

    /// <summary>
    /// Recomputed on each access by walking the sequence from FirstChild.
    /// </summary>
    public IParameter[] Parameters
    {
      get { return CachedElementUtil.CollectParametersInSequence(FirstChild); }
    }

    public IType ReturnType
    {
      get { return null; }
    }

    public InvocableSignature GetSignature(ISubstitution substitution)
    {
      return new InvocableSignature(this, substitution);
    }

    public int GetParameterIndex(IParameter parameter)
    {
      return CachedElementUtil.GetParameterIndexInSequence(FirstChild, parameter);
    }

    public IInvocable ToInvocable(LanguageType languageType)
    {
      return this;
    }

    #endregion

    #region ITypeOwner Members

    /// <summary>
    /// Mirrors ReturnType, so it is also null.
    /// </summary>
    public IType Type
    {
      get { return ReturnType; }
    }

    public IParametersOwner ParametersOwner
    {
      get { return this; }
    }

    #endregion

    #region Serialization

    protected VBFunction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
    }

    #endregion
  }
}
