/*
 * Bundles a progress indicator with a property dictionary behind read-only properties. The
 * dictionary is kept as the reference passed in, so everyone holding it shares its contents. Null
 * arguments are kept as null.
 */
#region uses

using System.Collections;
using JetBrains.MelbeTra.Progress;

#endregion

namespace JetBrains.MelbeTra.ProjectModel
{
  public class ProcessingContext
  {
    #region .ctor's

    public ProcessingContext(IProgressIndicator progressIndicator, IDictionary properties)
    {
      myProgressIndicator = progressIndicator;
      myProperties = properties;
    }

    #endregion

    #region Interface Implementation

    public IProgressIndicator ProgressIndicator
    {
      get { return myProgressIndicator; }
    }

    public IDictionary Properties
    {
      get { return myProperties; }
    }

    #endregion

    #region Instance members

    IProgressIndicator myProgressIndicator;
    IDictionary myProperties;
    #endregion
  }
}
