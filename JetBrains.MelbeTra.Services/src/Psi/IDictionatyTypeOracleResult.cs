/*
 * Type oracle result carrying key types and value types in two arrays.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDictionatyTypeOracleResult : ITypeOracleResult
	{
		IType[] KeyTypes { get; }
		IType[] ValueTypes { get; }
	}
}
