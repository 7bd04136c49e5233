/*
 * Declares the handler delegate taking a sender and CheckSerializeEventArgs.
 */
namespace DevExpress.XtraTreeList.Blending {
  #region Delegates
  public delegate void CheckSerializeEventHandler(object sender, CheckSerializeEventArgs e);
  #endregion

}
