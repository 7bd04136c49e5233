/*
 * Offers a command that builds a resource-access class for the selected resource file, by handing
 * that project item to ResourceAccessorsGenerator. Availability and execution both read the item
 * from the same "projectItem" data key.
 */
using System;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Internal;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
	using JetBrains.MelbeTra.ProjectModel;
	
	internal class GenerateResourceAccessorsAction : Action
	{
		public override string Description
		{
			get
			{
				return "Generates resources access class from a resource file";
			}
		}
		
		public override bool IsAvailable(IDataContext context)
		{
			// The command is offered only when the selected project item is a resource file.
			return ResourceAccessorsGenerator.IsResourceFile((IProjectItem)context.GetData("projectItem"));
		}
		
		public override void Execute(IDataContext invocationContext)
		{
			IProjectItem resourceFile = (IProjectItem)invocationContext.GetData("projectItem");
			// Each invocation creates a new generator bound to this one item; Generate then does
			// all the work.
			ResourceAccessorsGenerator generator = new ResourceAccessorsGenerator(resourceFile);
			generator.Generate();
		}
	}
}
