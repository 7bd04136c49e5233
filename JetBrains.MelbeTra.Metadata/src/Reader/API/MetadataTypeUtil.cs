/*
 * Compares metadata types structurally and answers enum questions. TypesEqual tests the kinds in a
 * fixed order: class type, pointer, array, by-reference, then generic-parameter reference. It
 * recurses into type arguments and element types, and treats class identity as full name plus
 * declaring assembly name. IsEnum checks the direct base by name, and GetUnderlyingEnumType reads
 * the type of the enum's instance special-name field.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.API
{
	internal static class MetadataTypeUtil
	{
		/// <summary>
		/// Determines whether passed types are equal.
		/// </summary>
		/// <param name="type1">The first type to compare.</param>
		/// <param name="type2">The second type to compare.</param>
		public static bool TypesEqual(IMetadataType type1, IMetadataType type2)
		{
      // At each level both values must be the same kind before their parts are compared. If one is
      // that kind and the other is not, control falls to the final return false.
      IMetadataClassType class1 = type1 as IMetadataClassType;
      IMetadataClassType class2 = type2 as IMetadataClassType;
			if (class1 != null && class2 != null)
			{
        if (!TypeInfosEquals(class1.Type, class2.Type))
          return false;
        
        IMetadataType[] args1 = class1.Arguments;
        IMetadataType[] args2 = class2.Arguments;

        // Type arguments are compared pairwise and in order, recursively. So
        // Dictionary<int,string> and Dictionary<string,int> differ.
        if (args1.Length != args2.Length)
          return false;
        
        for (int i = 0; i < args1.Length; i ++)
        {
          IMetadataType arg1 = args1[i];
          IMetadataType arg2 = args2[i];
          
          if (!TypesEqual(arg1, arg2))
            return false;
        }
        
        return true;
			}
			else if (class1 == null && class2 == null)
			{
        IMetadataPointerType ptr1 = type1 as IMetadataPointerType;
        IMetadataPointerType ptr2 = type2 as IMetadataPointerType;
        
        if (ptr1 != null && ptr2 != null)
        {
          return TypesEqual(ptr1.Type, ptr2.Type);
        }
        else if (ptr1 == null && ptr2 == null)
        {
          IMetadataArrayType arr1 = type1 as IMetadataArrayType;
          IMetadataArrayType arr2 = type2 as IMetadataArrayType;
          
          if (arr1 != null && arr2 != null)
          {
            // Arrays must match in rank and element type, then in Sizes and LBounds element by
            // element. Example: two rank-2 int arrays with Sizes {3,4} and {3,5} differ at index
            // 1.
            if (arr1.Rank != arr2.Rank)
              return false;
            if (!TypesEqual(arr1.ElementType, arr2.ElementType))
              return false;
            
            if (arr1.Sizes.Length != arr2.Sizes.Length)
              return false;
            if (arr1.LBounds.Length != arr2.LBounds.Length)
              return false;
            
            for (int i = 0; i < arr1.Sizes.Length; i ++)
              if (arr1.Sizes[i] != arr2.Sizes[i])
                return false;
            
            for (int i = 0; i < arr1.LBounds.Length; i ++)
              if (arr1.LBounds[i] != arr2.LBounds[i])
                return false;
            
            return true;
          }
          else if (arr1 == null && arr2 == null)
          {
            IMetadataReferenceType reference1 = type1 as IMetadataReferenceType;
            IMetadataReferenceType reference2 = type2 as IMetadataReferenceType;
            
            if (reference1 != null && reference2 != null)
            {
              return TypesEqual(reference1.Type, reference2.Type);
            }
            else if (reference1 == null && reference2 == null)
            {
              IMetadataGenericArgumentReferenceType filler1 = type1 as IMetadataGenericArgumentReferenceType;
              IMetadataGenericArgumentReferenceType filler2 = type2 as IMetadataGenericArgumentReferenceType;
              
              if (filler1 != null && filler2 != null)
              {
                IMetadataGenericArgument fillerArg1 = filler1.Argument;
                IMetadataGenericArgument fillerArg2 = filler2.Argument;
                
                // Generic parameters are matched by kind and index, not by name.
                if (fillerArg1.Kind != fillerArg2.Kind)
                  return false;
                if (fillerArg1.Index != fillerArg2.Index)
                  return false;
                
                // When both have a type owner, the owners' type infos are compared. Otherwise the
                // result is true as long as both have a method owner, and the method owners
                // themselves are not compared.
                if (fillerArg1.TypeOwner != null && fillerArg2.TypeOwner != null)
                {
                  if (!TypeInfosEquals(fillerArg1.TypeOwner, fillerArg2.TypeOwner))
                    return false;
                }
                else if (fillerArg1.MethodOwner == null || fillerArg2.MethodOwner == null)
                  return false;

                return true;
              }
              else if (filler1 == null && filler2 == null)
              {
                // Reached only when neither value is any of the five kinds handled above.
                Logger.Assert (false, "Unsupported types");
              }
            }
          }
        }
      }

      // Reached when the kinds differ at some level, for example a class type compared with a
      // pointer type.
      return false;
    }

    /// <summary>
    /// Type identity is the full name plus the declaring assembly name compared with object.Equals.
    /// Same-named types whose declaring assembly names are not equal therefore differ.
    /// </summary>
    private static bool TypeInfosEquals(IMetadataTypeInfo info1, IMetadataTypeInfo info2)
    {
      if (info1.FullyQualifiedName != info2.FullyQualifiedName)
        return false;
       
      if (!object.Equals(info1.DeclaringAssemblyName, info2.DeclaringAssemblyName))
        return false;

      return true;
    }

    /// <summary>
    /// Only the direct base is checked, and only by its full name.
    /// </summary>
    public static bool IsEnum(IMetadataTypeInfo typeInfo)
    {
      Logger.Assert(typeInfo != null);
        
      if (!typeInfo.IsClass)
        return false;
        
      IMetadataClassType baseType = typeInfo.Base;
      return baseType != null && baseType.Type.FullyQualifiedName == "System.Enum";
    }

    /// <summary>
    /// For a given enum type returns its underlying type.
    /// </summary>
    /// <param name="enumTypeInfo">The enum type to return the underlying type for.</param>
    /// <returns>The underlying type, i.e., int32 for enum.</returns>
    public static IMetadataTypeInfo GetUnderlyingEnumType(IMetadataTypeInfo enumTypeInfo)
    {
      Logger.Assert(enumTypeInfo != null);
      Logger.Assert(IsEnum(enumTypeInfo));
      
      // Looks for the first instance field marked special-name and returns its class type's info.
      // If that field's type is not a class type, the loop breaks; with no such field at all, null
      // is returned too.
      IMetadataField[] fields = enumTypeInfo.GetFields();
      foreach (IMetadataField field in fields)
      {
        if (!field.IsStatic && field.IsSpecialName)
        {
          IMetadataClassType type = field.Type as IMetadataClassType;
          if (type == null)
            break;
          else
            return type.Type;
        }
      }

      return null;
    }
	}
}
