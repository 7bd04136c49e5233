/*
 * Tree-line styles; ResourceInfo casts all but Solid and None to HatchStyle.
 */
namespace DevExpress.XtraTreeList {
	public enum LineStyle { None = 1, Percent50 = 12, Dark = 20, Light = 18, Wide = 23, Large = 50, Solid = 0 }
}
