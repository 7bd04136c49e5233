/*
 * Pairs a method with the class type it is used on. The one-argument constructor derives the owner
 * from the method's declaring type. The two-argument one requires that the owner's type equal the
 * declaring type.
 */
using System;
using JetBrains.MelbeTra.Metadata.Reader.Impl;

namespace JetBrains.MelbeTra.Metadata.Reader.API
{
	/// <summary>
	/// This is a specification of a method on a given class.
	/// </summary>
	public class MethodSpecification
	{
    /// <summary>
    /// Sentinel whose OwnerType and Method are both null.
    /// </summary>
    public static readonly MethodSpecification Null = new MethodSpecification();

    private IMetadataClassType myOwnerType;
    public IMetadataClassType OwnerType { get { return myOwnerType; } }

    private IMetadataMethod myMethod;
    public IMetadataMethod Method { get { return myMethod; } }

    private MethodSpecification()
    {
    }
    
    public MethodSpecification(IMetadataMethod method)
    {
      if (method == null)
        throw new ArgumentNullException("method");
        
      myMethod = method;
      myOwnerType = new MetadataInternalClassType(method.DeclaringType);
    }
    
    public MethodSpecification(IMetadataMethod method, IMetadataClassType ownerType)
    {
      if (ownerType == null)
        throw new ArgumentNullException("ownerType");
        
      if (method == null)
        throw new ArgumentNullException("method");
        
      // Uses the static object.Equals on the two type infos, so the check depends on how those
      // objects define equality, not on TypesEqual.
      if (!Equals(ownerType.Type, method.DeclaringType))
        throw new ArgumentException("Method's declaring type and the owner type's class must be the same");
        
      myOwnerType = ownerType;
      myMethod = method;
    }
	}
}
