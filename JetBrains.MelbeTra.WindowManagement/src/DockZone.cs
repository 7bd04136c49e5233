namespace JetBrains.MelbeTra.WindowManagement
{
	/// <summary>
	/// Used to determine which edge of a panel the mouse is close enough to dock to.
	/// </summary>
	enum DockZone : short
	{
		/// <summary>
		/// With ESide as declared, the edge zones come to LEFT 1, TOP 2, RIGHT 3 and BOTTOM 4. The
		/// corner zones then run 5 to 8 and ZONE_IN is 9.
		/// </summary>
		ZONE_OUT = 0,
		NONE = ZONE_OUT,

		ZONE_LEFT = (short) ESide.LEFT + 1,
		ZONE_TOP = 2,
		ZONE_RIGHT = (short) ESide.RIGHT + 1,
		ZONE_BOTTOM = 4,

		ZONE_LEFT_TOP = ZONE_LEFT + 4,
		ZONE_LEFT_BOTTOM = ZONE_LEFT + 5,
		ZONE_RIGHT_TOP = ZONE_LEFT + 6,
		ZONE_RIGHT_BOTTOM = ZONE_LEFT + 7,

		ZONE_IN = ZONE_LEFT + 8,
	};
}
