/*
 * Holds the text ranges of the parts of a declared element's presented text: kind, access rights,
 * static, type, scalar type, name, parameter list, each parameter, container and constant value. A
 * part starts as TextRange.InvalidRange and keeps that value when it has no position. Offset
 * passes the same start position and amount to OffsetSingleRange for every range, including every
 * range nested in each parameter.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi 
{
	public partial class DeclaredElementPresenterMarking 
	{
		public class Parameter 
		{
			internal Parameter() {}

			/// <summary>
			/// A parameter counts as present exactly when its overall Range is valid.
			/// </summary>
			internal bool IsValid
			{
				get { 
					return Range.IsValid;
				}
			}

			/// <summary>
			/// Builds a shifted copy. Each valid part of p is moved by offset, and each invalid
			/// part stays invalid. Range is not copied from p; it is rebuilt by joining the valid
			/// shifted parts, so it stays invalid when p had no valid part.
			/// </summary>
			internal Parameter(Parameter p, int offset)
			{
				KindRange = p.KindRange.IsValid ? p.KindRange.Move(offset) : TextRange.InvalidRange;
				TypeRange = p.TypeRange.IsValid ? p.TypeRange.Move(offset) : TextRange.InvalidRange;
				ScalarTypeRange = p.ScalarTypeRange.IsValid ? p.ScalarTypeRange.Move(offset) : TextRange.InvalidRange;
				NameRange = p.NameRange.IsValid ? p.NameRange.Move(offset) : TextRange.InvalidRange;

				JoinWith(KindRange);
				JoinWith(TypeRange);
				JoinWith(ScalarTypeRange);
				JoinWith(NameRange);
			}

			private void JoinWith(TextRange r)
			{
				// The first valid part seeds Range, and later valid parts are joined into it.
				// Invalid parts are skipped, so the order of the calls does not matter for
				// validity.
				if (Range.IsValid) {
					if (r.IsValid) Range = Range.Join(r);
				}
				else {
					if (r.IsValid) Range = r;
				}

			}

			public TextRange Range = TextRange.InvalidRange;
			public TextRange KindRange = TextRange.InvalidRange;
			public TextRange TypeRange = TextRange.InvalidRange;
			public TextRange ScalarTypeRange = TextRange.InvalidRange;
			public TextRange NameRange = TextRange.InvalidRange;

			internal void Offset(int startPos, int offset) 
			{
				// Range is shifted together with its parts so that it stays consistent with them.
				OffsetSingleRange(ref this.Range, startPos, offset);
				OffsetSingleRange(ref this.KindRange, startPos, offset);
				OffsetSingleRange(ref this.NameRange, startPos, offset);
				OffsetSingleRange(ref this.TypeRange, startPos, offset);
				OffsetSingleRange(ref this.ScalarTypeRange, startPos, offset);
			}
		}

		internal TextRange entityKindRange = TextRange.InvalidRange;
		internal TextRange accessRightsRange = TextRange.InvalidRange;
		internal TextRange staticRange = TextRange.InvalidRange;
		internal TextRange typeRange = TextRange.InvalidRange;
		internal TextRange scalarTypeRange = TextRange.InvalidRange;
		internal TextRange nameRange = TextRange.InvalidRange;
		internal TextRange parameterListRange = TextRange.InvalidRange;
		/// <summary>
		/// Starts as null rather than an empty array, so readers must check for null before
		/// iterating.
		/// </summary>
		internal Parameter[] parameterRanges = null;
		internal TextRange containerRange = TextRange.InvalidRange;
		internal TextRange constantValueRange = TextRange.InvalidRange;

		public TextRange EntityKindRange
		{
			get { 
				return entityKindRange;
			}
		}

		public TextRange AccessRightsRange
		{
			get { 
				return accessRightsRange;
			}
		}

		public TextRange StaticRange
		{
			get { 
				return staticRange;
			}
		}

		public TextRange TypeRange
		{
			get { 
				return typeRange;
			}
		}

		public TextRange ScalarTypeRange
		{
			get { 
				return scalarTypeRange;
			}
		}

		public TextRange NameRange
		{
			get { 
				return nameRange;
			}
		}

		public TextRange ParameterListRange
		{
			get { 
				return parameterListRange;
			}
		}

		public Parameter[] ParameterRanges
		{
			get { 
				// Returns the internal array itself, so callers share it with Offset and may see
				// null.
				return parameterRanges;
			}
		}

		public TextRange ContainerRange
		{
			get { 
				return containerRange;
			}
		}

		public TextRange ConstantValueRange
		{
			get { 
				return constantValueRange;
			}
		}

		#region Same range offset support

		internal void Offset(int startPos, int offset)
		{
			OffsetSingleRange(ref this.entityKindRange, startPos, offset);
			OffsetSingleRange(ref this.accessRightsRange, startPos, offset);
			OffsetSingleRange(ref this.staticRange, startPos, offset);
			OffsetSingleRange(ref this.typeRange, startPos, offset);
			OffsetSingleRange(ref this.scalarTypeRange, startPos, offset);
			OffsetSingleRange(ref this.nameRange, startPos, offset);
			OffsetSingleRange(ref this.parameterListRange, startPos, offset);
			// Each parameter shifts its own ranges, including its overall Range, with the same
			// arguments.
			if (parameterRanges != null)
			{
				for (int i = 0; i < parameterRanges.Length; i++)
				{
					parameterRanges[i].Offset(startPos, offset);
				}
			}
			OffsetSingleRange(ref this.containerRange, startPos, offset);
			OffsetSingleRange(ref this.constantValueRange, startPos, offset);
		}

		#endregion
	}
}
