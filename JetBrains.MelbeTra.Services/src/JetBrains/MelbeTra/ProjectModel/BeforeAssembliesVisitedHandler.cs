/*
 * Callback run before the assemblies of a visit, given the processing context.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void BeforeAssembliesVisitedHandler(ProcessingContext ppc);
}
