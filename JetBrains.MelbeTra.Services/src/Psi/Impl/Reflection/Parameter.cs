/*
 * Represents a method parameter read either from metadata or through System.Reflection, keeping
 * its type name, name, in/out attributes and params flag. Both constructors rebuild the In and Out
 * bits from whether the type is by-reference, so Kind can later tell value, ref and out parameters
 * apart. The metadata constructor stores the strings directly, while the reflection constructor
 * stores only string-pool handles and leaves the strings to Restore. A parameter is not serialized
 * on its own: its owner writes it through the prefixed GetObjectData overload and rebuilds it
 * through the prefixed constructor.
 */
using System;
using System.Reflection;
using System.Xml;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  internal class Parameter : Element, IParameter
  {
    /// <summary>
    /// This class sets only the In and Out bits; every other bit is kept as the source gave it.
    /// </summary>
    private ParameterAttributes myParameterAttributes;
    private string myType;
    private string myName;
    private bool myIsParameterArray;

    /// <summary>
    /// Handles into the serialization string pool that stand in for myType and myName while
    /// serialized.
    /// </summary>
    private int myTypeHandle;
    private int myNameHandle;

    internal Parameter(Element parent, MDParameterInfo paramInfo) : base(parent)
    {
      myParameterAttributes = paramInfo.ParameterAttributes;
      myIsParameterArray = paramInfo.IsParamArray;

      Logger.Assert(paramInfo.ParameterType != null, "Parameter type == null for " + paramInfo.Member.DeclaringType.FullName + "." + paramInfo.Member.Name + "(" + paramInfo.Name + ")");
      
      string type =  paramInfo.ParameterType.FullName;

      // In and Out from the source are discarded and rebuilt below from the by-ref shape of the
      // type.
      myParameterAttributes &= ~ (ParameterAttributes.In | ParameterAttributes.Out);

      if (paramInfo.ParameterType.IsByRef)
      {
        // A by-ref parameter marked out but not in gets Out only, which Kind reports as OUTPUT;
        // any other by-ref parameter gets In and Out and is reported as REFERENCE.
        if (paramInfo.IsOut && !paramInfo.IsIn)
          myParameterAttributes |= ParameterAttributes.Out;
        else
          myParameterAttributes |= ParameterAttributes.In | ParameterAttributes.Out;

        // By-reference type names end in an ampersand, so dropping the last character leaves the
        // element type, e.g. System.Int32& becomes System.Int32.
        type = type.Substring(0, type.Length-1);
      } else
      {
        // A parameter that is not by-ref gets only In, which Kind reports as VALUE.
        myParameterAttributes |= ParameterAttributes.In;
      }

      myType = type;
      myName = paramInfo.Name;
    }

    internal Parameter(SerializationContext context, Element parent, ParameterInfo paramInfo) : base(parent)
    {
      myParameterAttributes = paramInfo.Attributes;
      // A params parameter is recognised by a ParamArrayAttribute declared directly on it.
      myIsParameterArray = paramInfo.GetCustomAttributes(typeof(ParamArrayAttribute), false).Length > 0;

      string type = paramInfo.ParameterType.FullName;

      myParameterAttributes &= ~ (ParameterAttributes.In | ParameterAttributes.Out);

      // Here the by-ref case is detected from the trailing ampersand in the full name.
      if (type.EndsWith("&"))
      {
        if (paramInfo.IsOut && !paramInfo.IsIn)
          myParameterAttributes |= ParameterAttributes.Out;
        else
          myParameterAttributes |= ParameterAttributes.In | ParameterAttributes.Out;

        type = type.Substring(0, type.Length-1);
      } else
      {
        myParameterAttributes |= ParameterAttributes.In;
      }

      // Only handles are kept; myType and myName stay null until Restore resolves them.
      myTypeHandle = context.StringPool.GetCode(type);
      // A parameter without a name gets the shared missing-name placeholder.
      myNameHandle = context.StringPool.GetCode(paramInfo.Name ?? SharedImplUtil.MISSING_DECLARATION_NAME);
    }

    #region IDeclaredElement Members

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitParameter(this);
    }

    public string ShortName
    {
      get
      {        
        return myName;
      }
    }

    public IDeclaration[] GetDeclarations()
    {
      return EmptyArray.DECLARATION;
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.PARAMETER;
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      return EmptySearchDomain.Instance;
    }

    public override XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      // A parameter has no documentation of its own, so its entry is taken by name from the
      // containing invocable's XML doc.
      if (ContainingInvocable == null)
        return null;

      // OK, we don't have any parameter information in our own, but our parent might.
      XmlNode xml = ContainingInvocable.GetXMLDoc(inherit);
      return XMLDocUtil.ExtractParameter(xml, ShortName);
    }
    #endregion

    #region IParameter Members

    public IType Type
    {
      get
      {
        return ToType(myType);
      }
    }

    public ParameterKind Kind
    {
      get
      {
        // Both bits mean ref, Out alone means out, and anything else, including In alone, is a
        // value parameter.
        if ((myParameterAttributes & ParameterAttributes.Out) == ParameterAttributes.Out && (myParameterAttributes & ParameterAttributes.In) == ParameterAttributes.In)
          return ParameterKind.REFERENCE;
        else if ((myParameterAttributes & ParameterAttributes.Out) == ParameterAttributes.Out)
          return ParameterKind.OUTPUT;
        else
          return ParameterKind.VALUE;
      }
    }

    public bool IsParameterArray
    {
      get
      {
        return myIsParameterArray;
      }
    }

    public IInvocable ContainingInvocable
    {
      get
      {
        return (IInvocable) myParent;
      }
    }
    #endregion

    #region Static initialization

    public override void Restore(SerializationContext context, Element parent)
    {
      base.Restore(context, parent);
      myType = context.StringPool.GetSymbol(myTypeHandle);
      myName = context.StringPool.GetSymbol(myNameHandle);
    }

    public override void StoreStrings(SerializationContext context)
    {
      // Overwrites the handles with codes for the current strings, so it has to run before the
      // owner calls the prefixed GetObjectData.
      myTypeHandle = context.StringPool.GetCode(myType);
      myNameHandle = context.StringPool.GetCode(myName);
    }

    #endregion

    #region Serialization and deserialization
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      // Both standard serialization entry points throw; parameters travel only inside their
      // owner's data.
      throw new IncorrectOperationException("never serialized as a separate class");
    }

    protected Parameter(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
      throw new IncorrectOperationException("never serialized as a separate class");
    }

    /// <summary>
    /// The prefix keeps the keys of several parameters apart in one SerializationInfo, e.g. prefix
    /// p0 gives the keys p0P, p0M, p0X and p0Y.
    /// </summary>
    internal void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, string prefix)
    {
      info.AddValue(prefix + "P", myNameHandle);
      info.AddValue(prefix + "M", myTypeHandle);
      info.AddValue(prefix + "X", myParameterAttributes);
      info.AddValue(prefix + "Y", myIsParameterArray);
    }

    internal Parameter(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context, string prefix) : base(info, context)
    {
      myNameHandle = info.GetInt32(prefix + "P");
      myTypeHandle = info.GetInt32(prefix + "M");
      // The attributes are read back as an int and cast, so only their bit values carry over.
      myParameterAttributes = (ParameterAttributes) info.GetInt32(prefix + "X");
      myIsParameterArray = info.GetBoolean(prefix + "Y");
    }
    #endregion

    #region IVariable Members

    public bool IsReadable
    {
      get { return true;}
    }

    public bool IsWritable
    {
      get { return true;}
    }
    #endregion

    #region ICandidateSymbol Members

    public override string ReferenceName
    {
      get
      {
        return GetReferenceName(myType);
      }
    }

    public override TextRange ReferenceRange(DeclaredElementPresenter presenter)
    {
      IInvocable invocable = (IInvocable) myParent;
      DeclaredElementPresenterMarking marking;
      presenter.Format((IDeclaredElement) myParent, out marking);
      int i = 0;
      // Finds this parameter's position by reference equality, then returns the scalar type range
      // the presenter marked for that position in the formatted parent.
      foreach (IParameter param in invocable.Parameters)
      {
        if (param == this)
          return marking.ParameterRanges[i].ScalarTypeRange;
        i++;
      }
      // Falls back to the base range when this parameter is not among the parent's parameters.
      return base.ReferenceRange(presenter);
    }

    public override string Presentation(DeclaredElementPresenter presenter)
    {
      // A parameter is presented as its whole containing invocable.
      return presenter.Format((IDeclaredElement) myParent);
    }

    public override IDeclaredElement PresentedElement
    {
      get
      {
        IInvocable invocable = (IInvocable) myParent;
        return invocable;
      }
    }

    public override IDeclaredElement ResolveReference()
    {
      return ResolveReference(Type);
    }

    #endregion
  }
}
