/*
 * Keeps, per project item, a list of using-alias pairs, each pairing an alias name with the symbol
 * it stands for, and answers which symbols a given name is aliased to. ProcessPairs fills the
 * table through a callback, SetPairs replaces a whole list, and InvalidatePairs drops an item so
 * its pairs can be gathered again.
 */
using System.Collections;
using JetBrains;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  class AliasCache
  {
    public ArrayList GetAliasPairs(IProjectItem item)
    {
      return (ArrayList) myProjectItems[item];
    }

    public void InvalidatePairs(IProjectItem item)
    {
      myProjectItems.Remove(item);
    }

    public void ProcessPairs(IUsingDirective[] directives)
    {
      // Each alias pair reported for these directives goes to ProcessDirective, which files it
      // under the project item of the directive's containing file.
      AliasUtil.ProcessImportsList(directives, new AliasUtil.ProcessAliasPair(ProcessDirective));
    }
	
	public void SetPairs(ArrayList pairs, IProjectItem item)
    {
      myProjectItems[item] = pairs;
    }
	
	public ArrayList GetPairs(IProjectItem item)
	{
		return (ArrayList) myProjectItems[item];
	}

    /// <summary>
    /// Gives null, never an empty list, when the item has no pairs or none matches. For example,
    /// with pairs (A,X), (B,Y) and (A,Z), asking for A yields [X, Z].
    /// </summary>
    public ArrayList GetAliasedFor(IProjectItem item, string namespaceOrTypename)
    {
      ArrayList pairs = (ArrayList) myProjectItems[item];
      if (pairs == null || pairs.Count == 0)
        return null;
      ArrayList result = new ArrayList();
      foreach (StringPair pair in pairs)
      {
        if (pair.First == namespaceOrTypename)
          result.Add(pair.Second);
      }
      return result.Count == 0 ? null : result;
    }
    
    private void ProcessDirective(IUsingAliasDirective directive, StringPair /*<string name, string symbol>*/ pair)
    {
      HashtableUtil.Add(myProjectItems, directive.GetContainingFile().ProjectItem, pair, true);
    }
    
    private Hashtable myProjectItems = new Hashtable(); //Map<IProjectItem, ArrayList<StringPair<string name, string symbol>>>
  }
}
