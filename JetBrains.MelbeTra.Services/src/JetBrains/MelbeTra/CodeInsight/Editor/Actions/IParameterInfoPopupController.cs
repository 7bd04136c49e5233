/*
 * A shell component that opens parameter info popups in four ways: from an editor with an expected
 * left-parenthesis offset and signature, from an editor alone, from a ready handler, or from a
 * lookup window. It also holds the autopopup switch and delay, steps the shown documentation
 * across signatures, reports availability and brings the popup to the top.
 */
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public interface IParameterInfoPopupController : IShellComponent 
	{
		bool AutopopupOn {
			get  ;
			set  ;
		}		
		
		int  AutopopupDelay {
			get  ;			
			set  ;			
		}		
		
		void PopupParameterInfo(IEditor editor, int expectedLParOffset, IDeclaredElement signature);		
		void PopupParameterInfo(IEditor editor);		
		void PopupParameterInfo(IParameterInfoHandler handler);		
		void PopupParameterInfo(ILookupWindow lookupWindow);		
		void ShowDocForNextSignature();		
		void ShowDocForPreviousSignature();
		bool IsParameterInfoAvailableInCurrentContext {
			get  ;			
		}		
		
		void MoveParameterInfoOnTop();
	}
}
