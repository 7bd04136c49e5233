/*
 * Presents a type as a result; Text is the type's presentable name, read on each call.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
	public class TypeResult : IResult
	{
	  private IType myType;

	  public TypeResult(IType type)
	  {
	    myType = type;
	  }

		public string Text
		{
			get
      {
        return myType.PresentableName;
      }
		}
	}
}
