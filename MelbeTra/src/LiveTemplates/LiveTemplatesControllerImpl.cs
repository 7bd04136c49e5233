/*
 * Shell component that expands live templates. After Init it listens to key presses in every
 * editor, and a plain Tab tries to expand the template whose prefix is before the caret. Both
 * execute methods first finish any running session and then run the template through
 * TemplateManager. A new LiveTemplateSession is created only when the result is not yet finished.
 * The session's Cancelled event clears the field, so at most one session is tracked at a time.
 */
using System;
using System.Windows.Forms;

using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

using JetBrains.MelbeTra.Editor;

namespace MelbeTra.LiveTemplates
{
	public class LiveTemplatesControllerImpl : ILiveTemplatesController, IShellComponent, JetBrains.MelbeTra.Component.IComponent, IDisposable
	{
        /// <summary>
        /// Current session or null; it is set for unfinished template results and cleared by the
        /// session's Cancelled event.
        /// </summary>
        private LiveTemplateSession myLiveTemplateSession;

        public LiveTemplatesControllerImpl()
        {
        }

        private void SubscribeToEditorKeys() {
            Shell.Instance.EditorManager.KeyPressed += new KeyPressedEventHandler(GlobalKeyPressed);
        }

        private void GlobalKeyPressed(object sender, KeyPressedEventArgs e) {
            if(!e.IsChar) {
                Keys key = e.Key;
                if((key == Keys.Tab)) {
                    // Tab is marked handled only when a template was actually expanded; otherwise
                    // the editor handles it as usual.
                    if (ExecuteTemplate(e.Editor)) {
                        e.Handled = true;
                    }
                }
            }
        }

        public bool ExecuteTemplate(IEditor editor) {
            return ExecuteTemplate(null, editor);
        }

        public bool ExecuteTemplateOver(IEditor editor, TextRange endSelectionRange, params TemplateFieldInfo[] templateFieldInfos)
        {
            if (myLiveTemplateSession != null)
            {
                // Finishing accepts and detaches the old session, whose Cancelled handler nulls
                // the field before any replacement.
                myLiveTemplateSession.Finish();
            }

            ITemplateResult templateResult = TemplateManager.Instance.ExecuteOver(templateFieldInfos, endSelectionRange, editor);

            if (templateResult != null)
            {
                if(!templateResult.IsFinished)
                {
                    myLiveTemplateSession = new LiveTemplateSession(templateResult);
                    myLiveTemplateSession.Cancelled += new EventHandler(myLiveTemplateSession_Cancelled); 
                }

                // True for any non-null result, even one that finished at once and so gets no
                // session.
                return true;
            }

            return false;
        }

		public bool ExecuteTemplate(ITemplate template, IEditor editor)
		{
			if (myLiveTemplateSession!=null)
			{
				myLiveTemplateSession.Finish();
			}

			CommandProcessor.Instance.BeginCommand("Insert live template");
			ITemplateResult templateResult = null;
			try
			{
				if (template==null)
				{
					// With no template given, the text before the caret is taken as a prefix, then
					// looked up and checked against the editor context.
					string prefix = TemplateManager.Instance.GetPossiblePrefix(editor);
					if (prefix!=null && prefix.Length > 0)
					{
						template = TemplateManager.Instance.GetTemplate(prefix);
						if (template!=null)
						{
							TemplateContextAcceptor contextAcceptor = new TemplateContextAcceptor(editor);
                            if (!contextAcceptor.IsAccepted(template)) {
                                template = null;
                            } else {
                                int offset = editor.CaretModel.GetOffset();
                                // Removes the typed prefix so the template expands in its place.
                                // Example: caret at 20 with prefix "for" deletes 17 to 20 and puts
                                // the caret at 17.
                                editor.Document.DeleteText(new TextRange(offset - prefix.Length, offset));
                                editor.CaretModel.MoveToOffset(offset - prefix.Length);
                            }
						}
					}
				}

				if (template==null)
				{
					// The command is still ended by the finally block on this early return.
					return false;
				}

				templateResult = TemplateManager.Instance.Execute(template, editor);
			}
			finally
			{
				CommandProcessor.Instance.EndCommand();
			}

			// The session is created only after the insert command has ended.
			if (templateResult!=null)
			{
				if(!templateResult.IsFinished)
				{
					myLiveTemplateSession = new LiveTemplateSession(templateResult);
					myLiveTemplateSession.Cancelled += new EventHandler(myLiveTemplateSession_Cancelled); 
				}

				return true;
			}

			return false;
		}

        #region IShellComponent Members

        public void OnShellStartup()
        {
        }

        public void Init()
        {
            SubscribeToEditorKeys();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Any session's Cancelled clears the field, since the sender is not checked.
        /// </summary>
        private void myLiveTemplateSession_Cancelled(object sender, EventArgs e)
        {
            myLiveTemplateSession = null;
        }
	}
}
