#if MELBETRA
using System.Xml;
using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using Utils.TreeHelper;

namespace JetBrains.dotTrace.Controls.HotSpots {
  public class XmlTreePresenter: IXMLTreePresenter {
    private float myTimeInRoot;
    private string myTimeFormat;
    private HotSpotsTreeStructure myHotSpotsTreeStructure;

    public XmlTreePresenter(HotSpotsTreeStructure structure) {
      this.myHotSpotsTreeStructure = structure;
      myTimeInRoot = 0;
      foreach (SnapshotMetaNode node in myHotSpotsTreeStructure.HotSpotsCollection) {
        myTimeInRoot += node.ProfData.Time;
      }
      myTimeFormat = TimeFormatCalculater.CalculateTimeFormat(myTimeInRoot);
    }
    #region IXmlTreePresenter Implementation
    public XmlNode GetXMLNode(XmlDocument doc, object o) {
      XmlNode node = doc.CreateElement("hotspots");
      XmlAttribute timesAttr = doc.CreateAttribute("time");
      XmlAttribute callsAttr = doc.CreateAttribute("calls");

      if (o == myHotSpotsTreeStructure.Root) {
        return node;
      }

      SnapshotMetaNode sn = (SnapshotMetaNode)o;
      
      CalleeInfoTableForCallerCalleePair.Info info = CalleeInfoTableForCallerCalleePair.GetElementInfo(sn);
      timesAttr.Value = (1000.0 * info.Time).ToString(myTimeFormat);
      callsAttr.Value = info.Calls.ToString();
      XmlAttribute nameAttr = doc.CreateAttribute("name");

      if (sn.Name != null) {
        nameAttr.Value = sn.Name;

      }else if(sn.ProfData.Signature.IsThread){
        nameAttr.Value = SSNodeHelper.GetThreadShortName(sn);

      } else {
        FunctionSignature fs = sn.ProfData.Signature;
        nameAttr.Value = fs.NamespaceName;
        if(fs.NamespaceName!="")
          nameAttr.Value+=".";
        nameAttr.Value+=fs.ClassName+"."+fs.FunctionName;
        nameAttr.Value+="("+fs.Parameters+")";
        if(fs.InterfaceName!="")
          nameAttr.Value+="   (from "+fs.InterfaceName+")";
      }

      node.Attributes.Append(nameAttr);
      node.Attributes.Append(timesAttr);
      node.Attributes.Append(callsAttr);
      return node;
    }
    #endregion
  }
}
#endif
