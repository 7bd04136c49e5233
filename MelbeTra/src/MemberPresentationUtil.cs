using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
	/// <summary>
	/// Provides utility functions for various members presentation across UI.
	/// </summary>
	public sealed class MemberPresentationUtil
	{
		private MemberPresentationUtil()
		{
		}

		/// <summary>
		/// Returns inheritance info for a given member (whether it inherits something from another class or interface)
		/// </summary>
		/// <param name="overridableMember">Member</param>
		/// <returns>Inheritance info</returns>
		public static IconInfo GetInheritanceInfo(IOverridableMember overridableMember)
		{
			Logger.Assert(overridableMember != null, "overridableMember != null");
			IOverridableMember[] overridableMembers = overridableMember.GetImmediateSuperMembers(true);
			IconInfo info = new IconInfo();
			// Superinterfaces set Implements and superclasses set Overrides; the loop stops once
			// both are known.
			foreach (IOverridableMember overridable in overridableMembers)
			{
				if (!info.Implements && (overridable.GetContainingType() is IInterface))
					info.Implements = true;
				if (!info.Overrides && (overridable.GetContainingType() is IClass))
					info.Overrides = true;
				if (info.Implements && info.Overrides)
					break;
			}
			return info;
		}

		/// <summary>
		/// Holds information about which icons are to be shown for the member
		/// </summary>
		public struct IconInfo
		{
			private bool myImplements;
			private bool myOverrides;
			public bool Implements
			{
				get
				{
					return myImplements;
				}
				set
				{
					myImplements = value;
				}
			}
			public bool Overrides
			{
				get
				{
					return myOverrides;
				}
				set
				{
					myOverrides = value;
				}
			}
		}
	}
}
