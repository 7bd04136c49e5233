/*
 * Short key strings under which the reflection-based elements store their values in
 * SerializationInfo. A deserialization constructor reads each value back by the same key the
 * writer used, so renaming a key breaks reading data already written.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
	internal abstract class SerializationConstants    // does not change
	{
		public const string TYPENAME = "A";
		public const string CONSTANT = "B";
		public const string CONSTRUCTOR = "C";
		public const string DESTRUCTOR = "D";
		public const string FIELD = "E";
		public const string METHOD = "F";
		public const string PROPERTY = "G";
		public const string INDEXER = "H";
		public const string EVENT = "I";
		public const string NESTEDTYPE = "J";
		public const string MEMBER = "K";
		public const string PARAM = "L";
		public const string TYPE = "M";
		public const string DECORATION = "N";
		public const string RETURN = "O";
		public const string NAME = "P";

		public const string BASE = "R";

		public const string INTERFACE = "S";
		public const string OPERATOR = "T";
		public const string BOOL = "U";
		public const string SIGN = "V";

		public const string DELEGATE_NAME = "W";
		public const string PARAMETER_ATTRIBUTES = "X";
		public const string PARAMETER_ISPARAM = "Y";
        public const string ACCESSOR1 = "a";
        public const string ACCESSOR2 = "b";

		/// <summary>
		/// Used by several classes for one class-specific value each, such as the enum's
		/// underlying-name handle and an enum member's raw value.
		/// </summary>
		public const string MYFIELD1 = "1";

	}
}
