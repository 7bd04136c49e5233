/*
 * Tests that a component container adds and drops a plugin component as the executing test
 * assembly is loaded into and unloaded from the shell. Each test builds a MyContainer, drives
 * Shell.Shell.Instance.LoadAssemblies and UnloadAssemblies, then asks the container for
 * MyPluginComponent by type. A null result means the type is not available. The call log from
 * GetLogAndClear checks lifecycle order. The shell is a shared singleton, so load state set in one
 * step carries over to containers created before or after it.
 */
using System.Reflection;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ComponentContainerTests
{
    [TestFixture]
    public class ComponentContainerTest : BaseTest
    {
        [Test]
        public void TestInitialLoad()
        {
            MyContainer container = new MyContainer();
            MyComponent1 component1 = (MyComponent1)container.GetComponent(typeof(MyComponent1));
            // GetLogAndClear empties the log, so this string is exactly the calls since creation:
            // XML reading first, then Init.
            Assert.AreEqual("ReadFromXml()Init()", component1.GetLogAndClear());
        }

        [Test]
        public void TestLoadAssembly()
        {
            MyContainer container = new MyContainer();
            MyPluginComponent component = (MyPluginComponent)container.GetComponent(typeof(MyPluginComponent));
            // Before the executing assembly is loaded, the plugin type is unknown and the lookup
            // returns null rather than throwing.
            Assert.IsNull(component);

            // The container was created before this load, yet it must resolve the plugin
            // afterwards.
            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            component = (MyPluginComponent)container.GetComponent(typeof(MyPluginComponent));
            Assert.AreEqual("ReadFromXml()Init()", component.GetLogAndClear());
        }

        [Test]
        public void TestUnloadAssembly()
        {
            MyContainer container = new MyContainer();
            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            MyPluginComponent component = (MyPluginComponent)container.GetComponent(typeof(MyPluginComponent));

            Shell.Shell.Instance.UnloadAssemblies(Assembly.GetExecutingAssembly());

            // The log was never cleared after creation, so it holds the full lifecycle: the two
            // creation steps, then Dispose caused by the unload.
            Assert.AreEqual("ReadFromXml()Init()Dispose()", component.GetLogAndClear());
            component = (MyPluginComponent)container.GetComponent(typeof(MyPluginComponent));
            Assert.IsNull(component);
        }

        [Test]
        public void TestLoadUnloadLoad()
        {
            MyContainer container = new MyContainer();
            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            Shell.Shell.Instance.UnloadAssemblies(Assembly.GetExecutingAssembly());

            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            // After unload and reload, the same container must build a new plugin instance whose
            // log starts with only the creation steps.
            MyPluginComponent component = (MyPluginComponent)container.GetComponent(typeof(MyPluginComponent));
            Assert.IsNotNull(component);
            Assert.AreEqual("ReadFromXml()Init()", component.GetLogAndClear());
        }

        [Test]
        public void TestLoadUnloadLoad2()
        {
            MyContainer container = new MyContainer();
            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());
            Shell.Shell.Instance.UnloadAssemblies(Assembly.GetExecutingAssembly());

            // A container created while the assembly is unloaded must still see a later load.
            container = new MyContainer();

            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            MyPluginComponent component = (MyPluginComponent)container.GetComponent(typeof(MyPluginComponent));
            Assert.IsNotNull(component);
            Assert.AreEqual("ReadFromXml()Init()", component.GetLogAndClear());
        }

        [Test]
        public void TestLoadTwice()
        {
            MyContainer container = new MyContainer();
            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            // another container
            container = new MyContainer();

            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            container = new MyContainer();

            // The assembly was loaded twice with new containers in between, and it is unloaded
            // once here; the assertion below expects the plugin to be unavailable after this
            // single unload.
            Shell.Shell.Instance.UnloadAssemblies(Assembly.GetExecutingAssembly());

            // another container
            container = new MyContainer();

            MyPluginComponent component = (MyPluginComponent)container.GetComponent(typeof(MyPluginComponent));
            Assert.IsNull(component);
        }
    }

    /// <summary>
    /// The two attributes are what make this type a plugin component when the assembly is loaded;
    /// it adds no behaviour over BaseComponent.
    /// </summary>
    [MyInterface, MyImplAttribute()]
    internal class MyPluginComponent : BaseComponent
    {        
    }
}
