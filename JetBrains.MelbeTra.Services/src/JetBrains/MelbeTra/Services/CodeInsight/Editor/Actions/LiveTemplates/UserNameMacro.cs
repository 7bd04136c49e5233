/*
 * Defines the getUserName macro, which takes no parameters and yields the current operating-system
 * user name from Environment.UserName. The quick result and the single lookup item carry the same
 * value.
 */
using System;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class UserNameMacro : IMacro
	{
	  public UserNameMacro()
	  {
	  }

	  #region IMacro Members

		public string Name
		{
			get { return "getUserName"; }
		}

		public string Description
		{
			get { return "Short user name"; }
		}

		public string LongDescription
		{
			get { return Resources.ResourcesMessages.GetUserNameMacroDescription(); }
		}

	  public MacroParameterDescription[] ParameterDescriptions
		{
			get { return new MacroParameterDescription[0]; }
		}

		public string PlaceholderValue
		{
			get { return "a"; }
		}

		public string EvaluateQuickResult(IMacroParameter[] parameters, IExpressionContext context)
		{
			return (Evaluate(context));
		}

		public ILookupItem[] EvaluateLookupItems(IMacroParameter[] parameters, IExpressionContext context)
		{
      return new ILookupItem[] {new TextLookupItem(Evaluate(context))};
		}

		/// <summary>
		/// Neither the context nor the parameters affect the value. The loader's parameter-count
		/// check rejects snippets that pass this macro any parameter.
		/// </summary>
		private string Evaluate(IExpressionContext context)
		{
			return Environment.UserName;
		}

		#endregion
	}
}
