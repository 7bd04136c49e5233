/*
 * Tests how solution-scoped components follow solution lifetime and assembly load and unload,
 * checked through the call log each component returns. Solutions made with
 * ProjectFactory.Instance.CreateSolution and disposed by using get no open or close calls in these
 * logs. Solutions made through SolutionManager.Instance get AfterSolutionOpened after Init, and on
 * close get BeforeSolutionClosed before Dispose. MyPluginSolutionComponent is resolvable only
 * while the executing assembly is loaded into the shell. Loading adds it to a solution that is
 * already open, and unloading disposes it and removes it.
 */
using System.Reflection;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ComponentContainerTests
{
    [TestFixture]
    public class SolutionTest : BaseTest
    {
        [Test]
        public void TestCreate()
        {
            using (ISolution solution = ProjectFactory.Instance.CreateSolution(new FileSystemPath("test.sln")))
            {
                MySolutionComponent component = (MySolutionComponent)solution.GetComponent(typeof(MySolutionComponent));
                Assert.IsNotNull(component);
                // Only the read and init steps appear, because this solution was not opened
                // through the solution manager, so AfterSolutionOpened is not called.
                Assert.AreEqual("ReadFromXml()Init()", component.GetLogAndClear());
            }
        }

        [Test]
        public void TestOpenClose()
        {
            ISolution solution = SolutionManager.Instance.CreateSolution(new FileSystemPath("test.sln"));
            MySolutionComponent component = (MySolutionComponent)solution.GetComponent(typeof(MySolutionComponent));
            Assert.IsNotNull(component);
            // A manager-created solution runs the opening hook right after Init, within the same
            // creation call.
            Assert.AreEqual("ReadFromXml()Init()AfterSolutionOpened()", component.GetLogAndClear());

            SolutionManager.Instance.CloseSolution(solution);
            // The earlier clear leaves only the close sequence: BeforeSolutionClosed first, then
            // Dispose.
            Assert.AreEqual("BeforeSolutionClosed()Dispose()", component.GetLogAndClear());
        }

        [Test]
        public void TestLoadUnloadAssembly1()
        {
            using (ISolution solution = ProjectFactory.Instance.CreateSolution(new FileSystemPath("test.sln")))
            {
                MyPluginSolutionComponent component = (MyPluginSolutionComponent)solution.GetComponent(typeof(MyPluginSolutionComponent));
                Assert.IsNull(component);

                Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

                component = (MyPluginSolutionComponent)solution.GetComponent(typeof(MyPluginSolutionComponent));
                Assert.IsNotNull(component);
                // A plugin added to this open factory-made solution gets only the creation steps,
                // with no opening hook.
                Assert.AreEqual("ReadFromXml()Init()", component.GetLogAndClear());

                Shell.Shell.Instance.UnloadAssemblies(Assembly.GetExecutingAssembly());

                // For the factory-made solution, unloading disposes the plugin without any close
                // hook.
                Assert.AreEqual("Dispose()", component.GetLogAndClear());
                component = (MyPluginSolutionComponent)solution.GetComponent(typeof(MyPluginSolutionComponent));
                Assert.IsNull(component);
            }
        }

        [Test]
        public void TestLoadUnloadAssembly2()
        {
            ISolution solution = SolutionManager.Instance.CreateSolution(new FileSystemPath("test.sln"));
            MyPluginSolutionComponent component = (MyPluginSolutionComponent)solution.GetComponent(typeof(MyPluginSolutionComponent));
            Assert.IsNull(component);

            Shell.Shell.Instance.LoadAssemblies(Assembly.GetExecutingAssembly());

            component = (MyPluginSolutionComponent)solution.GetComponent(typeof(MyPluginSolutionComponent));
            Assert.IsNotNull(component);
            // A plugin added to an already open managed solution is treated as if present at open:
            // AfterSolutionOpened follows Init.
            Assert.AreEqual("ReadFromXml()Init()AfterSolutionOpened()", component.GetLogAndClear());

            Shell.Shell.Instance.UnloadAssemblies(Assembly.GetExecutingAssembly());

            // Unloading while the solution stays open runs the full close sequence on the plugin
            // alone.
            Assert.AreEqual("BeforeSolutionClosed()Dispose()", component.GetLogAndClear());
            component = (MyPluginSolutionComponent)solution.GetComponent(typeof(MyPluginSolutionComponent));
            Assert.IsNull(component);

            // No using block disposes this solution, so it is closed explicitly through the
            // manager.
            SolutionManager.Instance.CloseSolution(solution);
        }
    }

    /// <summary>
    /// Registered for all program configurations. The two hooks append to the log inherited from
    /// BaseComponent, which lets the tests check their order against ReadFromXml, Init and Dispose.
    /// </summary>
    [SolutionComponentInterface(ProgramConfigurations.ALL)]
    [SolutionComponentImplementation]
    internal class MyPluginSolutionComponent : BaseComponent, IXmlExternalizableSolutionComponent
    {
        public void AfterSolutionOpened()
        {
            myLog.Append("AfterSolutionOpened()");
        }

        public void BeforeSolutionClosed()
        {
            myLog.Append("BeforeSolutionClosed()");
        }

        public SolutionComponentExternalizationScope ExternalizationScope
        {
            // Fixed at LOCAL. None of these tests checks the externalization scope.
            get { return SolutionComponentExternalizationScope.LOCAL; }
        }

        /// <summary>
        /// Declared to satisfy the interface; nothing in this class raises it.
        /// </summary>
        public event ComponentEventHandler ContentsChanged;
    }
}
