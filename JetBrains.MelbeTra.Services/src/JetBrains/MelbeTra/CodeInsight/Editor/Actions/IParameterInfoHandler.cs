/*
 * IParameterInfoHandlerFactory checks an IDataContext with IsAvailable and creates a handler from
 * it. The handler supplies the popup's context and raises ContextChanged when that context
 * changes. It also gives the position provider, hide flags and location-adjust switch, and
 * receives callbacks around showing the window and on Detach.
 */
using System;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.PopupManager;
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public interface IParameterInfoHandler {
		void Detach			 ();

		ParameterInfoContext Context {
			get  ;
		}

		event EventHandler ContextChanged;
		IPositionProvider PositionProvider {
			get  ;
		}

		HideFlags HideFlags {
			get  ;
		}

		void BeforeShowWindow();

		void AfterShowWindow(IWindow window);

		bool AdjustWindowLocation {
			get  ;
		}
	}

	public interface IParameterInfoHandlerFactory {
		IParameterInfoHandler CreateHandler(IDataContext context);
		bool                  IsAvailable  (IDataContext context);
	}
}
