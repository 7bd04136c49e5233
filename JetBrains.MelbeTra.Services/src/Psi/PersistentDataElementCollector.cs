/*
 * Collects, during a recursive walk, the elements that carry persistent data under the given key.
 */
namespace JetBrains.MelbeTra.Psi {
	using JetBrains.MelbeTra.Util;

	public class PersistentDataElementCollector : RecursiveElementCollector {
		private Key myKey;

		public Key Key {get { return myKey; }}

		public PersistentDataElementCollector(Key key) { myKey = key; }

		protected override bool Accept(IElement element) { return element.GetPersistentData(myKey) != null; }
	}
}
