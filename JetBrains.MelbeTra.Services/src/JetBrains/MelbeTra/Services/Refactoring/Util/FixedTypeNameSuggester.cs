#region Using directives

using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

#endregion

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  /// <summary>
  /// Offers the types and base names worked out beforehand by TypeSuggestionUtil; the names are
  /// the variable names made from the base names plus those made from the chosen type.
  /// </summary>
  public class FixedTypeNameSuggester : ITypeNameSuggester
  {
    #region Constructors

    public FixedTypeNameSuggester(NameBuilder.Names names, IType[] types, IType type, NamingEntityKind namingEntityKind)
    {
      Logger.Assert(types != null && types.Length > 0, "types != null && types.Length > 0");

      myNamingEntityKind = namingEntityKind;
      myTypes = types;
      foreach (string baseName in names)
      {
        foreach (Name name in NamingUtil.SuggestVariableNames(baseName, myNamingEntityKind, ""))
          myBaseNames.Add(name.ToString());
      }
      Type = type;
    }

    #endregion

    #region ITypeNameSuggester

    public IType[] Types
    {
      get { return myTypes; }
    }

    public IType Type
    {
      get { return myType; }
      // Only one of the offered types may be chosen; choosing it makes the names again.
      set
      {
        if (!ArrayList.Adapter(myTypes).Contains(value))
        {
          throw new System.ApplicationException("Type is not applicable");
        }
        myType = value;
        UpdateVariableNames();
      }
    }

    public string[] Names
    {
      get { return myCurrentNames; }
    }

    #endregion

    #region Private implementation

    private void UpdateVariableNames()
    {
      ArrayList nameSrc = new ArrayList(myBaseNames);
      foreach (Name name in NamingUtil.SuggestVariableNames(myType, myNamingEntityKind, ""))
        nameSrc.Add(name.ToString());

      nameSrc = new ArrayList(new HashSet(nameSrc));
      nameSrc.Sort();
      myCurrentNames = (string[]) nameSrc.ToArray(typeof (string));
    }

    #endregion

    #region Private data

    private readonly NamingEntityKind myNamingEntityKind;
    private readonly IType[] myTypes;
    private readonly ArrayList myBaseNames = new ArrayList();
    private IType myType;
    private string[] myCurrentNames;

    #endregion
  }
}
