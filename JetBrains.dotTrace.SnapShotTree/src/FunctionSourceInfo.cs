/*
 * Pairs a module name with a method token as a value type.
 */
namespace JetBrains.dotTrace.SnapShotTree
{
	public struct FunctionSourceInfo
	{
		public string ModuleName;
		public uint MethodToken;
	}
}
