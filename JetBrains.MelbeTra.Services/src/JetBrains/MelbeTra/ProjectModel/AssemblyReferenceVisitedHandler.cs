/*
 * Callback for an assembly reference reached during a visit, given the processing context.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void AssemblyReferenceVisitedHandler(IAssemblyReference assemblyReference, ProcessingContext pc);
}
