/*
 * Tracks how much the user works and how often each feature is used, persists that as XML, and
 * decides which feature tip is due. Editor callbacks feed ActivityIsUsed, which counts distinct
 * clock hours per activity, and FeatureIsUsed counts feature uses; a tip falls due once its
 * required activity or feature has grown by RequiredWorkAmount since a baseline taken at shell
 * startup. Features come from ConfigureFromXml and activities from Init, and ReadFromXml only
 * fills entries that already exist, so both must run before saved state is read. SelectTipToShow
 * orders all tips and marks the chosen one as shown.
 */
using System;
using System.Collections;
using System.Xml;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using System.IO;
using ExternalizableAttribute = JetBrains.MelbeTra.Util.ReflectionUtil.ExternalizableAttribute;

namespace JetBrains.MelbeTra.Tips {
  public class TipsManager : IShellComponent, IXmlExternalizableComponent, IXmlConfigurable, IActiveEditorTracker {
    #region Constants

    private const string FORMAT_VERSION = "1";

    #endregion

    #region Private interface

    /// <summary>
    /// Common measure of progress: distinct hours for an activity, use count for a feature, so a
    /// feature's requirement may name either.
    /// </summary>
    private interface IActivity {
      int TotalWorkAmount { get; }
    }

    #endregion

    #region ActivityData

    /// <summary>
    /// Per-activity counters saved under an activity element; TotalWorkTime is the number of
    /// distinct clock hours in which the activity was seen.
    /// </summary>
    private class ActivityData : IActivity, IXmlExternalizable {
      #region Properties

      [Externalizable]
      public int TotalWorkTime = 0;

      public int TotalWorkAmount {
        get {
          return TotalWorkTime;
        }
      }

      [Externalizable]
      public DateTime LastTimeUsed = DateTime.MinValue;

      #endregion

      #region Public methods

      public void ReadFromXml(XmlElement element) {
        ReflectionUtil.ReadSimpleXml(element, this);
      }

      /// <summary>
      /// The form the component container calls: writes through the method below and tells
      /// whether anything was written.
      /// </summary>
      public bool WriteToXml(System.Xml.XmlElement element) {
        WriteToXml(element.OwnerDocument, element);
        return element.HasChildNodes || element.Attributes.Count > 0;
      }

      public void WriteToXml(XmlDocument document, XmlElement element) {
        ReflectionUtil.WriteSimpleXml(document, element, this);
      }

      #endregion
    }

    #endregion

    #region FeatureData

    /// <summary>
    /// Saved state of one configured feature: StartWorkAmount is the baseline of its required
    /// activity, -1 until OnShellStartup can set it; UseCount counts FeatureIsUsed calls;
    /// TipShownTime stays DateTime.MinValue until its tip is chosen.
    /// </summary>
    private class FeatureData : IXmlExternalizable, IActivity {
      [Externalizable]
      public int StartWorkAmount = -1;

      [Externalizable]
      public int UseCount = 0;

      [Externalizable]
      public DateTime TipShownTime = DateTime.MinValue;

      public readonly Feature Feature;

      public FeatureData(Feature feature) {
        Feature = feature;
      }

      public int TotalWorkAmount {
        get {
          return UseCount;
        }
      }

      public bool TipWasShown {
        get {
          return TipShownTime != DateTime.MinValue;
        }
      }

      public void ReadFromXml(XmlElement element) {
        ReflectionUtil.ReadSimpleXml(element, this);
      }

      /// <summary>
      /// The form the component container calls: writes through the method below and tells
      /// whether anything was written.
      /// </summary>
      public bool WriteToXml(System.Xml.XmlElement element) {
        WriteToXml(element.OwnerDocument, element);
        return element.HasChildNodes || element.Attributes.Count > 0;
      }

      public void WriteToXml(XmlDocument document, XmlElement element) {
        ReflectionUtil.WriteSimpleXml(document, element, this);
      }
    }

    #endregion

    #region Feature

    /// <summary>
    /// Description of a feature read from configuration: RequiredActivity names an activity or
    /// another feature, and RequiredWorkAmount is how much that must grow before the tip falls due.
    /// </summary>
    private class Feature : IXmlConfigurable {
      [Externalizable]
      public string Id;

      [Externalizable]
      public string RequiredActivity;

      /// <summary>
      /// Left at int.MaxValue when configuration gives no amount, which HasTip reads as the feature
      /// having no tip.
      /// </summary>
      [Externalizable]
      public int RequiredWorkAmount = int.MaxValue;

      public bool HasTip {
        get {
          return (RequiredWorkAmount != int.MaxValue);
        }
      }

      public void ConfigureFromXml(XmlElement element) {
        ReflectionUtil.ReadSimpleXml(element, this);
      }
    }

    #endregion

    #region Tips comparers

    /// <summary>
    /// Orders tips by the time they were last shown, oldest first.
    /// </summary>
    private class ShownTipsComparer : IComparer {
      private TipsManager myManager;

      public ShownTipsComparer(TipsManager manager) {
        this.myManager = manager;
      }

      public int Compare(object x, object y) {
        Tip tip1 = (Tip) x;
        Tip tip2 = (Tip) y;
        FeatureData data1 = (FeatureData) myManager.myFeatureDataMap[tip1.FeatureId];
        FeatureData data2 = (FeatureData) myManager.myFeatureDataMap[tip2.FeatureId];
        return data1.TipShownTime.CompareTo(data2.TipShownTime);
      }
    }

    /// <summary>
    /// Orders tips by remaining work, so the most overdue tip comes first.
    /// </summary>
    private class TipsToShowComparer : IComparer {
      private TipsManager myManager;

      public TipsToShowComparer(TipsManager manager) {
        this.myManager = manager;
      }

      public int Compare(object x, object y) {
        Tip tip1 = (Tip) x;
        Tip tip2 = (Tip) y;
        return ValueByTip(tip1).CompareTo(ValueByTip(tip2));
      }

      /// <summary>
      /// Remaining work before the tip is due: required amount minus growth since the baseline. For
      /// example a requirement of 10 with baseline 3 and current amount 15 gives 10 - 12 = -2,
      /// which is due; an unknown required activity gives int.MaxValue, so such tips sort last and
      /// never fall due.
      /// </summary>
      public int ValueByTip(Tip tip) {
        FeatureData data = (FeatureData) myManager.myFeatureDataMap[tip.FeatureId];
        Feature feature = data.Feature;
        IActivity activity = myManager.GetRequiredActivity(feature);
        if (activity == null) return int.MaxValue;
        return feature.RequiredWorkAmount - (activity.TotalWorkAmount - data.StartWorkAmount);
      }
    }

    /// <summary>
    /// Orders tips by the use count of their features, fewest uses first.
    /// </summary>
    private class UsedFeatureTipsComparer : IComparer {
      private TipsManager myManager;
      public UsedFeatureTipsComparer(TipsManager manager) {
        this.myManager = manager;
      }

      public int Compare(object x, object y) {
        Tip tip1 = (Tip) x;
        Tip tip2 = (Tip) y;
        FeatureData data1 = (FeatureData) myManager.myFeatureDataMap[tip1.FeatureId];
        FeatureData data2 = (FeatureData) myManager.myFeatureDataMap[tip2.FeatureId];
        return data1.UseCount - data2.UseCount;
      }
    }

    #endregion

    #region IXmlExternalizable implementation.

    /// <summary>
    /// Activity id to ActivityData, filled by Init with the four ActivityId entries.
    /// </summary>
    private Hashtable myActivityDataMap = new Hashtable();
    /// <summary>
    /// Configured features in configuration order, which fixes the order of saved feature elements
    /// and of tips before sorting.
    /// </summary>
    private ArrayList myFeatures = new ArrayList();
    private Hashtable myFeatureMap = new Hashtable();

    /// <summary>
    /// Feature id to FeatureData, one per configured feature; the comparers look tips up here.
    /// </summary>
    private Hashtable myFeatureDataMap = new Hashtable();

    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element) {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    /// <summary>
    /// The version attribute lets ReadFromXml ignore state in another format; activity children
    /// follow hash table order and feature children configuration order.
    /// </summary>
    public void WriteToXml(XmlDocument document, XmlElement element) {
      element.SetAttribute("version", FORMAT_VERSION);
      element.SetAttribute("showTips", myShowTipsOnStartup.ToString());

      foreach (DictionaryEntry entry in myActivityDataMap) {
        string id = (string) entry.Key;
        ActivityData data = (ActivityData) entry.Value;
        XmlElement child = document.CreateElement("activity");
        element.AppendChild(child);
        child.SetAttribute("id", id);
        data.WriteToXml(document, child);
      }

      foreach (Feature feature in myFeatures) {
        string id = feature.Id;
        FeatureData data = (FeatureData) myFeatureDataMap[id];
        XmlElement child = document.CreateElement("feature");
        element.AppendChild(child);
        child.SetAttribute("id", id);
        data.WriteToXml(document, child);
      }
    }

    public void ReadFromXml(XmlElement element) {
      if (element == null) return;

      string version = element.GetAttribute("version");
      // GetAttribute yields an empty string when the attribute is missing, so state without a
      // matching version is ignored as a whole and the defaults stay.
      if (version == null || version != FORMAT_VERSION) return;

      string showTips = element.GetAttribute("showTips");
      // A missing or unparsable showTips value leaves tips on at startup.
      myShowTipsOnStartup = true;
      if (showTips != null) {
        try {
          myShowTipsOnStartup = bool.Parse(showTips);
        }
        catch (Exception) {}
      }

      foreach (XmlElement child in element.SelectNodes("activity")) {
        string id = child.GetAttribute("id");
        ActivityData data = (ActivityData) myActivityDataMap[id];
        if (data != null) data.ReadFromXml(child);
      }

      foreach (XmlElement child in element.SelectNodes("feature")) {
        string id = child.GetAttribute("id");
        FeatureData data = (FeatureData) myFeatureDataMap[id];
        if (data != null) data.ReadFromXml(child);
      }
    }

    public void ConfigureFromXml(XmlElement element) {
      // Configuration uses capitalised Feature elements, unlike the saved feature elements. A
      // duplicate id is logged but still added: the list then holds both entries while the maps
      // keep only the later feature with fresh data.
      foreach (XmlElement child in element.SelectNodes("Feature")) {
        Feature feature = new Feature();
        feature.ConfigureFromXml(child);
        if (myFeatureMap[feature.Id] != null) {
          Logger.LogError("Duplicate feature id {0}", feature.Id);
        }
        myFeatures.Add(feature);
        myFeatureMap[feature.Id] = feature;
        myFeatureDataMap[feature.Id] = new FeatureData(feature);
      }
    }
    #endregion

    #region Tip manager implementation

    /// <summary>
    /// Counts uses only for configured ids; unknown ids are logged and ignored.
    /// </summary>
    public void FeatureIsUsed(string featureId) {
      FeatureData data = (FeatureData) myFeatureDataMap[featureId];
      if (data == null) {
        Logger.LogError("Unkown feature id:{0}", featureId);
        return;
      }

      data.UseCount++;
    }

    public void ActivityIsUsed(string activityId) {
      ActivityData data = (ActivityData) myActivityDataMap[activityId];
      if (data == null) {
        Logger.LogError("Unkown activity id:{0}", activityId);
        return;
      }

      DateTime currentTime = DateTime.Now;
      // Work time grows by one only when the clock hour differs from the last use, so it counts
      // distinct hours: uses at 10:05 and 10:50 add one, a use at 11:01 adds another. The initial
      // DateTime.MinValue makes the first use always count.
      if (data.LastTimeUsed.Hour != currentTime.Hour ||
          data.LastTimeUsed.Day != currentTime.Day ||
          data.LastTimeUsed.Month != currentTime.Month ||
          data.LastTimeUsed.Year != currentTime.Year) {
        data.TotalWorkTime++;
      }

      data.LastTimeUsed = currentTime;
    }

    /// <summary>
    /// Builds the full tip list in three groups and picks the first tip of the last group if it is
    /// due. Each feature with a tip lands in exactly one group: used but never shown, fewest uses
    /// first; already shown, oldest first; unused and never shown, by remaining work. allTips is
    /// always filled and indexToShow marks where the third group starts.
    /// </summary>
    public bool SelectTipToShow(out Tip[] allTips, out int indexToShow) {
      ArrayList tips = new ArrayList();

      foreach (Feature feature in myFeatures) {
        FeatureData data = (FeatureData) myFeatureDataMap[feature.Id];
        if (feature.HasTip && data.UseCount > 0 && !data.TipWasShown) {
          tips.Add(new Tip(feature.Id));
        }
      }

      tips.Sort(new UsedFeatureTipsComparer(this));

      int shownTipsIndex = tips.Count;

      foreach (Feature feature in myFeatures) {
        FeatureData data = (FeatureData) myFeatureDataMap[feature.Id];
        if (feature.HasTip && data.TipWasShown) {
          tips.Add(new Tip(feature.Id));
        }
      }

      tips.Sort(shownTipsIndex, tips.Count - shownTipsIndex, new ShownTipsComparer(this));
      indexToShow = tips.Count;

      foreach (Feature feature in myFeatures) {
        FeatureData data = (FeatureData) myFeatureDataMap[feature.Id];
        if (feature.HasTip && data.UseCount <= 0 && !data.TipWasShown) {
          tips.Add(new Tip(feature.Id));
        }
      }

      TipsToShowComparer tipComparer = new TipsToShowComparer(this);
      tips.Sort(indexToShow, tips.Count - indexToShow, tipComparer);

      allTips = (Tip[]) tips.ToArray(typeof(Tip));

      // No unused, unshown tips remain, so nothing is due; indexToShow then equals the array
      // length.
      if (indexToShow == tips.Count) return false;

      Tip currentTip = (Tip) tips[indexToShow];

      // The most overdue candidate still needs work, so none in its group is due.
      if (tipComparer.ValueByTip(currentTip) > 0) {
        return false;
      }

      FeatureData currentData = (FeatureData) myFeatureDataMap[currentTip.FeatureId];

      // Recording the time moves this tip into the shown group on later calls and is saved with
      // the feature data.
      currentData.TipShownTime = DateTime.Now;
      return true;
    }

    /// <summary>
    /// Lists every feature that has a tip, in configuration order, without changing any state.
    /// </summary>
    public Tip[] AllTips() {
      ArrayList tips = new ArrayList();

      foreach (Feature feature in myFeatures) {
        if (feature.HasTip) {
          tips.Add(new Tip(feature.Id));
        }
      }

      return (Tip[])tips.ToArray(typeof(Tip));
    }

    /// <summary>
    /// Looks the id up among activities first and then among features, so a feature can depend on
    /// another feature's use count; a null result is logged and callers treat it as never due or
    /// leave the baseline unset.
    /// </summary>
    private IActivity GetRequiredActivity(Feature feature) {
      string activityId = feature.RequiredActivity;
      IActivity requiredActivity = (IActivity) myActivityDataMap[activityId];
      if (requiredActivity == null) {
        requiredActivity = (IActivity) myFeatureDataMap[activityId];
        if (requiredActivity == null) {
          Logger.LogError("Unkown activity:{0}", activityId);
        }
      }
      return requiredActivity;
    }
    #endregion

    #region Active editor tracking

    public void OnEditorChanged(IEditor editor) {
    }

    public void OnCaretMoved(CaretMovedEventArgs args) {
      ActivityIsUsed(ActivityId.ANY);
      if (IsCSharpDocument(args.Editor.Document)) {
        ActivityIsUsed(ActivityId.CSHARP_VIEWING);
      }
    }

    public void OnDocumentModified(DocumentChangeEventArgs args) {
      ActivityIsUsed(ActivityId.ANY);
      ActivityIsUsed(ActivityId.EDITING);
      if (IsCSharpDocument(args.Document)) {
        // A change whose new text is as long as the whole document is not counted as C# editing.
        if (args.NewLength == args.Document.GetTextLength()) return;
        ActivityIsUsed(ActivityId.CSHARP_EDITING);
      }
    }

    public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args) {
    }

    public void OnSelectionChanged(SelectionChangedEventArgs args) {
    }

    /// <summary>
    /// Decides by the extension of the project item's location, ignoring case.
    /// </summary>
    private bool IsCSharpDocument(IDocument document) {
      ProjectModel.IProjectItem projectItem = document.ProjectItem;
      return Path.GetExtension(projectItem.Location).ToLower() == ".cs";
    }
    #endregion

    #region Misc stuff
    public static TipsManager Instance {
      get {
        return (TipsManager) ((IComponentContainer) Shell.Shell.Instance).GetComponent(typeof(TipsManager));
      }
    }

    /// <summary>
    /// Creates the four activity entries that ReadFromXml and ActivityIsUsed rely on, then starts
    /// receiving editor events.
    /// </summary>
    public void Init() {
      myActivityDataMap[ActivityId.ANY] = new ActivityData();
      myActivityDataMap[ActivityId.EDITING] = new ActivityData();
      myActivityDataMap[ActivityId.CSHARP_VIEWING] = new ActivityData();
      myActivityDataMap[ActivityId.CSHARP_EDITING] = new ActivityData();
      ActiveEditorTrackerManager.GetInstance().RegisterTracker(this);
    }

    public void Dispose() {
    }
    #endregion

    #region Properties
    private bool myShowTipsOnStartup = true;

    [Externalizable(DefaultValue = true)]
    public bool ShowTipsOnStartup {
      get {
        return myShowTipsOnStartup;
      }
      set {
        myShowTipsOnStartup = value;
      }
    }
    #endregion

    public void OnShellStartup() {
      // Features whose baseline is still negative get one here when their required activity is
      // known, and a non-negative baseline is left as it is.
      foreach (FeatureData data in myFeatureDataMap.Values) {
        if (data.StartWorkAmount < 0) {
          IActivity activity = GetRequiredActivity(data.Feature);
          // When the required activity is unknown the baseline stays -1 and is tried again at the
          // next startup.
          if (activity != null) data.StartWorkAmount = activity.TotalWorkAmount;
        }
      }
    }

    public String TagName
    {
      get { return "TipsManager"; }
    }
  }
}
