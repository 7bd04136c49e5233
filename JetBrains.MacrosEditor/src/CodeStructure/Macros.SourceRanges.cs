using JetBrains.MelbeTra.Util;

namespace JetBrains.MacrosEditor.CodeStructure
{
	public partial class Macros
	{
		/// <summary>
		/// Where the main code stands in the generated class (ConstructSources): after the usings,
		/// the context class and the class's head, before its return statement and closing braces.
		/// </summary>
		private void UpdateSourceRanges()
		{
			string mainSource = ConstructSources()[0];
			myAfterSourceCodeLength = ("\r\n" + GenReturn() + "}}}").Length;
			myBeforeSourceCodeLength = mainSource.Length - mySourceCode.Length - myAfterSourceCodeLength;
			myMainSourceRange = new TextRange(myBeforeSourceCodeLength, myBeforeSourceCodeLength + mySourceCode.Length);
		}
	}
}
