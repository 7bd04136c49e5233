/*
 * Builds, looks up, configures and disposes a set of singleton components. Components come either
 * from types marked with the container's attributes, which a shared static cache collects from the
 * shell's type loading, or from Component entries in an XML configuration. InitializeComponents
 * registers the container with the cache, and the cache calls ComponentsLoaded straight away and
 * again on later type loads; that creates instances through CreateComponent and SetInstance, then
 * GetComponents initializes each one. Initialization is lazy per component: the first lookup
 * configures it from XML, reads its externalized data, upgrades old data, then calls Init. Dispose
 * disposes every component and unregisters from the cache.
 */
namespace JetBrains.MelbeTra.Component
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Xml;
	using JetBrains.MelbeTra.Shell;
	using JetBrains.MelbeTra.Util;
	using JetBrains.MelbeTra.Util.DataStructures;

	/// <summary>
	/// Keeps two singleton maps: one keyed by interface type and one keyed by the runtime
	/// implementation type. Every created component is in the implementation map; only those with
	/// an interface type are also in the interface map. Lookups lock on the container itself.
	/// </summary>
	public abstract class ComponentContainer : UserDataHolder, IComponentContainer, IComponentLoadingHandler
	{
		/// <summary>
		/// Lifecycle, in declared order. ComponentsLoaded accepts only INSTANTIATING_COMPONENTS,
		/// for the first load, or INITIALIZED, for later type loads. GetComponent needs at least
		/// COMPONENTS_INSTANTIATED unless myComponentsInstantiated is set.
		/// </summary>
		private enum State
		{
			INITIAL,
			INSTANTIATING_COMPONENTS,
			COMPONENTS_INSTANTIATED,
			INITIALIZED,
			DISPOSING,
			DISPOSED
		}

		/// <summary>
		/// Shared by every container, so containers with the same attribute types, assembly and shell
		/// reuse one descriptor list and one type-loading registration.
		/// </summary>
		private static ComponentDescriptorsCache ourComponentDescriptorsCache = new ComponentDescriptorsCache();

		/// <summary>
		/// Part of the cache key, and the first place LoadConfiguration looks for a component's XML
		/// resource.
		/// </summary>
		private readonly Assembly myConfigurationAssembly;

		private State myState = State.INITIAL;

		// When this is FALSE, we delegate to myInitializedComponents, 
		// when TRUE - skip it
		private bool myAllComponentsInitialized;
		/// <summary>
		/// The component whose InitializeComponent is running now. It is saved and restored around
		/// nested initializations, so the code can tell a component asking for itself from a cycle
		/// through another component.
		/// </summary>
		private IComponent myCurrentInitializingComponent;

		// Initialization data
		private Util.HashSet<IComponent> myInitializedComponents = new Util.HashSet<IComponent>();
		/// <summary>
		/// Components whose initialization has started and not yet finished, used to detect
		/// re-entry.
		/// </summary>
		private Util.HashSet<IComponent> myInitializingComponents = new Util.HashSet<IComponent>();

		/// <summary>
		/// Interface type to instance; only components created with a non-null interface type
		/// appear here.
		/// </summary>
		private SingletonInstanceCollection myInterfaceComponents = new SingletonInstanceCollection();
		/// <summary>
		/// Runtime implementation type to instance; holds every created component.
		/// </summary>
		private SingletonInstanceCollection myImplComponents = new SingletonInstanceCollection();
		/// <summary>
		/// The map from the last ComponentsLoaded call; it gives each attributed component its XML
		/// configuration element. It stays null for containers filled only from XML.
		/// </summary>
		private Dictionary2<Type, ComponentDescriptor> myImplTypeToComponentDescriptorMap;
		/// <summary>
		/// Tag name to the element holding a component's current externalized data.
		/// </summary>
		protected Hashtable myComponentToExternalizedDataMap = new Hashtable();
		/// <summary>
		/// Tag name to older externalized data; UpgradeComponent runs only while this map is
		/// non-empty.
		/// </summary>
		protected Hashtable myOldComponentToExternalizedDataMap = new Hashtable();

		protected ComponentContainer(Assembly configurationAssembly)
		{
			myConfigurationAssembly = configurationAssembly;
		}

		/// <summary>
		/// For containers whose components come from an XML configuration or are set by the
		/// subclass itself; they set myComponentsInstantiated when all are in place.
		/// </summary>
		protected ComponentContainer()
		{
		}

		/// <summary>
		/// Set once XML-listed components exist; it lets GetComponent and Dispose pass their
		/// asserts without the state machine.
		/// </summary>
		protected bool myComponentsInstantiated;
		/// <summary>
		/// The Configuration element from the last LoadConfigurationFromXml call;
		/// GetConfigElementForComponent searches it.
		/// </summary>
		private XmlElement myConfigElement;
		/// <summary>
		/// Implementation type to the name attribute of its tag element, filled while XML
		/// configuration is loaded.
		/// </summary>
		private Hashtable myComponentImplToXmlTagMap = new Hashtable();

		/// <summary>
		/// Name of the element under Configuration that lists the components of an XML-configured
		/// container.
		/// </summary>
		protected virtual string ComponentTag
		{
			// Null by default, so a subclass that loads XML configuration must override this.
			get { return null; }
		}

		public Assembly ConfigurationAssembly
		{
			get { return myConfigurationAssembly; }
		}

		/// <summary>
		/// Passed to a component constructor whose single parameter is ExactContainerInterfaceType.
		/// </summary>
		protected virtual object ComponentConstructorArgument
		{
			get { return this; }
		}

		/// <summary>
		/// Attribute types the cache searches loaded types for; together with the assembly and
		/// shell they select the shared cache entry.
		/// </summary>
		protected abstract Type InterfaceAttributeType { get; }
		protected abstract Type ImplementationAttributeType { get; }

		/// <summary>
		/// The parameter type CreateComponent looks for when it picks a component constructor.
		/// </summary>
		protected abstract Type ExactContainerInterfaceType { get; }

		/// <summary>
		/// Also called with a null exception when an entry's type cannot be resolved.
		/// </summary>
		protected virtual void OnComponentInstantiationFailure(XmlElement componentDescriptionElement, Exception e)
		{
			Logger.LogException(new InternalErrorException(
				                    "Failed to create component, XmlElement:" + componentDescriptionElement.InnerText,
				                    e));
		}

		#region Externalizable components

		/// <summary>
		/// Orders components by TagName with culture-sensitive string.Compare, so the written XML
		/// has a stable order of elements.
		/// </summary>
		private class MyComponentComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				IXmlExternalizableComponent component1 = (IXmlExternalizableComponent) x;
				IXmlExternalizableComponent component2 = (IXmlExternalizableComponent) y;
				return string.Compare(component1.TagName, component2.TagName);
			}

			#endregion
		}

		public abstract void WriteToXml();

		/// <summary>
		/// Writes each externalizable implementation component that the predicate accepts (a null
		/// predicate accepts all) into its own child element named by its tag. The element is
		/// removed when the component reports nothing written. Returns true if at least one
		/// component wrote data. An exception from one component is logged and the rest still
		/// write.
		/// </summary>
		private bool WriteToXml(XmlElement configElement, XmlExternalizableComponentPredicate componentPredicate)
		{
			ArrayList components = new ArrayList();
			foreach (IComponent instance in myImplComponents)
			{
				IXmlExternalizableComponent component = instance as IXmlExternalizableComponent;
				if (component != null)
					if (componentPredicate == null || componentPredicate(component))
						components.Add(instance);
			}
			components.Sort(new MyComponentComparer());
			bool result = false;
			foreach (IXmlExternalizableComponent component in components)
			{
				try
				{
					XmlElement componentElement = XmlUtil.CreateElement(configElement, component.TagName);
					if (!component.WriteToXml(componentElement))
						configElement.RemoveChild(componentElement);
					else
						result = true;
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Runs InitializeComponent at most once per component. Example cycle: A's Init asks for B,
		/// and B's Init asks for A; A is then in the initializing set but the current component is
		/// B, so an error is logged and B receives A before A has finished initializing. A
		/// component asking for itself is returned without an error.
		/// </summary>
		private void InitializeComponentIfNeeded(IComponent component)
		{
			if (myAllComponentsInitialized)
				return;

			// Already initialized
			if (myInitializedComponents.Contains(component))
				return;

			// If it's not initialized, but it's being initialized - panic
			if (myInitializingComponents.Contains(component))
			{
				// Casts to object so that the references themselves are compared.
				if ((object) component != (object) myCurrentInitializingComponent)
					Logger.LogError("Attempt to access component during its initialization");

				return;
			}

			myInitializingComponents.Add(component);
			IComponent backup = myCurrentInitializingComponent;
			myCurrentInitializingComponent = component;

			// Attributed components take their element from their descriptor; without a descriptor
			// map, the descriptor is null.
			ComponentDescriptor descriptor = myImplTypeToComponentDescriptorMap == null ? null : myImplTypeToComponentDescriptorMap[component.GetType()];
			try
			{
				XmlElement configurationElement = descriptor != null ? descriptor.ConfigurationElement : null;
				// A component made from an XML configuration finds its element through its tag.
				if (descriptor == null && component is IXmlConfigurable)
					configurationElement = GetConfigElementForComponent(component);
				InitializeComponent(component, configurationElement);
			}
			catch (Exception e)
			{
				Logger.LogException(new InternalErrorException("An exception has been thrown during component initialization", e));
			}
			finally
			{
				// A component is marked initialized even when initialization threw, so a failing
				// component is not retried on every lookup.
				myInitializedComponents.Add(component);
				myInitializingComponents.Remove(component);
				myCurrentInitializingComponent = backup;
			}
		}

		/// <summary>
		/// Order: ConfigureFromXml with the given element, reading of externalized data, upgrade
		/// from old data when any was loaded, then Init. A configurable component without an
		/// element is logged and skips ConfigureFromXml but still gets Init.
		/// </summary>
		protected virtual void InitializeComponent(IComponent component, XmlElement configurationElement)
		{
			IXmlConfigurable component1 = component as IXmlConfigurable;
			if (component1 != null)
			{
				XmlElement elementToConfigure = configurationElement;

				if (elementToConfigure == null)
					Logger.LogError("Could not find configuration element for component {0}", component);
				else
					component1.ConfigureFromXml(elementToConfigure);
			}

			IXmlExternalizableComponent externalizableComponent = component as IXmlExternalizableComponent;
			if (externalizableComponent != null)
			{
				ReadExternalizableComponent(externalizableComponent);

				if (myOldComponentToExternalizedDataMap.Count > 0)
					UpgradeComponent(externalizableComponent);
			}
			component.Init();
		}

		/// <summary>
		/// The resolved element may be null (test shell or no stored entry) and is passed on to the
		/// component as is.
		/// </summary>
		private void ReadExternalizableComponent(IXmlExternalizableComponent externalizableComponent)
		{
			XmlElement externalizedComponentData = ResolveExternalizedComponentData(externalizableComponent);
			externalizableComponent.ReadFromXml(externalizedComponentData);
		}

		/// <summary>
		/// Reads old data stored under the current tag, then lets an upgradable component convert
		/// data stored under its OldTagName. Skipped under a test shell.
		/// </summary>
		private void UpgradeComponent(IXmlExternalizableComponent component)
		{
			if (Shell.Instance.IsTestShell)
				return;

			XmlElement oldExternalizedXmlElement = (XmlElement) myOldComponentToExternalizedDataMap[component.TagName];
			component.ReadFromXml(oldExternalizedXmlElement);

			IXmlUpgradable upgradableComponent = component as IXmlUpgradable;
			if (upgradableComponent != null)
			{
				oldExternalizedXmlElement = (XmlElement) myOldComponentToExternalizedDataMap[upgradableComponent.OldTagName];
				upgradableComponent.UpgradeFromXml(oldExternalizedXmlElement);
			}
		}

		/// <summary>
		/// Allowed once, from INITIAL. RegisterHandler calls ComponentsLoaded before it returns, so
		/// the components already known for this key exist and are initialized when this method
		/// ends. The shell is kept so that Dispose unregisters under the same key.
		/// </summary>
		public virtual void InitializeComponents()
		{
			Logger.Assert(myState == State.INITIAL);
			myState = State.INSTANTIATING_COMPONENTS;
			// Phase 1: Load type configurations
			myShell = Shell.Instance;
			ourComponentDescriptorsCache.RegisterHandler(
				InterfaceAttributeType,
				ImplementationAttributeType,
				myConfigurationAssembly,
				myShell,
				this);
		}

		/// <summary>
		/// The shell whose loaded assemblies the attributed components come from; a program (or a
		/// test run) may make one shell after another.
		/// </summary>
		private IShell myShell;

		/// <summary>
		/// Prefers a constructor of any visibility with one ExactContainerInterfaceType parameter,
		/// called with ComponentConstructorArgument. Otherwise it uses the parameterless
		/// constructor. Any failure is logged and nothing is registered.
		/// </summary>
		private void CreateComponent(Type interfaceType, Type implType)
		{
			try
			{
				if (!typeof (IComponent).IsAssignableFrom(implType))
				{
					Logger.LogError("Error:component implementation {0} does not implement IComponent", implType.FullName);
					return;
				}
				ConstructorInfo constructorInfo = implType.GetConstructor(
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
					null,
					new Type[] {ExactContainerInterfaceType},
					null);
				IComponent result = null;
				if (constructorInfo != null)
				{
					result = (IComponent) constructorInfo.Invoke(new object[] {ComponentConstructorArgument});
				}

				if (result == null)
				{
					// Activator.CreateInstance(Type) needs a public parameterless constructor and
					// throws otherwise; the catch below logs that.
					result = (IComponent) Activator.CreateInstance(implType);
				}

				if (result != null)
					SetInstance(interfaceType, result);
				else
					Logger.LogError("Failed to create component, impementation type {0}", implType.FullName);
			}
			catch (Exception e)
			{
				Logger.LogException(
					string.Format("Failed to create component, impementation type {0}", implType.FullName),
					e);
			}
		}

		/// <summary>
		/// A test shell gets null here, so stored settings never reach components under test.
		/// </summary>
		protected virtual XmlElement ResolveExternalizedComponentData(IXmlExternalizableComponent component)
		{
			if (Shell.Instance.IsTestShell)
				return null;
			return (XmlElement) myComponentToExternalizedDataMap[component.TagName];
		}

		protected void AddExternalizedComponent(IXmlExternalizableComponent component, XmlElement element)
		{
			myComponentToExternalizedDataMap[component.TagName] = element;
		}

		protected void RemoveExternalizedComponent(IXmlExternalizableComponent component)
		{
			myComponentToExternalizedDataMap.Remove(component.TagName);
		}


		/// <summary>
		/// Maps each element child of Configuration by its name; a later duplicate name overwrites
		/// an earlier one. A null document or a missing Configuration element leaves the map
		/// unchanged.
		/// </summary>
		protected void LoadExternalizedDocument(XmlNode document, Hashtable map)
		{
			XmlElement configElement = document == null
			                           	? null
			                           	: document.SelectSingleNode("Configuration") as XmlElement;
			if (configElement == null)
				return;
			foreach (XmlNode node in configElement.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element != null)
					map[element.Name] = element;
			}
		}

		/// <summary>
		/// Appends a new Configuration root to the document. If anything throws, it logs a warning
		/// and still returns true.
		/// </summary>
		protected bool WriteToXml(XmlDocument xmlDoc, XmlExternalizableComponentPredicate componentPredicate)
		{
			try
			{
				XmlElement configElement = xmlDoc.CreateElement("Configuration");
				xmlDoc.AppendChild(configElement);
				return WriteToXml(configElement, componentPredicate);
			}
			catch (Exception e)
			{
				Logger.LogMessage("WARNING: was unable to write externalized descriptor information");
				Logger.LogMessage(e.StackTrace);
				return true;
			}
		}

		/// <summary>
		/// GetComponents initializes any component not yet initialized before it is disposed; one
		/// failing Dispose does not stop the rest.
		/// </summary>
		private void DisposeComponents()
		{
			foreach (IComponent component in GetComponents())
			{
				try
				{
					DisposeComponent(component);
				}
				catch (Exception e)
				{
					Logger.LogException(new InternalErrorException(
						                    string.Format("An exception has occurred during component {0} disposal", component.ToString()),
						                    e));
				}
			}
		}

		protected virtual void DisposeComponent(IComponent component)
		{
			component.Dispose();
		}

		#region XML configuration

		/// <summary>
		/// Creates the components listed as Component elements (interface, implementation, tag
		/// name="...") under Configuration/ComponentTag. Returns early, creating nothing, when the
		/// node has no Configuration child.
		/// </summary>
		protected void LoadConfigurationFromXml(XmlNode parentElement, bool initializeAfterLoad)
		{
			myConfigElement = parentElement.SelectSingleNode(ComponentUtil.CONFIGURATION_TAG) as XmlElement;
			if (myConfigElement == null)
			{
				Logger.LogError("Invalid configuration file");
				return;
			}
			// Each Component entry names an interface, an implementation and an optional tag.
			foreach (XmlElement componentElement in XmlUtil.SelectElement(myConfigElement, ComponentTag).SelectNodes("Component"))
			{
				XmlElement interfaceElement = XmlUtil.SelectElement(componentElement, "interface");
				XmlElement implementationElement = XmlUtil.SelectElement(componentElement, "implementation");
				XmlElement tagElement = XmlUtil.SelectElement(componentElement, "tag");
				Type interfaceType = interfaceElement != null ? ReflectionUtil.GetType(interfaceElement) : null;
				// Without an implementation element, the interface type is also the implementation
				// type.
				Type implType = implementationElement != null ? ReflectionUtil.GetType(implementationElement) : interfaceType;
				if (implType == null)
				{
					OnComponentInstantiationFailure(componentElement, null);
					continue;
				}
				if (tagElement != null)
					myComponentImplToXmlTagMap[implType] = tagElement.GetAttribute("name");
				CreateComponent(interfaceType, implType);
			}
			// Must be set before GetComponents, whose lookups assert it.
			myComponentsInstantiated = true;
			if (initializeAfterLoad)
				GetComponents();
		}

		public void InitializeComponentsFromXml(XmlNode parentNode)
		{
			LoadConfigurationFromXml(parentNode, true);
		}

		/// <summary>
		/// The component's settings are the child of the loaded Configuration element named by its
		/// tag; without one, the embedded resource "tag.xml" is read. Null when there is no tag,
		/// no configuration or the resource fails to load.
		/// </summary>
		public XmlElement GetConfigElementForComponent(IComponent component)
		{
			string tagName = (string) myComponentImplToXmlTagMap[component.GetType()];
			if (tagName == null || myConfigElement == null)
				return null;
			XmlElement configElement = XmlUtil.SelectElement(myConfigElement, tagName);
			if (configElement != null)
				return configElement;
			try
			{
				XmlDocument document = new XmlDocument();
				// Fallback: the settings live in an embedded file named after the tag, e.g. tag
				// "Foo" reads "Foo.xml".
				document.Load(Resources.ResourceLoader.GetFileAsStream(tagName + ".xml"));
				return document.DocumentElement;
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return null;
			}
		}

		/// <summary>
		/// Reads each XML-externalizable component from the Configuration element of the document,
		/// test shell or not. A null document gives every component a null element; a failing
		/// component is logged and the rest are still read.
		/// </summary>
		protected void ReadFromXml(XmlDocument xmlDoc)
		{
			// Cleared first, so tags missing from the new document give null data rather than
			// stale data.
			myComponentToExternalizedDataMap.Clear();
			LoadExternalizedDocument(xmlDoc, myComponentToExternalizedDataMap);
			foreach (IComponent component in myImplComponents)
			{
				IXmlExternalizableComponent externalizable = component as IXmlExternalizableComponent;
				try
				{
					if (externalizable != null)
						externalizable.ReadFromXml((XmlElement) myComponentToExternalizedDataMap[externalizable.TagName]);
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
			}
		}

		protected void WriteToXml(XmlDocument xmlDoc)
		{
			WriteToXml(xmlDoc, null);
		}

		#endregion

		#region IComponentContainer Members

		/// <summary>
		/// Gives null when no component is registered for T.
		/// </summary>
		public T GetComponent<T>()
		{
			return (T) (object) GetComponent(typeof (T));
		}

		public IComponent GetComponent(Type componentInterfaceType)
		{
			IComponent component;
			lock (this)
			{
				// Components asked for in a constructor, before all instances exist, trip this
				// assert; they should be looked up in Init.
				Logger.Assert(myComponentsInstantiated || (int) myState >= (int) State.COMPONENTS_INSTANTIATED,
				              "Cannot access components before instantiation of all components. E.g. in constructor of a component, use Init() method instead.");

				// Only the interface map is searched; components created without an interface type
				// are reached through GetComponents.
				component = myInterfaceComponents.GetInstance(componentInterfaceType) as IComponent;
				if (component != null)
					InitializeComponentIfNeeded(component);
			}
			return component;
		}

		private IComponent GetComponentByImplType(Type implType)
		{
			IComponent result;
			lock (this)
			{
				result = myImplComponents.GetInstance(implType) as IComponent;
				if (result != null)
					InitializeComponentIfNeeded(result);
			}
			return result;
		}

		/// <summary>
		/// No lock and no initialization: the instance may not be configured yet.
		/// </summary>
		private IComponent GetComponentUnsafe(Type implType)
		{
			return (IComponent) (object) myImplComponents.GetInstance(implType);
		}

		/// <summary>
		/// Each returned component has been initialized through GetComponentByImplType.
		/// </summary>
		public ICollection<IComponent> GetComponents()
		{
			List<IComponent> result = new List<IComponent>();
			foreach (Type type in myImplComponents.GetTypes())
			{
				IComponent component = GetComponentByImplType(type);
				result.Add(component);
			}
			return result;
		}

		public ICollection<IComponent> GetComponents(Type implementedInterfaceType)
		{
			List<IComponent> result = new List<IComponent>();
			foreach (Type type in myImplComponents.GetTypes())
			{
				if (implementedInterfaceType.IsAssignableFrom(type))
				{
					IComponent component = GetComponentByImplType(type);
					result.Add(component);
				}
			}
			// The array element type is the requested type when it derives from IComponent. For
			// example, a request for IFoo, where IFoo extends IComponent, yields an IFoo[]; the
			// cast to IComponent[] holds through array covariance. Any other type yields an
			// IComponent[].
			Type arrayType = typeof (IComponent).IsAssignableFrom(implementedInterfaceType) ? implementedInterfaceType : typeof (IComponent);
			IComponent[] array = (IComponent[]) Array.CreateInstance(arrayType, result.Count);
			result.CopyTo(array, 0);
			return array;
		}

		#endregion

		#region IJetXMLConfigurable Members

		/// <summary>
		/// Rereads every externalizable component from the current data map without clearing or
		/// reloading it.
		/// </summary>
		public virtual void ReadFromXml()
		{
			foreach (IComponent component in myImplComponents)
			{
				try
				{
					IXmlExternalizableComponent component1 = component as IXmlExternalizableComponent;
					if (component1 != null)
					{
						ReadExternalizableComponent(component1);
					}
				}
				catch (Exception e)
				{
					Logger.LogException(e);
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns instances without locking or initializing them.
		/// </summary>
		protected IComponent[] GetComponentsUnsafe()
		{
			ArrayList result = new ArrayList();
			foreach (Type type in myImplComponents.GetTypes())
			{
				IComponent component = GetComponentUnsafe(type);
				result.Add(component);
			}
			return (IComponent[]) result.ToArray(typeof (IComponent));
		}

		/// <summary>
		/// The implementation key is the runtime type of the instance, not the declared type.
		/// </summary>
		protected void SetInstance(Type interfaceType, IComponent component)
		{
			if (interfaceType != null)
				myInterfaceComponents.SetInstance(interfaceType, component);
			myImplComponents.SetInstance(component.GetType(), component);
		}

		#region IDisposable Members

		/// <summary>
		/// Only a container that reached INITIALIZED through InitializeComponents is registered
		/// with the cache; an XML-configured one only disposes its components.
		/// </summary>
		public virtual void Dispose()
		{
			Logger.Assert(myState == State.INITIALIZED || myComponentsInstantiated);
			bool registered = myState == State.INITIALIZED;
			myState = State.DISPOSING;
			DisposeComponents();
			if (registered)
				ourComponentDescriptorsCache.UnregisterHandler(InterfaceAttributeType, ImplementationAttributeType,
				                                               myConfigurationAssembly, myShell, this);
			myState = State.DISPOSED;
		}

		#endregion

		#region IXMLComponentLoadingHandler Members

		/// <summary>
		/// Called with all known descriptors on registration and with only the new ones on each
		/// later type load. Descriptors without an interface type are created as well and are
		/// reachable only through the implementation map.
		/// </summary>
		void IComponentLoadingHandler.ComponentsLoaded(List<ComponentDescriptor> descriptors,
		                                               Dictionary2<Type, ComponentDescriptor> implTypeToComponentDescriptorMap)
		{
			Logger.Assert(myState == State.INSTANTIATING_COMPONENTS || myState == State.INITIALIZED);
			bool isFirstLoad = (myState == State.INSTANTIATING_COMPONENTS);
			// Final global initialization
			myAllComponentsInitialized = false;
			myImplTypeToComponentDescriptorMap = implTypeToComponentDescriptorMap;

			// Component instantiation is a separe stage
			foreach (ComponentDescriptor descriptor in descriptors)
			{
				if (descriptor.InterfaceType != null)
				{
					Type implType = descriptor.ImplementationType;
					if (implType == null)
					{
						// Under a test shell a missing implementation is skipped without an error.
						if (!Shell.Instance.IsTestShell)
							Logger.LogError("Could not find implementation for component {0}", descriptor.InterfaceType.FullName);
						continue;
					}
					CreateComponent(descriptor.InterfaceType, implType);
				}
				else
				{
					Type implType = descriptor.ImplementationType;
					Logger.Assert(implType != null);
					CreateComponent(null, implType);
				}
			}

			// The state must reach COMPONENTS_INSTANTIATED before GetComponents, or its lookups
			// would fail the instantiation assert on the first load.
			if (isFirstLoad)
				myState = State.COMPONENTS_INSTANTIATED;
			// Component initialization will be performed when the component instance is queried
			// Create all components right now to start with
			GetComponents();
			myState = State.INITIALIZED;

			myAllComponentsInitialized = true;
		}

		/// <summary>
		/// Each unloaded component is looked up, and so initialized if it had not been, then
		/// disposed and cleared from both maps.
		/// </summary>
		void IComponentLoadingHandler.ComponentsUnloaded(List<ComponentDescriptor> descriptors)
		{
			foreach (ComponentDescriptor descriptor in descriptors)
			{
				if (descriptor.ImplementationType != null)
				{
					IComponent component = GetComponentByImplType(descriptor.ImplementationType);
					DisposeComponent(component);
					if (descriptor.InterfaceType != null)
						myInterfaceComponents.SetInstance(descriptor.InterfaceType, null);
					myImplComponents.SetInstance(descriptor.ImplementationType, null);

					// Also drops the instance from the initialized set.
					myInitializedComponents.Remove(component);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Pairs an interface type and an implementation type, either of which may be null, with an
	/// optional XML configuration element. Equality uses both types. The hash uses the
	/// implementation type, or the interface type when there is none, so equal descriptors hash
	/// alike.
	/// </summary>
	internal class ComponentDescriptor
	{
		public Type InterfaceType;
		public Type ImplementationType;
		public XmlElement ConfigurationElement;

		public override bool Equals(object obj)
		{
			ComponentDescriptor descriptor = obj as ComponentDescriptor;
			if (descriptor == null)
				return false;

			return Object.Equals(descriptor.InterfaceType, InterfaceType) &&
			       Object.Equals(descriptor.ImplementationType, ImplementationType);
		}

		public override int GetHashCode()
		{
			if (ImplementationType == null)
				return InterfaceType.GetHashCode();

			return ImplementationType.GetHashCode();
		}
	}

	/// <summary>
	/// Keeps one descriptor list, one implementation map and one shell type-loading handler for
	/// each key, shared by every container registered under that key.
	/// </summary>
	internal class ComponentDescriptorsCache
	{
		private class MyTypeLoadingHandler : ITypeLoadingHandler
		{
			private readonly Key myKey;
			private readonly Value myValue;
			private readonly Type myInterfaceAttributeType;
			private readonly Type myImplementationAttributeType;

			public MyTypeLoadingHandler(Key key, Value value, Type interfaceAttributeType, Type implementationAttributeType)
			{
				myKey = key;
				myValue = value;
				myInterfaceAttributeType = interfaceAttributeType;
				myImplementationAttributeType = implementationAttributeType;
			}


			#region IXMLConfigurationTypeLoadingHandler Members

			/// <summary>
			/// The shell reports types that carry either attribute.
			/// </summary>
			public Type[] AttributeTypes
			{
				get { return new Type[] { myInterfaceAttributeType, myImplementationAttributeType}; }
			}

			/// <summary>
			/// Adds the new descriptors to the shared list and map, then passes only the new
			/// descriptors, with the full map, to every registered container.
			/// </summary>
			public void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
			{
				List<ComponentDescriptor> descriptors = FetchComponentDescriptors(types, myKey);
				foreach (ComponentDescriptor descriptor in descriptors)
				{
					myValue.ComponentDescriptors.Add(descriptor);
					if (descriptor.ImplementationType != null)
						myValue.ImplTypeToComponentDescriptorMap[descriptor.ImplementationType] = descriptor;
				}

				foreach (IComponentLoadingHandler handler in myValue.ComponentLoadingHandlers)
					handler.ComponentsLoaded(descriptors, myValue.ImplTypeToComponentDescriptorMap);
			}

			/// <summary>
			/// Removes the descriptors found among the unloaded types and tells every registered
			/// container which ones went away.
			/// </summary>
			public void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
			{
				List<ComponentDescriptor> descriptors = FetchComponentDescriptors(types, myKey);
				foreach (ComponentDescriptor descriptor in descriptors)
				{
					myValue.ComponentDescriptors.Remove(descriptor);
					if (descriptor.ImplementationType != null)
						myValue.ImplTypeToComponentDescriptorMap.Remove(descriptor.ImplementationType);
				}

				foreach (IComponentLoadingHandler handler in myValue.ComponentLoadingHandlers)
					handler.ComponentsUnloaded(descriptors);
			}

			#endregion
		}

		/// <summary>
		/// Equality covers both attribute types, the assembly and the shell, with the shell
		/// compared by reference. The hash uses only the interface attribute type, which is
		/// consistent with that equality.
		/// </summary>
		private class Key
		{
			public readonly Type InterfaceAttributeType;
			public readonly Type ImplementationAttributeType;
			public readonly Assembly ConfigurationAssembly;
			public readonly IShell OwnerShell;

			public Key(Type interfaceAttributeType, Type implementationAttributeType, Assembly configurationAssembly, IShell ownerShell)
			{
				InterfaceAttributeType = interfaceAttributeType;
				ImplementationAttributeType = implementationAttributeType;
				ConfigurationAssembly = configurationAssembly;
				OwnerShell = ownerShell;
			}

			public override bool Equals(object obj)
			{
				Key key = obj as Key;
				if (key == null)
					return false;

				return key.InterfaceAttributeType.Equals(InterfaceAttributeType) &&
				       key.ImplementationAttributeType.Equals(ImplementationAttributeType) &&
				       key.ConfigurationAssembly.Equals(ConfigurationAssembly) &&
				       key.OwnerShell == OwnerShell;
			}

			public override int GetHashCode()
			{
				return InterfaceAttributeType.GetHashCode();
			}
		}

		/// <summary>
		/// Shared state of one cache entry.
		/// </summary>
		private class Value
		{
			public List<ComponentDescriptor> ComponentDescriptors = new List<ComponentDescriptor>();
			public Dictionary2<Type, ComponentDescriptor> ImplTypeToComponentDescriptorMap = new Dictionary2<Type, ComponentDescriptor>();
			public List<IComponentLoadingHandler> ComponentLoadingHandlers = new List<IComponentLoadingHandler>();
		}

		private Hashtable myCache = new Hashtable();

		#region Public methods

		/// <summary>
		/// Only the first registration for a key creates the entry and registers a handler with the
		/// shell. Every caller is then added and immediately given all descriptors known so far.
		/// </summary>
		public void RegisterHandler(Type interfaceAttributeType, Type implementationAttributeType,
		                            Assembly configurationAssembly, IShell shell, IComponentLoadingHandler handler)
		{
			Key key = new Key(interfaceAttributeType, implementationAttributeType, configurationAssembly, shell);
			Value value = (Value) myCache[key];
			if (value == null)
			{
				value = new Value();
				myCache[key] = value;
				shell.RegisterTypeLoadingHandler(new MyTypeLoadingHandler(key, value, interfaceAttributeType,
				                                                                   implementationAttributeType));
			}

			value.ComponentLoadingHandlers.Add(handler);

			handler.ComponentsLoaded(value.ComponentDescriptors, value.ImplTypeToComponentDescriptorMap);
		}

		/// <summary>
		/// Removes only the container; the entry and the shell handler stay for later
		/// registrations.
		/// </summary>
		public void UnregisterHandler(Type interfaceAttributeType, Type implementationAttributeType,
		                              Assembly configurationAssembly, IShell shell, IComponentLoadingHandler handler)
		{
			Key key = new Key(interfaceAttributeType, implementationAttributeType, configurationAssembly, shell);
			Value value = (Value) myCache[key];
			Logger.Assert(value != null);
			Logger.Assert(value.ComponentLoadingHandlers.Contains(handler));

			value.ComponentLoadingHandlers.Remove(handler);
		}

		#endregion

		#region Private methods

		private static List<ComponentDescriptor> FetchComponentDescriptors(ICollection<Type> types, Key key)
		{
			List<ComponentDescriptor> componentDescriptors = new List<ComponentDescriptor>();
			foreach (Type type in types)
			{
				FetchComponents(key, type, componentDescriptors);
			}
			return componentDescriptors;
		}

		/// <summary>
		/// A type with an active interface attribute gets a descriptor with just its interface. An
		/// implementation type takes its interface from its own attributes or its hierarchy; an
		/// inactive interface drops it entirely. A second implementation for one interface is
		/// logged and replaces the first. An implementation with no interface gets a descriptor of
		/// its own.
		/// </summary>
		private static void FetchComponents(Key key, Type type, List<ComponentDescriptor> componentDescriptors)
		{
			string tagName;
			bool isActive;
			if (IsInterfaceType(key, type, out tagName, out isActive))
			{
				if (isActive)
				{
					// Update descriptor 
					FindOrCreateComponentDescriptorByInterfaceType(componentDescriptors, type);
				}
			}

			if (IsImplType(key, type, out tagName))
			{
				string dummy;
				Type interfaceType = FindInterfaceType(key, type, out dummy, out isActive);
				ComponentDescriptor descriptor;
				if (interfaceType != null)
				{
					if (!isActive)
						return;

					descriptor = FindOrCreateComponentDescriptorByInterfaceType(componentDescriptors, interfaceType);
					if (descriptor.ImplementationType != null)
						Logger.LogError("Component {0} has 2 implementations in the same configuration: {1} and {2}",
						                interfaceType.FullName, descriptor.ImplementationType, type);
				}
				else
				{
					descriptor = new ComponentDescriptor();
					componentDescriptors.Add(descriptor);
				}

				descriptor.InterfaceType = interfaceType;
				descriptor.ImplementationType = type;
				// The attribute's ConfigurationResourceName is used as the name of the manifest
				// resource.
				if (tagName != null)
					descriptor.ConfigurationElement = LoadConfiguration(key.ConfigurationAssembly, tagName, type);
			}
		}

		private static ComponentDescriptor FindOrCreateComponentDescriptorByInterfaceType(
			List<ComponentDescriptor> descriptors, Type interfaceType)
		{
			foreach (ComponentDescriptor descriptor in descriptors)
			{
				if (Object.Equals(descriptor.InterfaceType, interfaceType))
					return descriptor;
			}

			ComponentDescriptor newDescriptor = new ComponentDescriptor();
			newDescriptor.InterfaceType = interfaceType;
			descriptors.Add(newDescriptor);
			return newDescriptor;
		}

		/// <summary>
		/// Searches the type itself, then its base class chain, then its interfaces. An interface
		/// found later overrides the base class result, after an error is logged. Example: Impl
		/// derives from Base and implements IFoo, and both are marked; Base is found first, IFoo
		/// differs, the conflict is logged and IFoo is returned.
		/// </summary>
		private static Type FindInterfaceType(Key key, Type implType, out string tagName, out bool isActive)
		{
			if (IsInterfaceType(key, implType, out tagName, out isActive))
				return implType;

			Type baseType = null;

			if (implType.BaseType != null)
				baseType = FindInterfaceType(key, implType.BaseType, out tagName, out isActive);

			foreach (Type type in implType.GetInterfaces())
			{
				bool active;
				Type typeIface = FindInterfaceType(key, type, out tagName, out active);

				if (typeIface != null && baseType != null && !Object.Equals(baseType, typeIface))
					Logger.LogError("Component implementation {0} has 2 interface types: {1} and {2}",
					                implType.FullName, baseType.FullName, typeIface.FullName);

				if (typeIface != null)
				{
					baseType = typeIface;
					isActive = active;
				}
			}

			return baseType;
		}

		#endregion

		/// <summary>
		/// Returns true for any marked type, active or not; active means the attribute's
		/// configuration flags share a bit with the shell's ProgramConfiguration. A missing or
		/// unloadable dependency while reading attributes counts as unmarked.
		/// </summary>
		private static bool IsInterfaceType(Key key, Type type, out string configurationResourceName, out bool isActive)
		{
			configurationResourceName = null;
			isActive = false;

			object[] attributes;
			try
			{
				attributes = type.GetCustomAttributes(key.InterfaceAttributeType, false);
			}
			catch (System.IO.FileNotFoundException)
			{
				return false;
			}
			catch (System.IO.FileLoadException)
			{
				return false;
			}

			if (attributes.Length == 0)
				return false;

			Logger.Assert(attributes.Length == 1);
			ComponentAttributeBase attribute = (ComponentAttributeBase) attributes[0];
			isActive = ((attribute.ProgramConfigurations & Shell.Instance.ProgramConfiguration) != 0);
			configurationResourceName = attribute.ConfigurationResourceName;
			return true;
		}

		/// <summary>
		/// Unlike IsInterfaceType, an inactive implementation counts as unmarked.
		/// </summary>
		private static bool IsImplType(Key key, Type type, out string configurationResourceName)
		{
			configurationResourceName = null;

			object[] attributes;
			try
			{
				attributes = type.GetCustomAttributes(key.ImplementationAttributeType, false);
			}
			catch (System.IO.FileNotFoundException)
			{
				return false;
			}
			catch (System.IO.FileLoadException)
			{
				return false;
			}

			if (attributes.Length == 0)
				return false;

			Logger.Assert(attributes.Length == 1);
			ComponentAttributeBase attribute = (ComponentAttributeBase) attributes[0];
			if ((attribute.ProgramConfigurations & Shell.Instance.ProgramConfiguration) == 0)
				return false;

			configurationResourceName = attribute.ConfigurationResourceName;
			return true;
		}

		/// <summary>
		/// Looks in the configuration assembly first, then in the implementation's own assembly. A
		/// missing resource or a load failure is logged and gives null.
		/// </summary>
		private static XmlElement LoadConfiguration(Assembly configurationAssembly, string resourceName, Type implementationType)
		{
			try
			{
				// First, look in the configuration assembly
				System.IO.Stream stream = configurationAssembly.GetManifestResourceStream(resourceName);

				// Look in the assembly where the component implementation is
				if (stream == null)
					stream = implementationType.Assembly.GetManifestResourceStream(resourceName);

				// Not found anywhere
				if (stream == null)
				{
					Logger.LogError("Could not find resource {0} for component {1}", resourceName, implementationType.Name);
					return null;
				}
				XmlDocument document = new XmlDocument();
				document.Load(stream);

				return document.DocumentElement;
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
				return null;
			}
		}
	}

	/// <summary>
	/// Base of the marking attributes: a flags value of the program configurations in which the
	/// type is active, and an optional name of a resource holding its XML configuration.
	/// </summary>
	public abstract class ComponentAttributeBase : Attribute
	{
		private ProgramConfigurations myProgramConfigurations;
		private string myTagName;

		public ComponentAttributeBase(ProgramConfigurations programConfigurations)
		{
			myProgramConfigurations = programConfigurations;
		}

		public ProgramConfigurations ProgramConfigurations
		{
			get { return myProgramConfigurations; }
			set { myProgramConfigurations = value; }
		}

		public string ConfigurationResourceName
		{
			get { return myTagName; }
			set { myTagName = value; }
		}
	}
}
