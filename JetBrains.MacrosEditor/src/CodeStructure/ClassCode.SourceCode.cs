using JetBrains.MelbeTra.Util;

namespace JetBrains.MacrosEditor.CodeStructure {
	public partial class ClassCode {
		/// <summary>
		/// The class compiled is the text its tab holds, its head with it; while that is empty, an
		/// empty public class of the class's name, which the tab is given to start with.
		/// </summary>
		void UpdateSourceCode() {
			if (myCurrentSourceCode.Length == 0)
				myFullClassCode = "public class " + myClassName + "\n{\n}\n";
			else
				myFullClassCode = myCurrentSourceCode;
			myClassCodeRange = new TextRange(0, myFullClassCode.Length);
		}
	}
}
