/*
 * Decides whether a property or indexer can be read or written, counting accessors inherited
 * through overrides. When the member itself lacks the accessor and is an override, each step moves
 * to the first immediate super member declared in a class, passing over interface members, and
 * succeeds as soon as one has the accessor. The walk ends at a member that is not an override or
 * when no such class super member exists. A variable that is not a property answers from its own
 * flag only.
 */
namespace JetBrains.MelbeTra.Psi {
	public abstract class RWUtil {
		public static bool IsReadable(IVariable variable) {
			if (variable.IsReadable)
				return true;
			if (!(variable is IProperty))
				return false;
			IProperty curProperty = (IProperty) variable;
			// E.g. an overriding property that declares only a setter over a base property with a
			// getter is still readable.
			while (curProperty.IsOverride) {
				bool superClassClass = false;
				IProperty superSuperProperty;
				foreach (var superMember in curProperty.GetImmediateSuperMembers(false)) {
					superSuperProperty = (IProperty) superMember;
					if (superSuperProperty.GetContainingType() is IClass) {
						curProperty = superSuperProperty;
						superClassClass = true;
						break;
					}
				}
				if (!superClassClass)
					break;
				if (curProperty.IsReadable)
					return true;
			}
			return false;
		}

		public static bool IsWritable(IVariable variable) {
			if (variable.IsWritable)
				return true;
			if (!(variable is IProperty))
				return false;
			IProperty curProperty = (IProperty) variable;
			while (curProperty.IsOverride) {
				bool superClassClass = false;
				IProperty superSuperProperty;
				foreach (var superMember in curProperty.GetImmediateSuperMembers(false)) {
					superSuperProperty = (IProperty) superMember;
					if (superSuperProperty.GetContainingType() is IClass) {
						curProperty = superSuperProperty;
						superClassClass = true;
						break;
					}
				}
				if (!superClassClass)
					break;
				if (curProperty.IsWritable)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Same walk as for properties, applied to indexers.
		/// </summary>
		public static bool IsReadable(IIndexer indexer) {
			if (indexer.IsReadable)
				return true;
			while (indexer.IsOverride) {
				bool superClassClass = false;
				IIndexer superSuperIndexer;
				foreach (var superMember in indexer.GetImmediateSuperMembers(false)) {
					superSuperIndexer = (IIndexer) superMember;
					if (superSuperIndexer.GetContainingType() is IClass) {
						indexer = superSuperIndexer;
						superClassClass = true;
						break;
					}
				}
				if (!superClassClass)
					break;
				if (indexer.IsReadable)
					return true;
			}
			return false;
		}

		public static bool IsWritable(IIndexer indexer) {
			if (indexer.IsWritable)
				return true;
			while (indexer.IsOverride) {
				bool superClassClass = false;
				IIndexer superSuperIndexer;
				foreach (var superMember in indexer.GetImmediateSuperMembers(false)) {
					superSuperIndexer = (IIndexer) superMember;
					if (superSuperIndexer.GetContainingType() is IClass) {
						indexer = superSuperIndexer;
						superClassClass = true;
						break;
					}
				}
				if (!superClassClass)
					break;
				if (indexer.IsWritable)
					return true;
			}
			return false;
		}

		protected RWUtil() { }
	}
}
