using System;
using System.Collections.Generic;
using GTA;
using Engine;

namespace Combat
{
	public partial class PedScript : Script {
		private partial class PedState {
			/// <summary>
			/// Returns a boxed bool, true when any record's Data matches the ped, false when
			/// entries is empty.
			/// </summary>
			private object FindMatchingEntry(Ped o)
			{
				foreach (AirDashRecord item in entries)
				{
					if (IsEqualObjects(item.Data, o))
					{
						return true;
					}
				}
				return false;
			}
			private void TrackEntity2(Entity o)
			{
				if (!NativeCalls.Exists(o))
				{
					return;
				}
				if (handles.Contains(o.Handle))
				{
					return;
				}
				// Only reached for an existing entity not yet listed, so lastScan moves only when
				// something new is added.
				handles.Add(GetEntityHandle(o));
				lastScan = GetNow();
			}
		}
	}
}
