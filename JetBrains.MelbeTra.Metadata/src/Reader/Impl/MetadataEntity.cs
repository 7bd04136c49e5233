namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using JetBrains.MelbeTra.Metadata.Access;
  using JetBrains.MelbeTra.Metadata.Reader.API;
  using JetBrains.MelbeTra.Util;

  /// <summary>
  /// Base for anything read from metadata: holds its token and owning assembly, and loads custom
  /// attributes lazily on first request.
  /// </summary>
  internal abstract class MetadataEntity : IMetadataEntity
  {
    protected MetadataToken myToken;
    protected MetadataAssembly myAssembly;
    protected MetadataCustomAttribute[] myMetadataCustomAttributes;
    /// <summary>
    /// One shared empty array serves every entity with no attributes, so callers must not write
    /// into the returned array.
    /// </summary>
    private static readonly MetadataCustomAttribute[] ourEmptyMetadataCustomAttributes = new MetadataCustomAttribute[0];

    protected MetadataEntity(MetadataToken token)
      : this(token, null)
    {
    }

    /// <summary>
    /// The assembly may be null here; it must be set before custom attributes are requested, since
    /// loading them goes through the assembly's metadata access.
    /// </summary>
    protected MetadataEntity(MetadataToken token, MetadataAssembly assembly)
    {
      myToken = token;
      myAssembly = assembly;
    }

    /// <summary>
    /// When metadata entities are read, they are initially detached from the assembly.
    /// This method is later called to connect the metadata entity to an assembly.
    /// </summary>
    /// <param name="assembly">The assembly to attach the entity to.</param>
    protected void SetAssembly(MetadataAssembly assembly)
    {
      myAssembly = assembly;
    }

    #region IMetadataEntity Members

    public MetadataToken Token
    {
      [DebuggerStepThrough]
      get { return myToken; }
    }

    public IMetadataCustomAttribute[] CustomAttributes
    {
      get
      {
        // A null array means "not loaded yet"; an entity with no attributes gets the shared empty
        // array, so the load runs only once.
        if (myMetadataCustomAttributes == null)
        {
          LoadCustomAttributes();
        }

        return myMetadataCustomAttributes;
      }
    }

    #endregion

    private void LoadCustomAttributes()
    {
      // A nil token cannot own attributes, so the metadata access is not queried for it.
      if (myToken.IsNil)
      {
        myMetadataCustomAttributes = ourEmptyMetadataCustomAttributes;
        return;
      }

      MetadataToken[] tokenArray = myAssembly.MetadataAccess.GetCustomAttributes(myToken);
      if (tokenArray.Length == 0)
      {
        myMetadataCustomAttributes = ourEmptyMetadataCustomAttributes;
        return;
      }

      myMetadataCustomAttributes = new MetadataCustomAttribute[tokenArray.Length];
      for (int i = 0; i < tokenArray.Length; i++)
      {
        MetadataToken token = tokenArray[i];
        myMetadataCustomAttributes[i] = new MetadataCustomAttribute(token, myAssembly);
      }
    }

    /// <summary>
    /// Loads all custom attributes if they were not loaded yet and
    /// collects those of the specified attribute class.
    /// </summary>
    /// <param name="attributeClassFullyQualifiedName">Attribute name</param>
    public IMetadataCustomAttribute[] GetCustomAttributes(string attributeClassFullyQualifiedName)
    {
      // Unlike HasCustomAttribute, this reads every attribute of the entity and compares the
      // declaring type name of each attribute's constructor.
      Logger.Assert(attributeClassFullyQualifiedName != null);

      if (myMetadataCustomAttributes == null)
      {
        LoadCustomAttributes();
      }

      // The list is created only on the first match, so an entity with no matching attribute
      // allocates nothing beyond the shared empty result.
      List<IMetadataCustomAttribute> result = null;
      foreach (MetadataCustomAttribute attribute in myMetadataCustomAttributes)
      {
        if (attribute.UsedConstructor.DeclaringType.FullyQualifiedName == attributeClassFullyQualifiedName)
        {
          if (result == null)
          {
            result = new List<IMetadataCustomAttribute>();
          }

          result.Add(attribute);
        }
      }

      return result != null ? result.ToArray() : EmptyArray<IMetadataCustomAttribute>.Instance;
    }

    /// <summary>
    /// Check if the entity has the specified custom attribute without reading all custom attributes
    /// </summary>
    /// <param name="attributeClassFullyQualifiedName">Attribute name</param>
    public bool HasCustomAttribute(string attributeClassFullyQualifiedName)
    {
      Logger.Assert(attributeClassFullyQualifiedName != null);

      // Asks the metadata access directly by name, without creating attribute objects or filling
      // the lazy cache.
      return myAssembly.MetadataAccess.HasCustomAttribute(myToken, attributeClassFullyQualifiedName);
    }
  }
}
