/*
 * Converts objects to and from XML by reflecting over their non-public instance fields, and sets
 * up sample tools, list boxes, action handlers and layouts to exercise the window manager.
 * WriteObject walks an object's fields and writes them in three ways: simple values (value types
 * and strings) become attributes through WriteValueType, arrays become elements with a length
 * attribute, and other references become nested elements. ReadObject reverses this, resolving each
 * element name to a type in the window management namespace. In the test namespace, RegisterTools
 * must run first, because it creates the static lists and map that RemoveTool, AddTools, GetTool
 * and the event handlers share.
 */
using System;
using System.Xml;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement.Impl;


namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  #region class XmlSerializer

  /// <summary>
  /// Holds only static helpers; the private constructor keeps it from being instantiated.
  /// </summary>
  internal sealed class XmlSerializer
  {
    private XmlSerializer()
    {
    }

    #region Static methods

    /// <summary>
    /// Strings count as simple along with every value type, including structs and enums, so all of
    /// them are written as attribute text rather than as child elements.
    /// </summary>
    public static bool IsSimpleType(Type type)
    {
      return type.IsValueType || type == typeof(string);
    }

    /// <summary>
    /// Strings pass through unchanged, and primitives and enums use ToString, so an enum writes its
    /// member name. Any other struct becomes a brace list of its non-public instance fields,
    /// written recursively in GetFields order. Int fields 3 and 7 give "{3,7}", a nested struct
    /// gives "{1,{2,3}}", and a struct with no such fields gives "{}". ReadValueType assigns the
    /// values back in the same GetFields order, so a value's position in the list is its only link
    /// to its field.
    /// </summary>
    public static string WriteValueType(object value, Type type)
    {
      if (type == typeof(string))
        return (string)value;

      Logger.Assert(type.IsValueType);

      if (type.IsPrimitive || type.IsEnum)
        return value.ToString();

      System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy);
      string s = "{";
      foreach (System.Reflection.FieldInfo fieldInfo in fields)
        s += WriteValueType(fieldInfo.GetValue(value), fieldInfo.FieldType) + ",";
      // Drops the trailing comma left by the loop; with no fields there is none, and the result is
      // "{}".
      if (s.EndsWith(","))
        s = s.Substring(0, s.Length - 1);
      s += "}";
      return s;
    }

    /// <summary>
    /// Reverses WriteValueType. Strings are returned as they are, enums are parsed by member name,
    /// and primitives go through their own static Parse(string) found by reflection. Structs are
    /// built as a default instance whose fields are then filled from the brace list.
    /// </summary>
    public static Object ReadValueType(string s, Type type)
    {
      if (type == typeof(string))
        return s;

      Logger.Assert(type.IsValueType);

      if (type.IsSubclassOf(typeof(Enum)))
        return Enum.Parse(type, s);

      if (type.IsPrimitive)
      {
        System.Reflection.MethodInfo parseMethod = type.GetMethod("Parse", new Type[] { typeof(string) });
        // Invoke returns the parsed value boxed; an exception thrown by Parse arrives wrapped in a
        // TargetInvocationException.
        return parseMethod.Invoke(null, new object[] { s });
      }

      object value = Activator.CreateInstance(type);
      System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy);
      Logger.Assert(s.StartsWith("{") && s.EndsWith("}"));
      // Strips the outer braces so only the comma-separated list remains.
      s = s.Substring(1, s.Length - 2);
      foreach (System.Reflection.FieldInfo field in fields)
      {
        // Each field takes the text up to the next comma outside nested braces and the rest moves
        // on, so "{3,7}" gives 3 to the first field and 7 to the second.
        int pos = 0;
        // Depth counts unclosed braces, so in "1,{2,3}" the comma inside the braces is skipped and
        // the fields receive "1" and then "{2,3}".
        for (int depth = 0; pos < s.Length && (depth > 0 || s[pos] != ','); pos++)
          depth += s[pos] == '{' ? 1 : s[pos] == '}' ? -1 : 0;
        field.SetValue(value, ReadValueType(s.Substring(0, pos), field.FieldType));
        // When no comma was found the rest is emptied; otherwise the comma itself is skipped.
        s = pos == s.Length ? "" : s.Substring(pos + 1);
      }
      return value;
    }


    /// <summary>
    /// Appends the object under element as a child named by its runtime type's short name, which is
    /// what ReadObject uses to find the type again. A null object instead marks element itself with
    /// an IsNull attribute and adds no child. Simple fields become attributes of the type element,
    /// array fields become child elements named by the field, and other fields become wrapper
    /// elements holding the nested object.
    /// </summary>
    public static void WriteObject(XmlElement element, object o)
    {
      XmlDocument doc = element.OwnerDocument;
      if (o == null)
      {
        XmlAttribute nullAttribute = doc.CreateAttribute("IsNull");
        nullAttribute.Value = true.ToString();
        element.Attributes.Append(nullAttribute);
        return;
      }

      XmlElement objElement = doc.CreateElement(o.GetType().Name);
      element.AppendChild(objElement);
      System.Reflection.FieldInfo[] fieldInfos = o.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy);
      foreach (System.Reflection.FieldInfo fieldInfo in fieldInfos)
      {
        if (IsSimpleType(fieldInfo.FieldType))
        {
          object value = fieldInfo.GetValue(o);
          // A null string field writes no attribute, so on reading it keeps whatever the
          // parameterless constructor left in it.
          if (value != null)
          {
            XmlAttribute fieldAttribute = doc.CreateAttribute(fieldInfo.Name);
            fieldAttribute.Value = WriteValueType(value, fieldInfo.FieldType);
            objElement.Attributes.Append(fieldAttribute);
          }
        }
        else if (fieldInfo.FieldType.IsSubclassOf(typeof(System.Array)))
        {
          XmlElement arrayElement = doc.CreateElement(fieldInfo.Name);
          objElement.AppendChild(arrayElement);

          Array array = (Array)fieldInfo.GetValue(o);
          // A null array is written as a field element carrying IsNull and no length, which
          // ReadObject reads back as null.
          if (array == null)
          {
            WriteObject(arrayElement, null);
            continue;
          }
          // The length attribute is what tells ReadObject that this element holds an array and how
          // many item children to read.
          XmlAttribute lengthAttribute = doc.CreateAttribute("length");
          lengthAttribute.Value = array.Length.ToString();
          arrayElement.Attributes.Append(lengthAttribute);
          Type elementType = fieldInfo.FieldType.GetElementType();
          if (IsSimpleType(elementType))
            for (int i = 0; i < array.Length; i++)
            {
              // Each simple item becomes an item element whose value attribute holds the text from
              // WriteValueType.
              XmlElement itemElement = doc.CreateElement("item");
              XmlAttribute itemAttribute = doc.CreateAttribute("value");
              itemAttribute.Value = WriteValueType(array.GetValue(i), elementType);
              itemElement.Attributes.Append(itemAttribute);
              arrayElement.AppendChild(itemElement);
            }
          else
          {
            // Elements that are not simple types are written straight under the array element,
            // each as an element named by its type, or as an item element holding an IsNull
            // attribute when the item is null.
            for (int i = 0; i < array.Length; i++)
            {
              object item = array.GetValue(i);
              if (item == null)
              {
                XmlElement nullElement = doc.CreateElement("item");
                arrayElement.AppendChild(nullElement);
                WriteObject(nullElement, null);
              }
              else
                WriteObject(arrayElement, item);
            }
          }
        }
        else
        {
          // Any other reference field gets a wrapper element named by the field. WriteObject then
          // puts the value's type element inside it, or marks the wrapper IsNull.
          XmlElement newElement = doc.CreateElement(fieldInfo.Name);
          objElement.AppendChild(newElement);
          WriteObject(newElement, fieldInfo.GetValue(o));
        }
      }
    }

    /// <summary>
    /// An element stands for null whenever it carries an IsNull attribute, whatever that
    /// attribute's value is.
    /// </summary>
    private static bool IsObjectNull(XmlElement element)
    {
      return element.Attributes["IsNull"] != null;
    }

    /// <summary>
    /// Takes a type element as made by WriteObject, not the field wrapper around it. The type is
    /// found by putting the window management namespace in front of the element name, then built
    /// through a parameterless constructor, public or not. Attributes fill the simple fields and
    /// child elements fill the rest.
    /// </summary>
    public static object ReadObject(XmlElement element)
    {
      if (IsObjectNull(element))
        return null;

      Type type = Type.GetType("JetBrains.MelbeTra.WindowManagement." + element.Name);
      System.Reflection.ConstructorInfo emptyCtor = type.GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[0], null);
      Logger.Assert(emptyCtor != null);
      object obj = emptyCtor.Invoke(new object[0]);

      // Every attribute of the type element is taken as a field name and parsed into that field's
      // type.
      foreach (XmlAttribute attr in element.Attributes)
      {
        System.Reflection.FieldInfo field = type.GetField(attr.Name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy);
        object value = ReadValueType(attr.Value, field.FieldType);
        field.SetValue(obj, value);
      }

      // Each child element is a field wrapper. Without a length attribute it holds one nested
      // object or is marked IsNull; with one it holds an array.
      foreach (XmlElement fieldElement in element.SelectNodes("*"))
      {
        System.Reflection.FieldInfo field = type.GetField(fieldElement.Name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy);
        XmlAttribute lengthAttribute = fieldElement.Attributes["length"];
        if (lengthAttribute == null)
        {
          // The wrapper's first child element is the type element written for the value.
          object value = IsObjectNull(fieldElement) ? null : ReadObject((XmlElement)fieldElement.SelectSingleNode("*"));
          field.SetValue(obj, value);
        }
        else
        {
          // The array is created at the written length and assigned to the field before its items
          // are filled in.
          int length = int.Parse(lengthAttribute.Value);

          Type elementType = field.FieldType.GetElementType();
          Array array = Array.CreateInstance(elementType, length);
          field.SetValue(obj, array);

          XmlNodeList items = fieldElement.SelectNodes("*");
          if (IsSimpleType(elementType))
          {
            for (int i = 0; i < length; i++)
            {
              // Item i is read from the i-th child of the wrapper, so the children must stay in
              // the order they were written.
              string value = ((XmlElement)items[i]).GetAttribute("value");
              array.SetValue(ReadValueType(value, elementType), i);
            }
          }
          else
          {
            // A null item was written as an item element carrying IsNull, which ReadObject returns
            // as null before any type lookup.
            for (int i = 0; i < length; i++)
              array.SetValue(ReadObject((XmlElement)items[i]), i);
          }
        }
      }
      return obj;
    }

    #endregion
  }

  #endregion
} // namespace WindowManagement

namespace JetBrains.MelbeTra.WindowManagement.Test
{
  /// <summary>
  /// A form whose only control is a docked rich text box, handed out to data consumers under the
  /// RichText constant.
  /// </summary>
  public class ModalTestForm : System.Windows.Forms.Form, IDataProvider
  {
    private System.Windows.Forms.RichTextBox richTextBox1;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public ModalTestForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
        if (components != null)
          components.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    #region InitializeComponent
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.richTextBox1 = new System.Windows.Forms.RichTextBox();
      this.SuspendLayout();
      // 
      // richTextBox1
      // 
      this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.richTextBox1.ImeMode = System.Windows.Forms.ImeMode.Off;
      this.richTextBox1.Location = new System.Drawing.Point(0, 0);
      this.richTextBox1.Name = "richTextBox1";
      this.richTextBox1.Size = new System.Drawing.Size(292, 271);
      this.richTextBox1.TabIndex = 0;
      this.richTextBox1.Text = "richTextBox1";
      // 
      // ModalTestForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(292, 271);
      this.Controls.Add(this.richTextBox1);
      this.Name = "ModalTestForm";
      this.ShowInTaskbar = false;
      this.Text = "ModalTestForm";
      this.ResumeLayout(false);
    }
    #endregion
    #endregion

    /// <summary>
    /// Answers only the RichText constant, compared by reference, and returns null for any other;
    /// RichTextBoxActionHandler.Update tests exactly that null.
    /// </summary>
    public object GetData(IDataConstant dataConstant)
    {
      if (dataConstant == RichText)
        return richTextBox1;
      return null;
    }

    /// <summary>
    /// Shared by this form and RichTextBoxActionHandler; GetData matches the constant's identity,
    /// not its type.
    /// </summary>
    public static DataConstant RichText = new DataConstant(typeof(System.Windows.Forms.RichTextBox));
  }

  /// <summary>
  /// Registered for the listed action ids; its constructor takes an id string, which Execute puts
  /// in front of the text box contents.
  /// </summary>
  [ActionHandlerAttribute(new string[] { "Q1-1", "Q1-2", "Q2", "Control+AltLeft", "Control+Alt+X" })]
  class RichTextBoxActionHandler : IActionHandler
  {
    String myId = null;
    public RichTextBoxActionHandler(String id)
    {
      myId = id;
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The action is enabled only when the data context can supply a rich text box.
      return context.GetData(ModalTestForm.RichText) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      System.Windows.Forms.RichTextBox richTextBox1 = (System.Windows.Forms.RichTextBox)context.GetData(ModalTestForm.RichText);
      // Prepends the id and a newline, so running an instance with id Q2 twice leaves the text
      // starting "Q2\nQ2\n".
      richTextBox1.Text = myId + "\n" + richTextBox1.Text;
    }
  }

  /// <summary>
  /// Describes a tool by one name that serves as both its Id and its display Name, with a fixed
  /// image and an empty shortcut.
  /// </summary>
  class Descriptor : IToolDescriptor
  {
    private string myName;
    public Descriptor (string name)
    {
      myName = name;
    }

    #region IToolDescriptor Members

    public string Id
    {
      get
      {
        return myName;
      }
    }

    public System.Drawing.Image Image
    {
      get
      {
        return WindowManagement.Controls.ToggleImageButton.GetImage(WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_SET_OPACITY);
      }
    }

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public string ShortcutString
    {
      get
      {
        return String.Empty;
      }
    }

    #endregion
  }

  /// <summary>
  /// A list box that fills itself with five sample items built from its tool id, and through its
  /// data answers gives out that id and itself as the context menu provider.
  /// </summary>
  class MyListBox : System.Windows.Forms.ListBox, IDataProvider, IContextMenuProvider
  {
    private String myToolId;
    public String ToolId
    {
      get
      {
        return myToolId;
      }
    }

    public MyListBox(String id)
    {
      myToolId = id;
      // With IntegralHeight off, the box can take any height its layout gives it, not only whole
      // rows.
      IntegralHeight = false;
      // For the id Locals, the items are Locals_0_ through Locals_4_.
      for (int i = 0; i < 5; i++)
      {
        Items.Add(id + "_" + i + "_");
      }
    }

    /// <summary>
    /// Returns the tool id for ToolIdConstant, itself for the context menu constant, and null for
    /// anything else.
    /// </summary>
    public object GetData(IDataConstant dataConstant)
    {
      if (dataConstant == ToolIdConstant)
        return ToolId;
      if (dataConstant == ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT)
      {
        return this;
      }

      return null;
    }


    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
    }

    #region IContextMenuProvider Members

    public System.Windows.Forms.Control Control{ get{ return this;} }

    /// <summary>
    /// Every mouse position gives the same menu id.
    /// </summary>
    public string GetContextMenuId(System.Drawing.Point mousePosition)
    {
      return "WindowManagerTest";
    }

    /// <summary>
    /// Reports an empty menu position and delegates to the position overload, so both overloads
    /// return the same id.
    /// </summary>
    public string GetContextMenuId(out System.Drawing.Point menuPosition)
    {
      menuPosition = System.Drawing.Point.Empty;
      return GetContextMenuId(menuPosition);
    }

    #endregion

    /// <summary>
    /// Read by AddActionHandler.Update and AddBySplitAction.Execute to get a list box's tool id
    /// through the data context.
    /// </summary>
    internal static DataConstant ToolIdConstant = new DataConstant(typeof(String));
  }

  /// <summary>
  /// Static driver for the sample tools, keeping the registered descriptors, the tools still alive
  /// and a map from each list box to its tool.
  /// </summary>
  class WindowManagerTest
  {
    private WindowManagerTest()
    {}

    /// <summary>
    /// These stay null until RegisterTools creates them, so RegisterTools must run before any
    /// member that reads them.
    /// </summary>
    private static System.Collections.ArrayList ourDescriptors = null;
    private static System.Collections.ArrayList ourTools = null;
    private static System.Collections.Hashtable ourMap = null;

    /// <summary>
    /// Registers a descriptor with the window manager and builds the matching tool: a container
    /// when isContainer is set, otherwise a content tool wrapping a new MyListBox. Tools join
    /// ourTools in call order, which AddTools relies on, and each one's ToolClosed event removes it
    /// from that list.
    /// </summary>
    private static Descriptor RegisterDescriptor(string id, bool isContainer, bool canClose)
    {
      Descriptor descriptor = new Descriptor(id);
      WindowManagerImpl.Instance.RegisterTool(descriptor);
      ourDescriptors.Add(descriptor);

      ToolBase tool = null;
      if (isContainer)
        tool = new ToolContainer(id);
      else
      {
        System.Windows.Forms.ListBox list = new MyListBox(id);
        tool = new ToolContent(id, canClose, null, list);
        // The map lets OnListIndexChanged find the tool from the list box that raised the event.
        ourMap.Add(list, tool);
        list.SelectedIndexChanged += new EventHandler(OnListIndexChanged);
      }
      ourTools.Add(tool);
      tool.ToolClosed += new ObjectClosedHandler(OnToolClosed);
      return descriptor;
    }

    private static void OnToolClosed(object closedObject)
    {
      ourTools.Remove(closedObject);
    }

    private static void OnListIndexChanged(object sender, EventArgs e)
    {
      System.Windows.Forms.ListBox list = (System.Windows.Forms.ListBox)sender;
      ToolContent listTool = (ToolContent)ourMap[list];
      // The selected item's text becomes the tool's description; with nothing selected, the as
      // cast gives null.
      listTool.Description = list.SelectedItem as string;
    }

    /// <summary>
    /// Creates the shared collections and registers ten tools, then adds test actions to the last
    /// group of the main menu and builds a toolbar from that group. XXX and ZZZ must stay the last
    /// two registered, because AddTools takes the final two tools as the editor area.
    /// </summary>
    [System.Diagnostics.Conditional("TEST_WINDOW_MANAGER")] public static void RegisterTools()
    {
      ourDescriptors = new System.Collections.ArrayList();
      ourTools = new System.Collections.ArrayList();
      ourMap = new System.Collections.Hashtable();

      RegisterDescriptor("Debug", true, false);

      RegisterDescriptor("Locals", false, true);
      RegisterDescriptor("Watches", false, true);

      RegisterDescriptor("Watches-2", false, true);
      RegisterDescriptor("Asddf", false, true);

      RegisterDescriptor("Threads", false, true);
      RegisterDescriptor("Breakpoints", false, true);

      RegisterDescriptor("CallStack", false, true);

      RegisterDescriptor("XXX", false, false);
      RegisterDescriptor("ZZZ", false, false);

      #region Actions
      ActionManager actionManager = ActionManager.Instance;

      // The data rule answers requests for TestActionGroup with the group AddAction last stored,
      // or null after RemoveAction.
      actionManager.AddDataRule(TestActionGroup, new DataRule(GetTestActionGroup));

      IExecutableAction removeTestAction = actionManager.CreateAction("WindowManagerTest.RemoveAction", new ActionPresentation("Remove action", null, true));

      IExecutableAction addAction = actionManager.CreateAction("WindowManagerTest.AddAction", new ActionPresentation("Add action", null, true));

      IExecutableAction inTabAction = actionManager.CreateAction("WindowManagerTest.InTabAction", new ActionPresentation("In Tab action", null, true));

      IExecutableAction showLocalsAction = actionManager.CreateAction("WindowManagerTest.ShowLocals", new ActionPresentation("Show Locals", null, true));
      IExecutableAction activateLocalsAction = actionManager.CreateAction("WindowManagerTest.ActivateLocals", new ActionPresentation("Activate Locals", null, true));

      IActionGroup mainMenu = (IActionGroup) actionManager.GetAction("MainMenu");
      // The main menu's last entry is taken as the group that receives the test actions.
      IActionGroup menu = (IActionGroup) mainMenu.GetAction(mainMenu.ActionCount - 1);
      menu.AddAction(addAction);
      ((IUpdatableAction) addAction).AddHandler(new AddActionsHandler());
      menu.AddAction(removeTestAction);
      menu.AddAction(inTabAction);
      menu.AddAction(showLocalsAction);
      menu.AddAction(activateLocalsAction);

      IExecutableAction modalForm = actionManager.CreateAction("WindowManagerTest.ModalForm", new ActionPresentation("Show modal", null, true));
      menu.AddAction(modalForm);

      actionManager.CreateToolBar(menu);
      #endregion
    }

    [System.Diagnostics.Conditional("TEST_WINDOW_MANAGER")] public static void RemoveTool()
    {
      // Removes the last tool in ourTools; the list only shrinks when that tool's ToolClosed event
      // fires. With an empty list the index is -1 and the ArrayList indexer throws.
      int pos = ourTools.Count - 1;
      WindowManagerImpl.Instance.RemoveTool((ToolBase)ourTools[pos]);
    }

    [System.Diagnostics.Conditional("TEST_WINDOW_MANAGER")] public static void RemoveTools()
    {
      // Walks from the end so that tools dropped from ourTools by ToolClosed during the loop do
      // not shift the entries still to be visited.
      for (int i = ourTools.Count - 1; i >= 0; i--)
      {
        WindowManagerImpl.Instance.RemoveTool((ToolBase)ourTools[i]);
      }
    }

    static private Object GetTestActionGroup(IDataContext dataContext)
    {
      return ourActionGroup;
    }

    /// <summary>
    /// Builds a group holding the split and tab actions, appends it to the main menu's last group
    /// and stores it for GetTestActionGroup and RemoveAction. A second call overwrites the stored
    /// group, so RemoveAction then removes only the second one.
    /// </summary>
    [System.Diagnostics.Conditional("TEST_WINDOW_MANAGER")] internal static void AddAction()
    {
      IActionGroup testActionGroup = ActionManager.Instance.CreateActionGroup("WindowManagerTest", new ActionPresentation("Window Manager Test", null, true), true);
      IExecutableAction splitAction = ActionManager.Instance.CreateAction("WindowManagerTest.Split", new ActionPresentation("Add by split", null, true));
      IExecutableAction tabAction = ActionManager.Instance.CreateAction("WindowManagerTest.Tab", new ActionPresentation("Add by tab", null, true));

      testActionGroup.AddAction(splitAction);
      testActionGroup.AddAction(tabAction);
      
      IActionGroup mainMenu = (IActionGroup) ActionManager.Instance.GetAction("MainMenu");
      IActionGroup menu = (IActionGroup) mainMenu.GetAction(mainMenu.ActionCount - 1);
      menu.AddAction(testActionGroup);
      ourActionGroup = testActionGroup;
    }

    /// <summary>
    /// Removes the stored group and clears the field; before any AddAction the stored group is
    /// null.
    /// </summary>
    [System.Diagnostics.Conditional("TEST_WINDOW_MANAGER")] internal static void RemoveAction()
    {
      ActionManager.Instance.RemoveAction(ourActionGroup);
      ourActionGroup = null;
    }

    /// <summary>
    /// Puts every tool but the last two into one floating Debug container, and the last two side by
    /// side in an editor tab area. The layouts name tools by id, so this expects all ten tools from
    /// RegisterTools to be present in registration order. With fewer than two tools the array size
    /// goes negative and the allocation throws.
    /// </summary>
    [System.Diagnostics.Conditional("TEST_WINDOW_MANAGER")] public static void AddTools()
    {
      ToolBase[] tools = (ToolBase[])ourTools.ToArray(typeof(ToolBase));
      ToolBase[] volatileTools = new ToolBase[tools.Length - 2];
      Array.Copy(tools, volatileTools, volatileTools.Length);
      ToolBase[] hostTools = new ToolBase[2];
      Array.Copy(tools, tools.Length-2, hostTools, 0, 2);


      TabbedLayout watches = new TabbedLayout(new SingleToolContentLayout("Locals"), new SingleToolContentLayout("Watches"), new SingleToolContentLayout("Watches-2"), new SingleToolContentLayout("Asddf"));
      TabbedLayout debug  = new TabbedLayout(new SingleToolContentLayout("Threads"), new SingleToolContentLayout("CallStack"));
      SingleToolContentLayout breakpoints = new SingleToolContentLayout("Breakpoints");

      // The three parts get weights 0.3, 0.4 and 0.3, which sum to 1; the editor area below gives
      // XXX and ZZZ 0.3 and 0.7.
      SplittedLayout splittedLayout = new SplittedLayout(true, new AbsoluteLayout[]{watches, breakpoints, debug}, new double[]{0.3, 0.4, 0.3});
      ContainerLayout containerLayout = new ContainerLayout("Debug", splittedLayout);
      FloatingLayout floatingLayout = new FloatingLayout(containerLayout, 0.7, new System.Drawing.Point(300, 300), new System.Drawing.Size(400, 300));
      WindowManagerImpl.Instance.AddTools(volatileTools, floatingLayout);

      SplittedLayout editorWindowsArea = new SplittedLayout(false, new AbsoluteLayout[]{new SingleToolContentLayout("XXX"), new SingleToolContentLayout("ZZZ")}, new double[]{0.3, 0.7});
      EditorTabLayout editorWindowsLayout = new EditorTabLayout(editorWindowsArea, 0.7, new System.Drawing.Point(100, 100), new System.Drawing.Size(300, 300));

      WindowManagerImpl.Instance.AddTools(hostTools, editorWindowsLayout);

    }

    [System.Diagnostics.Conditional("TEST_WINDOW_MANAGER")] public static void UnRegisterTools()
    {
    }

    /// <summary>
    /// Searches the tools still in ourTools by Id and returns the first match, or null.
    /// </summary>
    public static ToolBase GetTool(string s)
    {
      foreach(ToolBase tool in ourTools)
      {
        if (tool.Id == s)
        {
          return tool;
        }
      }

      return null;
    }

    /// <summary>
    /// Set by AddAction, cleared by RemoveAction and read by the TestActionGroup data rule.
    /// </summary>
    public static IActionGroup ourActionGroup = null;
    public static DataConstant TestActionGroup = new DataConstant(typeof(IActionGroup));
  }

  /// <summary>
  /// Writes the window manager's current layout as indented XML to a fixed file, the same one
  /// ReadLayoutActionHandler loads.
  /// </summary>
  [ActionHandlerAttribute(new string[] { "WindowManagerTest.DumpLayout" })]
  class DumpLayoutActionHandler : IActionHandler
  {
    #region IActionHandler Members

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(new System.IO.StreamWriter(@"c:\temp\-layout.xml"));
      writer.Formatting = System.Xml.Formatting.Indented;

      // The document only creates the root element; root is never appended to doc, and WriteTo
      // writes root with whatever WriteToXml put under it.
      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
      System.Xml.XmlElement root = doc.CreateElement("WindowManagerImpl");
      WindowManagerImpl.Instance.WriteToXml(root);
      root.WriteTo(writer);
      // Closing the XmlTextWriter also closes the StreamWriter beneath it, which flushes the file.
      writer.Close();      
    }

    #endregion
  }

  [ActionHandlerAttribute(new string[] { "WindowManagerTest.ReadLayout" })]
  class ReadLayoutActionHandler : IActionHandler
  {
    #region IActionHandler Members

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    // Loads the dumped file and hands its root element to the window manager.
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
      // With no XmlResolver, external resources referenced by the file are not fetched during
      // loading.
      doc.XmlResolver = null;
      using (System.IO.Stream stream = System.IO.File.OpenRead(@"c:\temp\-layout.xml"))
        doc.Load(stream);
      WindowManagerImpl.Instance.ReadFromXml(doc.DocumentElement);
    }

    #endregion
  }

  /// <summary>
  /// For each listed action id, shows the handler's id in a message box.
  /// </summary>
  [ActionHandlerAttribute(new string[]{"A1", "A2", "G1-A1", "G1-A2", "G2-A1", "G2-A2", "G3-A1", "G3-A2"})]
  class MessageBoxActionHandler : IActionHandler
  {
    private string myId;

    public MessageBoxActionHandler(string id)
    {
      myId = id;
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      System.Windows.Forms.MessageBox.Show(myId);
    }
  }

  /// <summary>
  /// Base for the add handlers, enabled only when the context yields a tool id. ourBefore and
  /// ourCount are static, so all instances and subclasses share them.
  /// </summary>
  abstract public class AddActionHandler : IActionHandler
  {
    public static bool ourBefore = true;
    public static int ourCount = 0;

    public abstract void Execute(IDataContext context, DelegateExecute nextExecute);
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      string toolId = (string)context.GetData(MyListBox.ToolIdConstant);
      return toolId != null;
    }

  }

  [ActionHandlerAttribute(new string[] { "WindowManagerTest.Split" })]
  public class AddBySplitAction : AddActionHandler
  {
    public override void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      string containerToolId = (string)context.GetData(MyListBox.ToolIdConstant);
      // ourCount++ gives each temporary tool a fresh id, temp0 on the first call and temp1 on the
      // next.
      string toolId = WindowManagerBase.Instance.RegisterTemporaryTool("temp" + ourCount++, WindowManagement.Controls.ToggleImageButton.GetImage(WindowManagement.Controls.ToggleImageButton.EImageIndex.IMG_PINNED));
      // The new tool is laid out next to the container's tool with ourBefore as the last argument.
      // ourBefore flips after each call, so consecutive splits pass true, false, true.
      NextSplitLayout layout = new NextSplitLayout(containerToolId, new SingleToolContentLayout(toolId), ourBefore);
      WindowManagerBase.Instance.AddTool(new ToolContent(toolId, true, null, new MyListBox(toolId)), layout);
      ourBefore = !ourBefore;
    }
  }
} // namespace WindowManagement.Test
