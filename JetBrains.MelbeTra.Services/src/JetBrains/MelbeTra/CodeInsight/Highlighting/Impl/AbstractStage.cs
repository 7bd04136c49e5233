/*
 * Base for highlighting passes that walk an element tree as a visitor. ProcessElement visits the
 * root itself, then passes this object to ProcessDescendants, whose callbacks visit each element
 * after its interior. The highlighter's interrupt flag cancels the walk through
 * ProcessingIsFinished.
 */
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl {
	public abstract class AbstractStage : DeprecatedElementVisitor, IRecursiveElementProcessor {
		protected readonly IHighlighter myHighlighter;
		protected ArrayList myRehighlightedElements = new ArrayList();

		//=== Constructors ====

		public AbstractStage(IHighlighter highlighter) {
			myHighlighter = highlighter;
		}

		internal IHighlighter Highlighter {
			get { return myHighlighter; }
		}

		public IElement[] RehighlightedElements {
			// Copies the list into a new typed array on each read.
			get { return (IElement[]) myRehighlightedElements.ToArray(typeof(IElement)); }
		}

		//========= Public Methods =========

		public virtual void ProcessElement(IElement element) {
			element.Accept(this);
			element.ProcessDescendants(this);
		}

		//========= IRecursiveElementProcessor impl. =

		public virtual bool InteriorShouldBeProcessed(IElement element) {
			return true;
		}

		public bool ProcessingIsFinished {
			get {
				// Cancels by throwing instead of returning true, so the exception leaves both the
				// traversal and ProcessElement.
				if (myHighlighter.InterruptFlag) {
					throw new ProcessCancelledException();
				}
				return false;
			}
		}

		public virtual void ProcessAfterInterior(IElement element) {
			element.Accept(this);
		}

		public void ProcessBeforeInterior(IElement element) {}
	}
}
