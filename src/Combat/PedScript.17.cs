using System;
using System.Runtime.CompilerServices;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Combat
{
	public partial class PedScript : Script
	{
		private partial class EntityLightPulse
		{
			private object entity;

			private DateTime createdAt;

			/// <summary>
			/// Each new pulse resets itself, registers in zoneRecords and stamps its creation time,
			/// in that order.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public EntityLightPulse(Prop prop)
			{
				Reset();
				entity = prop;
				zoneRecords.Add(this);
				createdAt = DateAndTime.Now;
			}
		}

	}
}
