/*
 * Coordinates parameter info popups for the shell, keeping a stack of ParameterInfoController
 * objects whose top entry is the active popup. Editor popups are scheduled through an Alarm after
 * AutopopupDelay, and each new request, key press or lookup window cancels pending ones; lookup
 * and handler popups open at once. A new controller is pushed only when the top one does not
 * already match the current context, and ControllerDetached removes a controller from the stack
 * when its session ends. Navigation and signature selection always act on the top controller, and
 * the two settings are persisted to XML by reflection.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Editor;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.Util;
using System.Xml;

namespace MelbeTra
{
    public class ParameterInfoPopupControllerImpl : 
            IParameterInfoPopupController, IShellComponent, IXmlExternalizableComponent
    {
        private IParameterInfoHandler myParameterInfoHandler;

        [JetBrains.MelbeTra.Util.ReflectionUtil.ExternalizableAttribute]
        public bool AutopopupOn
        {
            get { return myAutopopupOn; }
            set { myAutopopupOn = value; }
        }
        /// <summary>
        /// Persisted under the setting name AutopopupDelay2 rather than the property name; the
        /// value is the delay passed to the alarm for editor popups.
        /// </summary>
        [JetBrains.MelbeTra.Util.ReflectionUtil.ExternalizableAttribute(SettingName="AutopopupDelay2")]
        public int AutopopupDelay
        {
            get { return myAutoopupDelay; }
            set { myAutoopupDelay = value; }
        }

        private bool myAutopopupOn = true;
        private int myAutoopupDelay = 0;
        private Alarm myAlarm = new Alarm();
        /// <summary>
        /// Set by an explicit editor invocation so that the next lookup window does not cancel its
        /// pending popup; cleared whenever a lookup window is shown.
        /// </summary>
        private bool myIgnoreLookup = false;
        private Stack myControllers = new Stack();

        public ParameterInfoPopupControllerImpl()
        {
        }

        #region IParameterInfoPopupController Members

        public bool IsParameterInfoAvailableInCurrentContext
        {
            get
            {
                if (myControllers.Count == 0) return false;

                ParameterInfoController controller = (ParameterInfoController) myControllers.Peek();
                // With a lookup window open, only a lookup-based popup counts as current;
                // otherwise only an editor-based one does. A mismatch therefore lets a new popup
                // be stacked over the existing one.
                if (LookupWindowManager.Instance.CurrentLookupWindow != null)
                {
                    return controller.Handler is LookupParameterInfoHandler;
                }
                else
                {
                    return controller.Handler is EditorParameterInfoHandler;
                }
            }
        }

        public void SetSignature(JetBrains.MelbeTra.Psi.IDeclaredElement signature)
        {
            if (myControllers.Count > 0)
            {
                ParameterInfoController controller = (ParameterInfoController)myControllers.Peek();
                controller.SelectSignature(signature);
            }
        }

        public void MoveParameterInfoOnTop()
        {
            if (myControllers.Count > 0)
            {
                ParameterInfoController controller = (ParameterInfoController)myControllers.Peek();
                controller.MoveParameterInfoOnTop();
            }
        }

        public void ShowDocForNextSignature()
        {
            if (myControllers.Count > 0)
            {
                ParameterInfoController controller = (ParameterInfoController)myControllers.Peek();
                int i = controller.SelectedLine;
                // Wraps around: with three lines, 0 goes to 1, 1 to 2, and 2 back to 0. With no
                // lines the result is 0, which ShowParameterInfoFor ignores.
                if (i < controller.AvailableLines - 1)
                {
                    i++;
                }
                else
                {
                    i = 0;
                }
                controller.ShowParameterInfoFor(i);
            }
        }

        public void ShowDocForPreviousSignature()
        {
            if (myControllers.Count > 0)
            {
                ParameterInfoController controller = (ParameterInfoController)myControllers.Peek();
                int i = controller.SelectedLine;
                if (i > 0)
                {
                    i--;
                }
                else
                {
                    // From the first line it jumps to the last, AvailableLines - 1.
                    i = controller.AvailableLines - 1;
                }
                controller.ShowParameterInfoFor(i);
            }
        }


        public void PopupParameterInfo(IEditor editor, int expectedLParOffset, JetBrains.MelbeTra.Psi.IDeclaredElement signature)
        {
            // The expected parenthesis offset goes into a range marker, whose start offset is read
            // only when the delayed request fires.
            IRangeMarker rangeMarker =
                editor.Document.CreateRangeMarker(new JetBrains.MelbeTra.Util.TextRange(expectedLParOffset));

            PopupParameterInfoInEditor(editor, rangeMarker, signature);
        }

        public void PopupParameterInfo(JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup.ILookupWindow lookupWindow)
        {
            myParameterInfoHandler = new LookupParameterInfoHandler(lookupWindow);
            PopupParameterInfo();
        }

        private void PopupParameterInfoInEditor(IEditor editor, IRangeMarker rangeMarker, 
            JetBrains.MelbeTra.Psi.IDeclaredElement signature)
        {
            myAlarm.CancelAllRequests();


            EditorPopupRequest request = new EditorPopupRequest(editor, rangeMarker, this);

            request.Signature = signature;
            // The request runs after AutopopupDelay; even with the default 0, it goes through the
            // alarm rather than being called here.
            myAlarm.AddRequest(new AlarmRequest(request.PopupParameterInfo), AutopopupDelay);
        }


        /// <summary>
        /// Captures the editor, anchor and signature so the handler is built when the alarm fires
        /// rather than when the request is made.
        /// </summary>
        private class EditorPopupRequest
        {
            private IEditor myEditor;
            private IRangeMarker myRangeMarker;
            private ParameterInfoPopupControllerImpl myParameterInfoPopupControllerImpl;

            public JetBrains.MelbeTra.Psi.IDeclaredElement Signature
            {
                get { return mySignature; }
                set { mySignature = value; }
            }
            private JetBrains.MelbeTra.Psi.IDeclaredElement mySignature = null;
            
            public EditorPopupRequest(IEditor editor, IRangeMarker rangeMarker, 
                ParameterInfoPopupControllerImpl parameterInfoPopupControllerImpl)
            {
                myEditor = editor;
                myRangeMarker = rangeMarker;
                myParameterInfoPopupControllerImpl = parameterInfoPopupControllerImpl;
            }

            public void PopupParameterInfo()
            {
                // Without a range marker, the handler is given offset -1.
                myParameterInfoPopupControllerImpl.myParameterInfoHandler = new EditorParameterInfoHandler(myEditor, (myRangeMarker == null) ? -1 : myRangeMarker.Range.StartOffset);
                myParameterInfoPopupControllerImpl.PopupParameterInfo();
                // Applied to whatever controller is on top after the popup attempt; a null
                // signature matches nothing there.
                myParameterInfoPopupControllerImpl.SetSignature(mySignature);
            }
        }
        
        
        public void PopupParameterInfo(IEditor editor)
        {
            // Marks this as an explicit request so that a lookup window shown afterwards does not
            // cancel it.
            myIgnoreLookup = true;
            PopupParameterInfoInEditor(editor, null, null);
        }

        public void PopupParameterInfo(IParameterInfoHandler parameterInfoHandler)
        {
            myParameterInfoHandler = parameterInfoHandler;
            PopupParameterInfo();
        }

        #endregion

        private void PopupParameterInfo()
        {
            // Returns without pushing when the top controller already matches the current context,
            // so a repeated request does not stack duplicates.
            if (IsParameterInfoAvailableInCurrentContext) return;

            ParameterInfoController controller = new ParameterInfoController(myParameterInfoHandler);
            myControllers.Push(controller);
            
            controller.Detached += this.ControllerDetached;
            // Detached is hooked before Execute, so a controller whose handler yields no context,
            // and therefore detaches at once, is removed straight away.
            controller.Execute();
        }

        private void ControllerDetached(object sender, EventArgs e)
        {
            ParameterInfoController controller = (ParameterInfoController) sender;
            controller.Detached -= this.ControllerDetached;

            // Rebuilds the stack without the detached controller, which need not be on top.
            // Popping and pushing reverses the order and the copy reverses it back, so the rest keep their order.
            Stack tmp = myControllers;
            myControllers = new Stack();
            // Example: with A on top of B on top of C and B detached, the loop builds C over A,
            // and copying that stack gives A over C again.
            while(tmp.Count > 0)
            {
                object o = tmp.Pop();
                if (o != sender)
                {
                    myControllers.Push(o);
                }
            }
            myControllers = new Stack(myControllers);
        }

        #region IShellComponent Members

        public void OnShellStartup()
        {
            // Key presses and lookup windows are what cancel or start delayed editor popups, so
            // both are hooked once at shell startup.
            Shell.Instance.EditorManager.KeyPressed += EditorManager_KeyPressed;
            LookupWindowManager.Instance.LookupWindowShown += LookupWindowShown;
        }

        #endregion

        #region IComponent Members

        public void Init()
        {
        }

        public void Dispose()
        {
        }

        #endregion

        #region IXmlExternalizable Members

        public void ReadFromXml(XmlElement element)
        {
            ReflectionUtil.ReadSimpleXml(element, this);
        }

        public void WriteToXml(XmlDocument document, XmlElement element)
        {
            ReflectionUtil.WriteSimpleXml(document, element, this);
        }

        /// <summary>
        /// The form the component container calls: writes through the method above and tells
        /// whether anything was written.
        /// </summary>
        public bool WriteToXml(XmlElement element)
        {
            // An element counts as written if it gained any child node or attribute.
            WriteToXml(element.OwnerDocument, element);
            return element.HasChildNodes || element.Attributes.Count > 0;
        }

        #endregion

        #region IXmlExternalizableComponent Members

        public string TagName
        {
            get { return "ParameterInfoPopupController"; }
        }



        #endregion

        private void LookupWindowShown(object sender, EventArgs e)
        {
            // A lookup window normally cancels the pending editor popup; after an explicit
            // invocation it is spared once.
            if (!myIgnoreLookup)
            {
                myAlarm.CancelAllRequests();
            }
            myIgnoreLookup = false;
        }

        private void EditorManager_KeyPressed(object sender, JetBrains.MelbeTra.Editor.KeyPressedEventArgs e)
        {
            if (!e.IsChar)
            {
                // Bare Ctrl and Shift presses return here, so pressing a modifier alone does not
                // cancel a pending request.
                if (e.Key == Keys.ControlKey || e.Key == Keys.ShiftKey) return;
            }

            myAlarm.CancelAllRequests();
            
            if (e.IsChar)
            {
				char ch = e.Char;
                // Typing an opening parenthesis schedules a popup anchored at the caret, unless
                // autopopup is off or VS completion is in use; any other key only cancels.
                if (ch == '(' && myAutopopupOn && !CodeCompletionController.Instance.UseVSCompletion)
                {
                    PopupParameterInfoInEditor(e.Editor, e.Editor.Document.CreateRangeMarker(new JetBrains.MelbeTra.Util.TextRange(e.Editor.CaretModel.GetOffset())), null);
                }
            }
        }
    }
}
