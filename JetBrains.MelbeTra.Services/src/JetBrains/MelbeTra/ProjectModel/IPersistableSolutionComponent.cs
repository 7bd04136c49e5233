/*
 * A solution visitor component whose data is saved and restored as a hashtable under a named
 * directory. An out flag on read marks the data as invalid.
 */
using JetBrains.MelbeTra.Component;
using System.Collections;

namespace JetBrains.MelbeTra.ProjectModel
{
	internal interface IPersistableSolutionComponent: ISolutionVisitorComponent
	{				
		Hashtable GetPersistentData(out bool invalid);
		void SetPersistentData(Hashtable data);

		string PersistenceDirectoryName{get;}
	}
}
