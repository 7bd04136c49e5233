// Stand-in for MsHtmlInterop: the host side of Internet Explorer's document (the UI handler a host gives the
// document through ICustomDoc, and the structures and OLE interfaces its methods take), as the common controls'
// browser implements and calls them. The stand-in browser (stubs/AxSHDocVw) asks the handler for its host flags.
using System;

namespace MsHtmlInterop
{
  public interface ICustomDoc
  {
    void SetUIHandler(IDocHostUIHandler pUIHandler);
  }

  public interface IDocHostUIHandler
  {
    void ShowContextMenu(uint dwID, ref tagPOINT ppt, object pcmdtReserved, object pdispReserved);
    void GetHostInfo(ref _DOCHOSTUIINFO pInfo);
    void ShowUI(uint dwID, IOleInPlaceActiveObject pActiveObject, IOleCommandTarget pCommandTarget, IOleInPlaceFrame pFrame, IOleInPlaceUIWindow pDoc);
    void HideUI();
    void UpdateUI();
    void EnableModeless(int fEnable);
    void OnDocWindowActivate(int fActivate);
    void OnFrameWindowActivate(int fActivate);
    void ResizeBorder(ref tagRECT prcBorder, IOleInPlaceUIWindow pUIWindow, int fRameWindow);
    void TranslateAccelerator(ref tagMSG lpmsg, ref Guid pguidCmdGroup, uint nCmdID);
    void GetOptionKeyPath(out string pchKey, uint dw);
    void GetDropTarget(IDropTarget pDropTarget, out IDropTarget ppDropTarget);
    void GetExternal(out object ppDispatch);
    void TranslateUrl(uint dwTranslate, ref ushort pchURLIn, IntPtr ppchURLOut);
    void FilterDataObject(IDataObject pDO, out IDataObject ppDORet);
  }

  public struct _DOCHOSTUIINFO
  {
    public uint cbSize;
    public uint dwFlags;
    public uint dwDoubleClick;
    public IntPtr pchHostCss;
    public IntPtr pchHostNS;
  }

  public struct tagPOINT
  {
    public int x;
    public int y;
  }

  public struct tagRECT
  {
    public int left;
    public int top;
    public int right;
    public int bottom;
  }

  public struct tagMSG
  {
    public IntPtr hwnd;
    public uint message;
    public uint wParam;
    public int lParam;
    public uint time;
    public tagPOINT pt;
  }

  public interface IOleInPlaceActiveObject
  {
  }

  public interface IOleCommandTarget
  {
  }

  public interface IOleInPlaceFrame
  {
  }

  public interface IOleInPlaceUIWindow
  {
  }

  public interface IDropTarget
  {
  }

  public interface IDataObject
  {
  }
}
