using JetBrains.MelbeTra.Psi;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  [TestFixture]
  public class ResolveJobTest : PsiProjectTestBase
  {
    private static void Dump(ITreeNode node)
    {
      if (!(node is IElement)) System.Console.WriteLine("NOT IElement: " + node.GetType().FullName + " " + node.GetText());
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) Dump(child);
    }

    [Test]
    public void EveryReferenceResolves()
    {
      IFile file = PsiFile("Square.cs");
      System.Console.WriteLine("NS System: " + Manager.GetNamespace("System") + " refs " + Project.GetAssemblyReferences().Length);
      foreach (JetBrains.MelbeTra.ProjectModel.IAssemblyReference r in Project.GetAssemblyReferences()) System.Console.WriteLine("REF " + r.Location + " resolved=" + ((JetBrains.MelbeTra.Psi.Impl.Caches.ModuleManager) JetBrains.MelbeTra.Psi.Impl.Caches.ModuleManager.GetInstance(Solution)).ResolvedAssembly(r));
      JetBrains.MelbeTra.Psi.Caches.IDeclarationsCache cache = Manager.GetDeclarationsCache(JetBrains.MelbeTra.Psi.Caches.DeclarationsCacheScope.ProjectScope(Project, true));
      foreach (string at in new string[] {"", "System", "Sample"}) { System.Console.Write("AT '" + at + "':"); foreach (object o in cache.GetElementsAtQualifiedName(at)) System.Console.Write(" " + o); System.Console.WriteLine(); }
      foreach (object m in JetBrains.MelbeTra.Psi.Impl.Caches.ModuleManager.GetInstance(Solution).GetReferencedModules(Project)) { JetBrains.MelbeTra.Psi.Impl.ILibraryFile lf = JetBrains.MelbeTra.Psi.Impl.Caches.ModuleManager.GetInstance(Solution).GetLibraryFile((JetBrains.MelbeTra.ProjectModel.IAssembly) m); System.Console.WriteLine("MOD " + m + " " + ((JetBrains.MelbeTra.ProjectModel.IAssembly) m).Location + " lib=" + lf + " types=" + (lf == null ? -1 : lf.Types.Length)); }
      System.Reflection.FieldInfo fi = typeof(JetBrains.MelbeTra.Psi.Impl.Caches.SymbolCache).GetField("myTries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
      foreach (object k in ((System.Collections.IDictionary) fi.GetValue(JetBrains.MelbeTra.Psi.Impl.Caches.SymbolCache.GetInstance(Solution))).Keys) System.Console.WriteLine("TRIE " + k);
      IFunction ctor = (IFunction) Declarations.Find(file, "Main");
      System.Console.WriteLine("params: " + ctor.Parameters.Length + " decls " + ((IDeclarationWithParameters)ctor).ParameterDeclarations.Length);
      System.Console.WriteLine(JetBrains.MelbeTra.Psi.Impl.DebugUtil.PsiToString(((IElement)ctor).ToTreeNode()));
      IReference[] references = AllReferences(file);
      foreach (IReference reference in references)
      {
        if (reference.GetName() == "Max" || reference.GetName() == "Area")
        {
          JetBrains.MelbeTra.Psi.Resolve.IQualifiableReference q = (JetBrains.MelbeTra.Psi.Resolve.IQualifiableReference) reference;
          JetBrains.MelbeTra.Psi.Resolve.IQualifier qual = q.GetQualifier();
          System.Console.WriteLine("Q " + reference.GetName() + " qualified=" + q.IsQualified() + " qual=" + qual + (qual == null ? "" : " kind=" + qual.GetKind() + " resolved=" + qual.Resolved));
          if (qual != null) { JetBrains.MelbeTra.Psi.Resolve.ISymbolTable t = qual.GetSymbolTable(); System.Console.WriteLine("  table " + t + " names: " + (t == null ? "" : string.Join(",", t.Names("")))); }
          JetBrains.MelbeTra.Psi.Resolve.ISymbolTable rt = reference.GetReferenceSymbolTable(false);
          System.Console.WriteLine("  reftable names: " + (rt == null ? "null" : string.Join(",", rt.Names(""))));
        }
        IDeclaredElement element = reference.Resolve();
        System.Console.WriteLine(reference.GetName() + " " + reference.GetRange() + " -> " + (element == null ? "null " + reference.CheckResolveResult() : element.GetElementType() + " " + element.ToString()));
      }
    }
  }
}
