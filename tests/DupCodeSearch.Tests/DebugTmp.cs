using JetBrains.MelbeTra.Psi;
using NUnit.Framework;
namespace DupCodeSearch.Tests
{
  public static class DebugTmp
  {
    public static void Locals(CodeFragment f)
    {
      IDeclarationStatement d = (IDeclarationStatement) f.StatementAt(1);
      object de = ((IDeclaration) d.VariableDeclarations[0]).DeclaredElement;
      System.Console.WriteLine("decl " + de + " " + (de == null ? "" : de.GetType().FullName + " " + de.GetHashCode()));
      IExpressionStatement es = (IExpressionStatement) f.StatementAt(2);
      IAssignmentExpression ae = (IAssignmentExpression) es.Expression;
      IReferenceExpression re = (IReferenceExpression) ae.Dest;
      object r = re.Reference.Resolve();
      System.Console.WriteLine("ref " + r + " " + (r == null ? "" : r.GetType().FullName + " " + r.GetHashCode() + " eq=" + Equals(r, de)));
    }
    public static void Dump(ITreeNode node, string indent)
    {
      
      object el = null; try { el = node.ToElement(); } catch {}
      System.Console.WriteLine(indent + node.GetType().Name + (node is IWhitespaceNode ? " WS" : "") + (node is ICommentNode ? " COMMENT" : "") + (el != null && el != (object)node ? " el=" + el.GetType().Name : "") + " '" + (node.FirstChild == null ? node.GetText() : "") + "'");
      for (ITreeNode c = node.FirstChild; c != null; c = c.NextSibling) Dump(c, indent + "  ");
    }
  }
}
