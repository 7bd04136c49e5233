/*
 * Builds and hands out a set of components described by an XML configuration.
 * LoadConfigurationFromXml takes the Configuration child of a node and finds the component list
 * under the subclass's ComponentTag. CreateComponents then instantiates each listed type and
 * registers it both by interface and by runtime type. A component is initialized only when first
 * fetched: GetComponent and GetComponents run Init and then ConfigureFromXml, and return null for
 * a component still in its own initialization, which breaks cycles. ReadFromXml and WriteToXml
 * give each externalizable component its own child of Configuration, and Dispose first initializes
 * anything not yet fetched before disposing it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using EnvDTE;
using System.Xml;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Component
{
	/// <summary>
	/// Container.
	/// </summary>
	public abstract class ComponentContainer : IComponentContainer
	{
		// ==================================================  Class members  ================================================== 
		const string COMPONENT_TAG					= "Component";
			const string COMPONENT_INTERFACE_TAG	= "interface";
			const string COMPONENT_IMPLEMENTATION_TAG = "implementation";
			const string COMPONENT_XML_TAG			= "tag";
			const string COMPONENT_XML_TAG_NAME_ATTR= "name";
		const string CONFIGURATION_TAG				= "Configuration";
		// ==================================================  Instance members  ================================================== 
		protected bool myComponentsInstantiated = false;
		/// <summary>
		/// Configuration element from the last LoadConfigurationFromXml; while it is null,
		/// GetConfigElementForComponent returns null for every component.
		/// </summary>
		XmlElement myConfigElement;
		/// <summary>
		/// Components whose initialization has been attempted; a component is added even when Init
		/// or configuration threw, so it is never retried.
		/// </summary>
		Hashtable myInitializedComponents = new Hashtable();
		/// <summary>
		/// Maps the listed implementation type to the tag name from its Component entry;
		/// GetConfigElementForComponent looks it up with component.GetType().
		/// </summary>
		Hashtable myComponentImplToXmlTagMap = new Hashtable();
		/// <summary>
		/// Components whose Init is running; lets GetComponent return null instead of re-entering a
		/// component that is requested, directly or through others, from its own initialization.
		/// </summary>
		Hashtable myInitializingComponents = new Hashtable();
		/// <summary>
		/// Registrations by interface type, used by GetComponent; entries without an interface
		/// element are absent here.
		/// </summary>
		SingletonInstanceCollection myInterfaceComponents = new SingletonInstanceCollection();
		/// <summary>
		/// Registrations by runtime type; this is the set that GetComponents, the XML read and
		/// write methods and Dispose enumerate.
		/// </summary>
		SingletonInstanceCollection myImplComponents = new SingletonInstanceCollection();


		// ==================================================  Public members  ================================================== 
		protected ComponentContainer() {}
		// Xml 
		public abstract void ReadFromXml();
		public abstract void WriteToXml();
		/// <summary>
		/// Hands each externalizable component the child of configElement named by its TagName; a
		/// failure in one component is logged and the rest are still read.
		/// </summary>
		void ReadFromXml(XmlElement configElement)
		{
			foreach(IComponent component in myImplComponents)
				try
				{
					IXmlExternalizableComponent ext = component as IXmlExternalizableComponent;
					if (ext != null)
					{
						// Read data
						XmlElement _element = XmlUtil.SelectElement(configElement, ext.TagName);
						ext.ReadFromXml(_element);
					}
				}
				catch(Exception exc)
				{
					Logger.LogException(exc);
				}
		}
		/// <summary>
		/// Creates one child element per externalizable component under configElement and lets the
		/// component fill it; failures are logged per component.
		/// </summary>
		void WriteToXml(XmlDocument document, XmlElement configElement)
		{
			foreach(IComponent component in myImplComponents)
				try
				{
					IXmlExternalizableComponent ext = component as IXmlExternalizableComponent;
					if (ext != null)
					{
						// Write data
						XmlElement _element = XmlUtil.CreateElement(document, configElement, ext.TagName);
						ext.WriteToXml(document, _element);
					}
				}
				catch(Exception exc)
				{
					Logger.LogException(exc);
				}
		}



		// Components 
		protected abstract string ComponentTag {get;}
		/// <summary>
		/// Parameter type of the constructor CreateComponents looks for first; the container passes
		/// itself as that argument.
		/// </summary>
		protected abstract Type ExactContainerInterfaceType {get;}
		/// <summary>
		/// Creates components according to xml config.
		/// </summary>
		/// <param name="allComponentsElement"></param>
		void CreateComponents(XmlElement allComponentsElement)
		{
			// Now read config 
			XmlNodeList _componentNodes = allComponentsElement.SelectNodes(COMPONENT_TAG);
			// Any exception while processing one entry, including a duplicate implementation type
			// in the tag map, silently skips only that entry.
			foreach(XmlElement _componentElement in _componentNodes)
			{
				try
				{
					XmlElement _interfaceElement = XmlUtil.SelectElement(_componentElement, COMPONENT_INTERFACE_TAG);
					XmlElement _implementationElement = XmlUtil.SelectElement(_componentElement, COMPONENT_IMPLEMENTATION_TAG);
					XmlElement _xmlTagElement				= XmlUtil.SelectElement(_componentElement, COMPONENT_XML_TAG);

					Type _interface				= _interfaceElement != null			? ReflectionUtil.GetType(_interfaceElement)		: null;
					Type _impl					= _implementationElement != null	? ReflectionUtil.GetType(_implementationElement)	: null;
					// With no implementation element the interface type itself is instantiated;
					// with neither element _impl is null, IsAssignableFrom returns false and the
					// entry is skipped.
					if (_implementationElement == null)
						_impl = _interface;
					if (!typeof(IComponent).IsAssignableFrom(_impl)) continue;

					// Store tag
					if (_xmlTagElement != null)
						myComponentImplToXmlTagMap.Add(_impl, _xmlTagElement.GetAttribute(COMPONENT_XML_TAG_NAME_ATTR));

					// Prefers a constructor, public or not, taking exactly the container
					// interface, so the component can keep a reference to the container; otherwise
					// it falls back to ReflectionUtil.CreateInstance.
					ConstructorInfo _constuctor = _impl.GetConstructor(
						BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
						null, new Type[] {ExactContainerInterfaceType}, null);
					IComponent _component = null;
					if (_constuctor != null)
						_component = (IComponent)_constuctor.Invoke(new object[] {this});
					
					if (_component == null)
						_component = (IComponent)ReflectionUtil.CreateInstance(_impl);
					if (_component != null)
						SetInstance(_interface, _component);
					else
						Logger.Assert(false);
				}
				catch(Exception)
				{
				}
			}
			// Set once the loop ends, even if entries were skipped; GetComponent asserts on it, so
			// components must not be fetched from constructors run during this loop.
			myComponentsInstantiated = true;
		}


		/// <summary>
		/// Runs Init and then, for IXmlConfigurable components, ConfigureFromXml with the element
		/// from GetConfigElementForComponent. While this runs the component sits in
		/// myInitializingComponents, and the finally block moves it to myInitializedComponents
		/// whatever happens.
		/// </summary>
		void InitializeComponent(IComponent component)
		{
			if (!myInitializedComponents.ContainsKey(component))
			{
				myInitializingComponents.Add(component, true);
				try
				{
					component.Init();
					IXmlConfigurable config = component as IXmlConfigurable;
					if (config != null) 
						config.ConfigureFromXml(GetConfigElementForComponent(component));
				}
				catch(Exception e)
				{
					Logger.LogException(e);
				}
				finally
				{
					myInitializedComponents.Add(component, true);
					myInitializingComponents.Remove(component);
				}
			}
		}

		/// <summary>
		/// Returns the Configuration child named by the component's registered tag, or else the
		/// root of the resource file named tag plus ".xml"; for tag Foo it tries element Foo, then
		/// Foo.xml. Returns null when no tag was given, no configuration was loaded or loading
		/// failed.
		/// </summary>
		public XmlElement GetConfigElementForComponent(IComponent component)
		{
			string tagName = (string)myComponentImplToXmlTagMap[component.GetType()];
			XmlElement configElement = null;
			if (tagName != null && myConfigElement != null)
			{
				configElement = XmlUtil.SelectElement(myConfigElement, tagName);
				if (configElement == null)
				{
					try
					{
						Stream stream = Resources.ResourceLoader.GetFileAsStream(tagName + ".xml");
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(stream);
						configElement = xmlDocument.DocumentElement;
					}
					catch(Exception e)
					{
						Logger.LogException(e);
					}
				}
			}
			return configElement;
		}

		/// <summary>
		/// A missing Configuration child logs an error and returns before any component is created,
		/// so myComponentsInstantiated stays false. With initializeAfterLoad, GetComponents
		/// initializes every component right away instead of on first use.
		/// </summary>
		protected void LoadConfigurationFromXml(XmlNode parentElement, bool initializeAfterLoad)
		{
			myConfigElement = parentElement.SelectSingleNode(CONFIGURATION_TAG) as XmlElement;
			if (myConfigElement == null) 
			{
				Logger.LogError("Invalid configuration file");
				return;
			}
			XmlElement _componentsElement = XmlUtil.SelectElement(myConfigElement, ComponentTag);
			CreateComponents(_componentsElement);
			if (initializeAfterLoad)
				 GetComponents();
		}
		public void InitializeComponentsFromXml(XmlNode parentNode)
		{
			LoadConfigurationFromXml(parentNode, true);
		}

		/// <summary>
		/// A null document passes a null element to the per-component reader; any exception
		/// escaping it is swallowed.
		/// </summary>
		protected void ReadFromXml(XmlDocument xmlDoc)
		{
			try
			{
				XmlElement _configElement = xmlDoc == null ? null : xmlDoc.SelectSingleNode(CONFIGURATION_TAG) as XmlElement;
				this.ReadFromXml(_configElement);
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// Appends Configuration as the document element, so xmlDoc must not already have one;
		/// otherwise AppendChild throws and the write is silently skipped.
		/// </summary>
		protected void WriteToXml(XmlDocument xmlDoc)
		{
			try
			{
				XmlElement _configElement = xmlDoc.CreateElement(CONFIGURATION_TAG);
				xmlDoc.AppendChild(_configElement);
				this.WriteToXml(xmlDoc, _configElement);
			}
			catch(Exception)
			{
			}
		}
		// Life cycle 
		void DisposeComponents()
		{
			// GetComponents initializes any component not yet fetched before it is disposed; one
			// failing Dispose is logged and does not stop the others.
			foreach(IComponent component in GetComponents())
				try
				{
					component.Dispose();
				}
				catch(Exception e)
				{
					Logger.LogException(e);
				}
		}
		// ==================================================  Components management  ================================================== 
		public IComponent GetComponent(Type componentInterfaceType)
		{
			// The monitor is reentrant, so a component's Init may call GetComponent on the same
			// thread while this lock is held.
			lock(this)
			{
				Logger.Assert(myComponentsInstantiated, "Cannot access components before instantiation of all components. E.g. in constructor of a component, use Init() method instead.");
				// Null both for an unknown interface and for a component still in its own
				// initialization.
				IComponent component = myInterfaceComponents.GetInstance(componentInterfaceType) as IComponent;
				if (component != null)
					if (!myInitializingComponents.ContainsKey(component)) 
						InitializeComponent(component);
					else
						return null;
				return component;
			}
		}
		/// <summary>
		/// Same lazy initialization as GetComponent, keyed by runtime type; used by both
		/// GetComponents overloads.
		/// </summary>
		IComponent GetComponentByImplType(Type implType)
		{
			lock(this)
			{
				IComponent component = myImplComponents.GetInstance(implType) as IComponent;
				if (component != null)
					if (!myInitializingComponents.ContainsKey(component)) 
						InitializeComponent(component);
					else
						return null;
				return component;
			}
		}

		/// <summary>
		/// Returns the registered instance without locking or initializing it.
		/// </summary>
		IComponent GetComponentUnsafe(Type implType)
		{
			return (IComponent)(myImplComponents.GetInstance(implType));
		}

		public IComponent[] GetComponents()
		{
			ArrayList componentList = new ArrayList();
			foreach(Type implType in myImplComponents.GetTypes())
			{
				IComponent component = GetComponentByImplType(implType);
				componentList.Add(component);
			}
			return (IComponent[])componentList.ToArray(typeof(IComponent));
		}
		/// <summary>
		/// Collects and initializes the components whose runtime type is assignable to type; an
		/// entry may be null when that component is still initializing.
		/// </summary>
		public IComponent[] GetComponents(Type type)
		{
			ArrayList componentList = new ArrayList();
			foreach(Type implType in myImplComponents.GetTypes())
			{
				if (type.IsAssignableFrom(implType)) 
				{
					IComponent component = GetComponentByImplType(implType);
					componentList.Add(component);
				}
			}
			{
				// If type derives from IComponent, the array is created with that element type, so
				// a caller can cast the result to an array of that type; otherwise it is
				// IComponent[].
				Type arrType = typeof(IComponent);
				if (arrType.IsAssignableFrom(type))
					arrType = type;
				return (IComponent[])componentList.ToArray(arrType);
			}
		}

		protected IComponent[] GetComponentsUnsafe()
		{
			ArrayList componentList = new ArrayList();
			foreach(Type implType in myImplComponents.GetTypes())
			{
				IComponent component = GetComponentUnsafe(implType);
				componentList.Add(component);
			}
			return (IComponent[])componentList.ToArray(typeof(IComponent));
		}


		/// <summary>
		/// Changes instance by interface.
		/// </summary>
		/// <param name="interfaceType"></param>
		/// <param name="component"></param>
		protected void SetInstance(Type interfaceType, IComponent component)
		{
			// A component registered without an interface type is reachable only through its
			// runtime type.
			if (interfaceType != null) 
				myInterfaceComponents.SetInstance(interfaceType, component);
			myImplComponents.SetInstance(component.GetType(), component);
		}

		public virtual void Dispose()
		{
			DisposeComponents();

		}
	}
}
