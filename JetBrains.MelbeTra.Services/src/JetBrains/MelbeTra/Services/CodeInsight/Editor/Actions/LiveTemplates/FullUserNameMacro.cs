/*
 * Macro that yields the full display name of the current Windows account by reading the FullName
 * property of its user entry through the WinNT directory provider. The same lookup feeds both the
 * quick result and the single lookup item.
 */
using System;
using System.DirectoryServices;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class FullUserNameMacro : IMacro
  {
    public FullUserNameMacro()
    {
    }



    public string Name
    {
      get { return "getFullUserName"; }
    }

    public string Description
    {
      get { return "Full name of the current user"; }
    }

    public string LongDescription
    {
      get { return ResourcesMessages.GetFullUserNameMacroDescription(); }
    }

    public MacroParameterDescription[] ParameterDescriptions
    {
      get
      {
        return new MacroParameterDescription[]
          {
          };
      }
    }

    public string PlaceholderValue
    {
      get
      {
        return "a";
      }
    }



    public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
    {
      return Evaluate();
    }

    public JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
    {
      return new JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupItem[]
        {
          new TextLookupItem(Evaluate())
        };
    }

    string Evaluate()
    {
      // Any exception from the directory lookup ends in an empty string, including an index error
      // when FullName has no value.
      try
      {
        DirectoryEntry userEntry = new DirectoryEntry("WinNT://" + Environment.UserDomainName + "/" + Environment.UserName + ",User");
        if(userEntry == null)
          return "";
            
        return ((string) userEntry.Properties["FullName"][0]);
      }
      catch(Exception)
      {
        return "";
      }
    }
  }

}
