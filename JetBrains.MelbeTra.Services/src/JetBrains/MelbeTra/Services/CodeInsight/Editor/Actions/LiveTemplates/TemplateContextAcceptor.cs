/*
 * Decides which live templates may be offered at a caret position in the current document. The
 * constructor commits the document and opens a temporary change on the PSI manager. It optionally
 * cuts out a typed template prefix, then inserts four probe snippets one at a time. For each probe
 * it records whether the snippet parses as an expression, a statement, a type member or a
 * namespace-level declaration. IsAccepted later matches a template's file context and
 * execution-context flags against those recorded answers and the file name.
 */
using System;
using System.IO;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public sealed class TemplateContextAcceptor
	{
		public TemplateContextAcceptor(IEditor editor)
			: this(editor, editor.CaretModel.GetOffset())
		{
		}

		public TemplateContextAcceptor(IEditor editor, int offset)
		{
			IProjectItem projectItem = editor.Document.ProjectItem;
			myFileName = projectItem.Location;
			PsiManager manager = PsiManager.GetInstance(projectItem.GetSolution());
			// Commit brings the PSI tree in line with the editor text before the tree is reparsed
			// for probing.
			manager.Commit(projectItem);
			IFile file = manager.GetPsiFile(projectItem);
			if (file != null)
			{
				PsiManager fileManager = file.GetManager();
				// The reparses below are temporary changes; FinishTemporaryChange in the finally
				// block ends the change even if a probe throws.
				fileManager.StartTemporaryChange();
				string prefix = TemplateManager.Instance.GetPossiblePrefix(editor);
				if (prefix.Length > 0)
				{
					ITemplate template = TemplateManager.Instance.GetTemplate(prefix);
					if (template != null)
					{
						// A known template's prefix before the caret is cut out so the probes see
						// the code as it would be once the template replaces it; e.g. prefix "for"
						// at offset 20 removes 17..20, and probing happens at 17.
						file = file.ReParse(new TextRange(offset - prefix.Length, offset), "");
						offset -= prefix.Length;
					}
				}
				// Each probe reparses the file returned by the previous probe (the one the PSI
				// manager holds); TestNode takes its probe text out again, so later probes see the
				// code as it was.
				try
				{
					this.myAcceptsExpression = this.TestNode(ref file, offset, "a++", typeof (IPostfixOperatorExpression));
					this.myAcceptsStatement = this.TestNode(ref file, offset, "break;", typeof (IBreakStatement));
					this.myAcceptsMember = this.TestNode(ref file, offset, "void foo() {}", typeof (IMethodDeclaration));
					this.myAcceptsNamespace = this.TestNode(ref file, offset, "namespace N {}", typeof (INamespaceDeclaration));
				}
				finally
				{
					fileManager.FinishTemporaryChange();
				}
			}
		}

		/// <summary>
		/// Inserts " text " at offset and checks whether the node covering exactly the text is of
		/// nodeType. The leading space is why the range starts at offset + 1; e.g. "a++" at 10 is
		/// checked over 11..14. The inserted text is removed again before returning.
		/// </summary>
		private bool TestNode(ref IFile file, int offset, string text, Type nodeType)
		{
			file = file.ReParse(new TextRange(offset), " " + text + " ");
			ITreeNode node = file.ToTreeNode().FindNodeAt(new TextRange(offset + 1, offset + 1 + text.Length));
			// A missing node, or one whose element is neither nodeType nor a subtype of it, means
			// this kind of code does not fit here.
			bool accepted = node != null && nodeType.IsAssignableFrom(node.ToElement().GetType());
			// Removes text.Length + 2 characters, which takes out both padding spaces as well as
			// the probe text.
			file = file.ReParse(new TextRange(offset, offset + text.Length + 2), "");
			return accepted;
		}

		/// <summary>
		/// Probes with " a++ " under its own temporary change and reports whether a postfix
		/// expression is found at the range of the probe text; it does not remove the inserted text
		/// itself.
		/// </summary>
		private bool TestStatement(IFile file, int offset)
		{
			PsiManager fileManager = file.GetManager();
			fileManager.StartTemporaryChange();
			try
			{
				IFile newFile = file.ReParse(new TextRange(offset), " a++ ");
				string text = "a++";
				ITreeNode node = newFile.ToTreeNode().FindNodeAt(new TextRange(offset + 1, offset + 1 + text.Length));
				if (node == null)
				{
					return false;
				}
				IPostfixOperatorExpression expression = node.ToElement() as IPostfixOperatorExpression;
				return expression != null;
			}
			finally
			{
				fileManager.FinishTemporaryChange();
			}
		}

		public bool IsAccepted(ITemplate template)
		{
			// AnyFile templates are accepted without any check of the probes or the file name.
			if (template.FileContext == TemplateFileContext.AnyFile)
			{
				return true;
			}
			if (template.FileContext == TemplateFileContext.CSharp)
			{
				// Path.GetExtension includes the dot, and the compare is case-sensitive, so a name
				// ending in ".CS" is rejected.
				if (Path.GetExtension(myFileName) != ".cs")
				{
					return false;
				}
				// Context is a set of flags: Everywhere accepts outright, and otherwise any one
				// flag whose probe succeeded is enough.
				if ((template.Context & TemplateExecutionContext.Everywhere) != 0)
				{
					return true;
				}
				if ((template.Context & TemplateExecutionContext.Expression) != 0 && this.myAcceptsExpression)
				{
					return true;
				}
				if ((template.Context & TemplateExecutionContext.Statement) != 0 && this.myAcceptsStatement)
				{
					return true;
				}
				if ((template.Context & TemplateExecutionContext.TypeMember) != 0 && this.myAcceptsMember)
				{
					return true;
				}
				if ((template.Context & TemplateExecutionContext.TypeAndNamespace) != 0 && this.myAcceptsNamespace)
				{
					return true;
				}
				return false;
			}
			if (template.FileContext == TemplateFileContext.FileMask)
			{
				try
				{
					DirectoryInfo directoryInfo = 
						new DirectoryInfo(Path.GetDirectoryName(myFileName));
					FileInfo[] fileInfos = null;
					try {
						// The mask is matched by the directory listing, so the wildcard rules of
						// DirectoryInfo.GetFiles apply, and an IOException rejects the template.
						fileInfos = directoryInfo.GetFiles(template.FileMask);
					}
					catch(IOException) {
						return false;
					}
					string currentFileName = Path.GetFileName(myFileName);
					foreach (FileInfo fileInfo in fileInfos)
					{
						// The template applies only when the listing for the mask contains the
						// current file's name, compared case-sensitively.
						if (fileInfo.Name == currentFileName)
						{
							return true;
						}
					}
					return false;
				}
				catch (Exception e)
				{
					// Any other failure is rethrown with the file name as the message and the
					// original exception as the inner one.
					throw new Exception(myFileName, e);
				}
			}
			return false;
		}

		/// <summary>
		/// The probe results stay false when no PSI file was found, so in that case only Everywhere
		/// and non-C# contexts can be accepted.
		/// </summary>
		private bool myAcceptsExpression = false;
		private bool myAcceptsStatement = false;
		private bool myAcceptsMember = false;
		private bool myAcceptsNamespace = false;
		private string myFileName;
	}
}
