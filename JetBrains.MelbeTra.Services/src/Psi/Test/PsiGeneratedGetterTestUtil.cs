using System;
using System.Collections;
using System.Reflection;
using JetBrains.MelbeTra.Psi;

/// <summary>
/// Dumps a C# tree through its typed getters: every node prints one line (see PsiGetterTestUtil),
/// then each getter of its node interfaces that returns a node or an array of nodes is followed,
/// one level deeper, with the getter name as the caller. The getters of one node are taken in name
/// order so the dump does not depend on metadata order. Nodes already printed are printed again
/// as "visited:" but not entered a second time.
/// </summary>
public class PsiGeneratedGetterTestUtil : PsiGetterTestUtil
{
    public static void TestFileNode(int level, IFileNode param, string caller)
    {
        TestNode(level, param, caller);
    }

    public static void TestNode(int level, ITreeNode param, string caller)
    {
        bool enter = CanVisitFurther(param);
        VisitElement(level, param, caller);
        if (!enter)
            return;

        foreach (PropertyInfo property in GetNodeGetters(param.GetType()))
        {
            object value;
            try
            {
                value = property.GetValue(param, null);
            }
            catch (TargetInvocationException e)
            {
                writer.WriteLine(new string(' ', (level + 1) * 2) + property.Name + ":<" + e.InnerException.GetType().Name + ">");
                continue;
            }
            if (value is ITreeNode)
                TestNode(level + 1, (ITreeNode) value, property.Name);
            else if (value is ITreeNode[])
            {
                foreach (ITreeNode node in (ITreeNode[]) value)
                    TestNode(level + 1, node, property.Name);
            }
            else if (value == null && typeof(ITreeNode).IsAssignableFrom(property.PropertyType))
                TestNode(level + 1, null, property.Name);
        }
    }

    private static Hashtable ourGetters = new Hashtable();

    /// <summary>
    /// The parameterless public getters of the node class and of the node interfaces (names ending
    /// in "Node") it implements that return nodes, without navigation up (Parent, Containing...)
    /// or along the raw child list (FirstChild, siblings).
    /// </summary>
    private static PropertyInfo[] GetNodeGetters(Type type)
    {
        lock (ourGetters)
        {
            PropertyInfo[] result = (PropertyInfo[]) ourGetters[type];
            if (result != null)
                return result;
            SortedList byName = new SortedList();
            ArrayList sources = new ArrayList();
            sources.Add(type);
            foreach (Type iface in type.GetInterfaces())
                if (iface.Name.EndsWith("Node") && iface != typeof(ITreeNode))
                    sources.Add(iface);
            foreach (Type source in sources)
            {
                PropertyInfo[] properties = source.IsInterface ? source.GetProperties() : source.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (PropertyInfo property in properties)
                {
                    if (property.GetIndexParameters().Length != 0 || byName.ContainsKey(property.Name))
                        continue;
                    Type propertyType = property.PropertyType;
                    if (!typeof(ITreeNode).IsAssignableFrom(propertyType) && !(propertyType.IsArray && typeof(ITreeNode).IsAssignableFrom(propertyType.GetElementType())))
                        continue;
                    if (property.Name == "Parent" || property.Name.StartsWith("Containing") || property.Name.EndsWith("Internal")
                        || property.Name == "FirstChild" || property.Name == "LastChild" || property.Name == "NextSibling" || property.Name == "PrevSibling")
                        continue;
                    byName.Add(property.Name, property);
                }
            }
            result = new PropertyInfo[byName.Count];
            byName.Values.CopyTo(result, 0);
            ourGetters[type] = result;
            return result;
        }
    }
}
