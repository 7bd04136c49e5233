/*
 * Wraps constructor metadata as a declared element that visitors see as a constructor. It reports
 * a void return type and is never static. Its short name is taken from the containing type, not
 * from the metadata.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection {
  [Serializable]
  internal class Constructor : MethodBase, IConstructor
  {
    internal Constructor(Element parent, MDConstructorInfo constructorInfo) : base(parent, constructorInfo) {}

    public override void Accept(DeclaredElementVisitor visitor) {
      visitor.VisitConstructor(this);
    }

    public override DeclaredElementType GetElementType() {
      return DeclaredElementType.CONSTRUCTOR;
    }

    public IType ReturnType {
      get { return GetManager().Predefined.Type.Void; }
    }

    public InvocableSignature Signature {
      // A new signature object is built on every access.
      get { return new InvocableSignature(this); }
    }

    public override bool IsStatic {
      get { return false; }
    }

    public override string ShortName {
      get { return GetContainingType().ShortName; }
    }

    public override string ToString() {
      return SharedImplUtil.InvocableToString(this, '(', ')', false);
    }

    protected Constructor(SerializationInfo info, StreamingContext context) : base(info, context) { }
  }
}
