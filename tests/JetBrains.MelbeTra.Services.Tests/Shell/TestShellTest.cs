/*
 * Starts the test shell and checks its type, its managers and a code-completion component. It also
 * has a container pick up components by attribute from an assembly loaded into the shell. Each
 * test initializes the unit-test model itself, and TearDown releases the shell after every test.
 */
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Shell.Test;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.Shell
{
  /// <summary>
  /// The engine's own host: the test shell with its components, and the shell components found by
  /// their attributes in the assemblies the shell loads.
  /// </summary>
  [TestFixture]
  public class TestShellTest
  {
    [TearDown]
    public void TearDown()
    {
      TheShell.Release();
    }

    [Test]
    public void TestShellStartsWithItsComponents()
    {
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();

      Assert.IsInstanceOf<TestShell>(TheShell.Instance);
      Assert.IsTrue(TheShell.Instance.IsTestShell);
      Assert.IsNotNull(TheShell.Instance.EditorManager);
      Assert.IsNotNull(TheShell.Instance.DocumentManager);
      Assert.IsNotNull(TheShell.Instance.ProjectManager);
      // Asking by type returns an instance of CodeCompletionController.
      Assert.IsInstanceOf<CodeCompletionController>(TheShell.Instance.GetComponent(typeof (CodeCompletionController)));

      TheShell.Instance.Shutdown();
    }

    [Test]
    public void ContainerFindsComponentsByAttribute()
    {
      TheShell.InitUnitTestModel();
      // Loads the assembly that defines MyComponent1 so the container can find its attributed
      // components.
      TheShell.Instance.LoadAssemblies(typeof (MyComponent1).Assembly);

      MyContainer container = new MyContainer();
      Assert.IsInstanceOf<MyComponent1>(container.GetComponent(typeof (MyComponent1)));
      // Exactly one component is expected from that assembly.
      Assert.AreEqual(1, container.GetComponents().Count);
      container.Dispose();
    }
  }
}
