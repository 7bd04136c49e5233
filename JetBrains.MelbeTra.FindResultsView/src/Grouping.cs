/*
 * Describes how find results are grouped. A Grouping is a set of five flags, and eight predefined
 * combinations are exposed as static fields. Each field carries a GroupingAttribute whose resource
 * id supplies its display title. Equality compares all five flags, ToString joins the names of the
 * set flags with "+" in a fixed order, and the hash uses only the files and types flags.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.FindResultsView
{
  internal class GroupingAttribute : Attribute
  {
    private string myTitle = string.Empty;
    private string myResourceID = string.Empty;

    public string ResourceId
    {
      get
      {
        return myResourceID;
      }

      set
      {
        myResourceID = value;
      }
    }

    public string Title
    {
      get
      {
        // An explicit title wins, then the message looked up by resource id, otherwise an empty
        // string.
        if (myTitle.Length > 0)
          return myTitle;

        if (myResourceID.Length > 0)
          return Resources.Messages.GetMessage(myResourceID);

        return string.Empty;
      }

      set
      {
        myTitle = value;
      }
    }

    public GroupingAttribute()
    {
    }

    public GroupingAttribute(string title)
    {
      myTitle = title;
    }
  }

  public class Grouping
  {
    /// <summary>
    /// Constructor flag order is members, types, namespaces, files, directories; for example,
    /// TYPES_MEMBERS sets only members and types.
    /// </summary>
    [Grouping(ResourceId = "FindResultsView_Grouping_None")]
    public static readonly Grouping NONE = new Grouping(false, false, false, false, false);
    [Grouping(ResourceId = "FindResultsView_Grouping_Types")]
    public static readonly Grouping TYPES = new Grouping(false, true, false, false, false);
    [Grouping(ResourceId = "FindResultsView_Grouping_TypesMembers")]
    public static readonly Grouping TYPES_MEMBERS = new Grouping(true, true, false, false, false);
    [Grouping(ResourceId = "FindResultsView_Grouping_Namespaces")]
    public static readonly Grouping NAMESPACES = new Grouping(false, false, true, false, false);
    [Grouping(ResourceId = "FindResultsView_Grouping_NamespacesTypes")]
    public static readonly Grouping NAMESPACES_TYPES = new Grouping(false, true, true, false, false);
    [Grouping(ResourceId = "FindResultsView_Grouping_NamespacesTypesMembers")]
    public static readonly Grouping NAMESPACES_TYPES_MEMBERS = new Grouping(true, true, true, false, false);
    [Grouping(ResourceId = "FindResultsView_Grouping_Files")]
    public static readonly Grouping FILES = new Grouping(false, false, false, true, false);
    [Grouping(ResourceId = "FindResultsView_Grouping_DirectoriesFiles")]
    public static readonly Grouping DIRECTORIES_FILES = new Grouping(false, false, false, true, true);


    private bool myIsGroupedByMembers;
    private bool myIsGroupedByTypes;
    private bool myIsGroupedByNamespaces;
    private bool myIsGroupedByFiles;
    private bool myIsGroupedByDirectories;

    public bool IsGroupedByMembers
    {
      get
      {
        return myIsGroupedByMembers;
      }
    }

    public bool IsGroupedByTypes
    {
      get
      {
        return myIsGroupedByTypes;
      }
    }

    public bool IsGroupedByNamespaces
    {
      get
      {
        return myIsGroupedByNamespaces;
      }
    }

    public bool IsGroupedByFiles
    {
      get
      {
        return myIsGroupedByFiles;
      }
    }

    public bool IsGroupedByDirectories
    {
      get
      {
        return myIsGroupedByDirectories;
      }
    }

    /// <summary>
    /// Any combination of flags is accepted, not only the predefined ones.
    /// </summary>
    public Grouping(bool isGroupedByMembers, bool isGroupedByTypes, bool isGroupedByNamespaces, bool isGroupedByFiles, bool isGroupedByDirectories)
    {
      myIsGroupedByMembers = isGroupedByMembers;
      myIsGroupedByTypes = isGroupedByTypes;
      myIsGroupedByNamespaces = isGroupedByNamespaces;
      myIsGroupedByFiles = isGroupedByFiles;
      myIsGroupedByDirectories = isGroupedByDirectories;
    }

    public override string ToString()
    {
      ArrayList names = new ArrayList();

      // Names are appended in a fixed order regardless of nesting; for example,
      // NAMESPACES_TYPES_MEMBERS gives "Members+Namespaces+Types", and NONE gives an empty string.
      if (myIsGroupedByDirectories)
        names.Add("Directories");
      if (myIsGroupedByFiles)
        names.Add("Files");
      if (myIsGroupedByMembers)
        names.Add("Members");
      if (myIsGroupedByNamespaces)
        names.Add("Namespaces");
      if (myIsGroupedByTypes)
        names.Add("Types");

      string name = "";
      for (int i = 0; i < names.Count; i++)
      {
        string part = (string) names[i];
        if (i > 0)
          name += "+";
        name += part;
      }

      return name;
    }

    public override bool Equals(object obj)
    {
        // Value equality, so a separately constructed Grouping with the same flags equals a
        // predefined one.
        Grouping oGrouping = obj as Grouping;
        if (oGrouping == null)
            return false;

        return myIsGroupedByDirectories == oGrouping.IsGroupedByDirectories &&
            myIsGroupedByFiles == oGrouping.IsGroupedByFiles &&
            myIsGroupedByMembers == oGrouping.IsGroupedByMembers &&
            myIsGroupedByNamespaces == oGrouping.IsGroupedByNamespaces &&
            myIsGroupedByTypes == oGrouping.IsGroupedByTypes;
    }

    public override int GetHashCode()
    {
      // Yields only 32, 64, 160 or 192. For example, NONE and NAMESPACES both hash to 32, but
      // equal groupings always share these two flags, so the hash stays consistent with Equals.
      return (myIsGroupedByFiles ? 128 : 0) + (myIsGroupedByTypes ? 64 : 32);
    }
  }
}
