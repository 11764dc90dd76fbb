namespace Combat
{
	public partial class PedScript
	{
		private partial class PedState
		{
			/// <summary>
			/// Numbering starts at 1, so 0 is not a valid value.
			/// </summary>
			public enum TPunchHitSound
			{
                basic = 1,
				medium = 2,
                strong = 3
			}

			/// <summary>
			/// Values start at 0 for none and rise by one in declaration order.
			/// </summary>
			public enum TForcedFlightState
			{
                none = 0,
				idle,
				slow,
				fast,
				hyper
			}

			/// <summary>
			/// Values run 0 to 14 contiguously; 6 is named as the default.
			/// </summary>
			public enum TVisionMode
			{
				normal = 0,
				Level1 = 1,
				Level2 = 2,
				Level3 = 3,
				Level4 = 4,
				Level5 = 5,
				default_mode = 6,
				Level7 = 7,
				Level8 = 8,
				Level9 = 9,
				Level10 = 10,
				Level11 = 11,
				Level12 = 12,
				Level13 = 13,
				Level14 = 14
			}
		}
	}
}
