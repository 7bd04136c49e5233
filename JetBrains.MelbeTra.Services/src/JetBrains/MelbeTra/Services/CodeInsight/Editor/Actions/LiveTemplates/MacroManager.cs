/*
 * Lazily created registry of live-template macros, filled in the constructor with a fixed list of
 * built-in macro instances in a set order. Callers reach it through Instance and can add or remove
 * macros at run time. They can also look a macro up by exact name or take a snapshot array of all
 * macros.
 */
using System.Collections;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class MacroManager
	{
		private static MacroManager ourInstance;

		private ArrayList myMacros = new ArrayList();

		private MacroManager()
		{
			AddMacro( new VariableOfTypeMacro() );
			AddMacro( new ArrayVariableMacro() );
			AddMacro( new SuggestVariableNameMacro() );
			AddMacro( new SuggestIndexVariableMacro() );
			AddMacro( new CastToLeftSideTypeMacro() );
			AddMacro( new GuessElementTypeMacro() );

			AddMacro(new CapitalizeMacro());
			AddMacro(new DecapitalizeMacro());

			AddMacro(new TypeNameMacro());
			AddMacro(new TypeMemberMacro());
				
			AddMacro(new CurrentNamespaceMacro());
			AddMacro(new LineNumberMacro());
			AddMacro(new ConstantMacro());
			AddMacro(new UserNameMacro());
			AddMacro(new FileNameMacro());
			AddMacro(new ProjectNameMacro());
			AddMacro(new SolutionNameMacro());
			AddMacro(new CurrentDateMacro());
			AddMacro(new CurrentDateTimeMacro());
			AddMacro(new FullUserNameMacro());
			AddMacro(new OutputNameMacro());
			AddMacro(new DefaultNamespaceMacro());
			AddMacro(new FileDefaultNamespaceMacro());

		  AddMacro( new GuessValueTypeMacro( ) );
		  AddMacro( new GuessKeyTypeMacro( ) );
		}

		public static MacroManager Instance
		{
			get
			{
				// The instance is created on first access, so the built-in macros are registered
				// the first time anything asks for the manager.
				if ( ourInstance == null )
				{
					ourInstance = new MacroManager();
				}
				return ourInstance;
			}
		}

		public void AddMacro(IMacro macro)
		{
			myMacros.Add(macro);
		}

		public void RemoveMacro(IMacro macro)
		{
			// ArrayList.Remove drops only the first occurrence of the macro and does nothing if
			// the macro isn't registered.
			myMacros.Remove(macro);
		}

		public IMacro GetMacroByName(string name)
		{
			// Linear scan in registration order with a case-sensitive name compare; if two macros
			// share a name, the one added first is returned, and null is returned when none
			// matches.
			foreach (IMacro macro in myMacros)
				if (macro.Name == name)
				{
					return macro;
				}
			return null;
		}

		public IMacro[] Macros
		{
			get
			{
				// Returns a new array on each read, so callers changing it don't affect the
				// registry.
				return (IMacro[]) myMacros.ToArray(typeof (IMacro));
			}
		}
	}
}
