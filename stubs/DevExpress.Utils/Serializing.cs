// Stand-in for DevExpress.Utils.Serializing of the third-party DevExpress.Utils library: layout
// serialization of the properties marked [XtraSerializableProperty], by reflection, to XML
// (file or stream) or to the registry.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using DevExpress.Utils.Serializing.Helpers;

namespace DevExpress.Utils.Serializing {
	public enum XtraSerializationVisibility { Hidden, Visible, Content, Collection, Reference }
	[Flags]
	public enum XtraSerializationFlags { None = 0, DefaultValue = 1, Cloneable = 2, UseAssign = 4 }

	[AttributeUsage(AttributeTargets.Property)]
	public class XtraSerializablePropertyAttribute : Attribute {
		XtraSerializationVisibility visibility;
		XtraSerializationFlags flags;
		bool useCreateItem, useFindItem;
		public XtraSerializablePropertyAttribute() : this(XtraSerializationVisibility.Visible) { }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility) { this.visibility = visibility; }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility, XtraSerializationFlags flags) { this.visibility = visibility; this.flags = flags; }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility, bool useCreateItem) { this.visibility = visibility; this.useCreateItem = useCreateItem; }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility, bool useCreateItem, bool useFindItem) { this.visibility = visibility; this.useCreateItem = useCreateItem; this.useFindItem = useFindItem; }
		public XtraSerializablePropertyAttribute(bool useFindItem) : this(XtraSerializationVisibility.Visible) { this.useFindItem = useFindItem; }
		public XtraSerializablePropertyAttribute(bool isCollection, bool useCreateItem, bool useFindItem)
			: this(isCollection ? XtraSerializationVisibility.Collection : XtraSerializationVisibility.Visible, useCreateItem, useFindItem) { }
		public XtraSerializationVisibility Visibility { get { return visibility; } }
		public XtraSerializationFlags Flags { get { return flags; } }
		public bool UseCreateItem { get { return useCreateItem; } }
		public bool UseFindItem { get { return useFindItem; } }
	}

	public interface IXtraSerializable {
		void OnStartSerializing();
		void OnEndSerializing();
		void OnStartDeserializing(LayoutAllowEventArgs e);
		void OnEndDeserializing(string restoredVersion);
	}
	public interface IXtraSerializableLayout { string LayoutVersion { get; } }

	public class XtraItemEventArgs : EventArgs {
		XtraPropertyInfo item; object owner, collection; int index;
		public XtraItemEventArgs(object owner, object collection, XtraPropertyInfo item) : this(owner, collection, item, -1) { }
		public XtraItemEventArgs(object owner, object collection, XtraPropertyInfo item, int index) { this.owner = owner; this.collection = collection; this.item = item; this.index = index; }
		public XtraPropertyInfo Item { get { return item; } }
		public object Owner { get { return owner; } }
		public object Collection { get { return collection; } }
		public int Index { get { return index; } }
	}

	/// <summary>Walks an object's serializable properties into a tree of XtraPropertyInfo and back.</summary>
	public abstract class XtraSerializer {
		public const string VersionName = "LayoutVersion";
		public void SerializeObject(object obj, string path, string appName) { Write(Collect(obj), path, appName); }
		public void SerializeObject(object obj, Stream stream, string appName) { Write(Collect(obj), stream, appName); }
		public void DeserializeObject(object obj, string path, string appName) { Apply(obj, Read(path, appName)); }
		public void DeserializeObject(object obj, Stream stream, string appName) { Apply(obj, Read(stream, appName)); }
		protected abstract void Write(XtraPropertyInfoCollection props, string path, string appName);
		protected virtual void Write(XtraPropertyInfoCollection props, Stream stream, string appName) { throw new NotSupportedException(); }
		protected abstract XtraPropertyInfoCollection Read(string path, string appName);
		protected virtual XtraPropertyInfoCollection Read(Stream stream, string appName) { throw new NotSupportedException(); }

		static IEnumerable SerializableProperties(object obj) {
			ArrayList list = new ArrayList();
			foreach(PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
				if(p.GetIndexParameters().Length != 0) continue;
				object[] attrs = p.GetCustomAttributes(typeof(XtraSerializablePropertyAttribute), true);
				if(attrs.Length == 0) continue;
				if(((XtraSerializablePropertyAttribute)attrs[0]).Visibility == XtraSerializationVisibility.Hidden) continue;
				list.Add(new object[] { p, attrs[0] });
			}
			return list;
		}
		protected virtual XtraPropertyInfoCollection Collect(object obj) {
			IXtraSerializable ser = obj as IXtraSerializable;
			if(ser != null) ser.OnStartSerializing();
			try {
				XtraPropertyInfoCollection props = CollectCore(obj);
				IXtraSerializableLayout layout = obj as IXtraSerializableLayout;
				if(layout != null) props.Add(new XtraPropertyInfo(VersionName, typeof(string), layout.LayoutVersion));
				return props;
			}
			finally { if(ser != null) ser.OnEndSerializing(); }
		}
		XtraPropertyInfoCollection CollectCore(object obj) {
			XtraPropertyInfoCollection props = new XtraPropertyInfoCollection();
			foreach(object[] pa in SerializableProperties(obj)) {
				PropertyInfo p = (PropertyInfo)pa[0];
				XtraSerializablePropertyAttribute a = (XtraSerializablePropertyAttribute)pa[1];
				object value = p.GetValue(obj, null);
				if(a.Visibility == XtraSerializationVisibility.Content) {
					if(value == null) continue;
					XtraPropertyInfo info = new XtraPropertyInfo(p.Name, p.PropertyType, null, true);
					info.ChildProperties.AddRange(CollectCore(value));
					props.Add(info);
				}
				else if(a.Visibility == XtraSerializationVisibility.Collection) {
					XtraPropertyInfo info = new XtraPropertyInfo(p.Name, p.PropertyType, null, true);
					int i = 0;
					if(value is IEnumerable) foreach(object item in (IEnumerable)value) {
						XtraPropertyInfo itemInfo = new XtraPropertyInfo("Item" + (++i), item.GetType(), null, true);
						itemInfo.ChildProperties.AddRange(CollectCore(item));
						info.ChildProperties.Add(itemInfo);
					}
					props.Add(info);
				}
				else if(p.CanWrite) {
					props.Add(new XtraPropertyInfo(p.Name, p.PropertyType, value));
				}
			}
			return props;
		}
		protected virtual void Apply(object obj, XtraPropertyInfoCollection props) {
			if(props == null) return;
			IXtraSerializable ser = obj as IXtraSerializable;
			XtraPropertyInfo version = props[VersionName];
			if(ser != null) {
				LayoutAllowEventArgs e = new LayoutAllowEventArgs(version == null ? string.Empty : Convert.ToString(version.Value));
				ser.OnStartDeserializing(e);
				if(!e.Allow) return;
			}
			try { ApplyCore(obj, props); }
			finally { if(ser != null) ser.OnEndDeserializing(version == null ? string.Empty : Convert.ToString(version.Value)); }
		}
		void ApplyCore(object obj, XtraPropertyInfoCollection props) {
			foreach(object[] pa in SerializableProperties(obj)) {
				PropertyInfo p = (PropertyInfo)pa[0];
				XtraSerializablePropertyAttribute a = (XtraSerializablePropertyAttribute)pa[1];
				XtraPropertyInfo info = props[p.Name];
				if(info == null) continue;
				if(a.Visibility == XtraSerializationVisibility.Content) {
					object value = p.GetValue(obj, null);
					if(value != null) ApplyCore(value, info.ChildProperties);
				}
				else if(a.Visibility == XtraSerializationVisibility.Collection) {
					ApplyCollection(obj, p.Name, p.GetValue(obj, null), info);
				}
				else if(p.CanWrite) {
					try { p.SetValue(obj, ConvertValue(info.Value, p.PropertyType), null); }
					catch(Exception) { }
				}
			}
		}
		/// <summary>
		/// This stub tries XtraFind and then XtraCreate by name for every collection item, and
		/// never reads the attribute's UseFindItem, UseCreateItem or Flags. The library calls those
		/// methods only when the attribute asks for them.
		/// </summary>
		void ApplyCollection(object owner, string name, object collection, XtraPropertyInfo info) {
			Invoke(owner, "XtraClear" + name, new XtraItemEventArgs(owner, collection, info));
			int index = 0;
			foreach(XtraPropertyInfo itemInfo in info.ChildProperties) {
				XtraItemEventArgs e = new XtraItemEventArgs(owner, collection, itemInfo, index++);
				object item = Invoke(owner, "XtraFind" + name + "Item", e);
				if(item == null) item = Invoke(owner, "XtraCreate" + name + "Item", e);
				if(item != null) ApplyCore(item, itemInfo.ChildProperties);
			}
		}
		static object Invoke(object owner, string method, XtraItemEventArgs e) {
			MethodInfo m = owner.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(XtraItemEventArgs) }, null);
			return m == null ? null : m.Invoke(owner, new object[] { e });
		}
		protected static object ConvertValue(object value, Type type) {
			if(value == null || type.IsInstanceOfType(value)) return value;
			string s = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			if(type == typeof(object)) return s;
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(s);
		}
		protected static string ToText(object value) {
			if(value == null) return null;
			return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
		}
	}

	/// <summary>Writes the layout as XML: one &lt;property name=".."&gt; element per property, nested for content and collections.</summary>
	public class XmlXtraSerializer : XtraSerializer {
		protected override void Write(XtraPropertyInfoCollection props, string path, string appName) {
			using(FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write)) Write(props, fs, appName);
		}
		protected override void Write(XtraPropertyInfoCollection props, Stream stream, string appName) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("XtraSerializer");
			root.SetAttribute("application", appName);
			doc.AppendChild(root);
			WriteProps(doc, root, props);
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true; settings.CloseOutput = false;
			using(XmlWriter w = XmlWriter.Create(stream, settings)) doc.Save(w);
		}
		static void WriteProps(XmlDocument doc, XmlElement parent, XtraPropertyInfoCollection props) {
			foreach(XtraPropertyInfo p in props) {
				XmlElement e = doc.CreateElement("property");
				e.SetAttribute("name", p.Name);
				if(p.IsKey) { e.SetAttribute("iskey", "true"); WriteProps(doc, e, p.ChildProperties); }
				else if(p.Value == null) e.SetAttribute("isnull", "true");
				else e.InnerText = ToText(p.Value);
				parent.AppendChild(e);
			}
		}
		protected override XtraPropertyInfoCollection Read(string path, string appName) {
			using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read)) return Read(fs, appName);
		}
		protected override XtraPropertyInfoCollection Read(Stream stream, string appName) {
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			return ReadProps(doc.DocumentElement);
		}
		static XtraPropertyInfoCollection ReadProps(XmlElement parent) {
			XtraPropertyInfoCollection props = new XtraPropertyInfoCollection();
			foreach(XmlNode n in parent.ChildNodes) {
				XmlElement e = n as XmlElement;
				if(e == null || e.Name != "property") continue;
				string name = e.GetAttribute("name");
				if(e.GetAttribute("iskey") == "true") {
					XtraPropertyInfo info = new XtraPropertyInfo(name, typeof(object), null, true);
					info.ChildProperties.AddRange(ReadProps(e));
					props.Add(info);
				}
				else props.Add(new XtraPropertyInfo(name, typeof(string), e.GetAttribute("isnull") == "true" ? null : e.InnerText));
			}
			return props;
		}
	}

	/// <summary>Writes the layout under a registry key (HKEY_CURRENT_USER when the path names no hive): one subkey per content/collection.</summary>
	public class RegistryXtraSerializer : XtraSerializer {
		static Microsoft.Win32.RegistryKey Open(string path, bool write) {
			Microsoft.Win32.RegistryKey hive = Microsoft.Win32.Registry.CurrentUser;
			string p = path;
			if(p.StartsWith("HKEY_LOCAL_MACHINE\\")) { hive = Microsoft.Win32.Registry.LocalMachine; p = p.Substring(19); }
			else if(p.StartsWith("HKEY_CURRENT_USER\\")) p = p.Substring(18);
			return write ? hive.CreateSubKey(p) : hive.OpenSubKey(p);
		}
		protected override void Write(XtraPropertyInfoCollection props, string path, string appName) {
			using(Microsoft.Win32.RegistryKey key = Open(path, true)) WriteProps(key, props);
		}
		static void WriteProps(Microsoft.Win32.RegistryKey key, XtraPropertyInfoCollection props) {
			foreach(XtraPropertyInfo p in props) {
				if(p.IsKey) {
					try { key.DeleteSubKeyTree(p.Name); } catch(ArgumentException) { }
					using(Microsoft.Win32.RegistryKey sub = key.CreateSubKey(p.Name)) WriteProps(sub, p.ChildProperties);
				}
				else if(p.Value != null) key.SetValue(p.Name, ToText(p.Value));
			}
		}
		protected override XtraPropertyInfoCollection Read(string path, string appName) {
			using(Microsoft.Win32.RegistryKey key = Open(path, false)) return key == null ? null : ReadProps(key);
		}
		static XtraPropertyInfoCollection ReadProps(Microsoft.Win32.RegistryKey key) {
			XtraPropertyInfoCollection props = new XtraPropertyInfoCollection();
			foreach(string name in key.GetValueNames()) props.Add(new XtraPropertyInfo(name, typeof(string), key.GetValue(name)));
			string[] subs = key.GetSubKeyNames();
			Array.Sort(subs, new ItemNameComparer());
			foreach(string name in subs) {
				XtraPropertyInfo info = new XtraPropertyInfo(name, typeof(object), null, true);
				using(Microsoft.Win32.RegistryKey sub = key.OpenSubKey(name)) info.ChildProperties.AddRange(ReadProps(sub));
				props.Add(info);
			}
			return props;
		}
		class ItemNameComparer : IComparer {
			static int Num(string s) { int n; return s.StartsWith("Item", StringComparison.OrdinalIgnoreCase) && int.TryParse(s.Substring(4), out n) ? n : -1; }
			public int Compare(object x, object y) {
				int a = Num((string)x), b = Num((string)y);
				if(a >= 0 && b >= 0) return a.CompareTo(b);
				return string.CompareOrdinal((string)x, (string)y);
			}
		}
	}
}

namespace DevExpress.Utils.Serializing.Helpers {
	public class XtraPropertyInfo {
		string name; Type propertyType; object value; bool isKey;
		XtraPropertyInfoCollection childProperties;
		public XtraPropertyInfo(string name, Type propertyType, object value) : this(name, propertyType, value, false) { }
		public XtraPropertyInfo(string name, Type propertyType, object value, bool isKey) {
			this.name = name; this.propertyType = propertyType; this.value = value; this.isKey = isKey;
			if(isKey) childProperties = new XtraPropertyInfoCollection();
		}
		public string Name { get { return name; } }
		public Type PropertyType { get { return propertyType; } }
		public object Value { get { return value; } set { this.value = value; } }
		public bool IsKey { get { return isKey; } }
		public XtraPropertyInfoCollection ChildProperties { get { return childProperties; } }
	}
	public class XtraPropertyInfoCollection : CollectionBase {
		public XtraPropertyInfo this[int index] { get { return (XtraPropertyInfo)List[index]; } }
		public XtraPropertyInfo this[string name] {
			get {
				foreach(XtraPropertyInfo p in List) if(p.Name == name) return p;
				// Registry key and value names keep no case.
				foreach(XtraPropertyInfo p in List) if(string.Compare(p.Name, name, StringComparison.OrdinalIgnoreCase) == 0) return p;
				return null;
			}
		}
		public int Add(XtraPropertyInfo info) { return List.Add(info); }
		public void AddRange(XtraPropertyInfoCollection infos) { foreach(XtraPropertyInfo p in infos) Add(p); }
	}
}
