// Stand-in for DevExpress.Data.UnboundColumnType of the third-party DevExpress.Data library:
// the value type of an unbound (not data-source) column.
namespace DevExpress.Data {
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
