using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NAudio.Wave;
using App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
namespace App
{
	public partial class MediaPlayer
	{
		public partial class Squad
		{
			public partial class Combatant
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				private Ped FindPed(Ped o)
				{
					List<Entity> candidates = new List<Entity>();
					List<Entity> tracked = new List<Entity>();
					candidates.AddRange(Engine.NativeCalls.edh());
					// Walks backwards so RemoveAt does not shift entries still to be visited.
					for (int index = CountEntities(candidates) - 1; index >= 0; index--)
					{
						try
						{
							Entity e = candidates[index];
							if (IsAvailable(e) && e.IsAlive)
							{
								if (IsEligible(e) && !IsHumanPed((Ped)e))
								{
									candidates.RemoveAt(index);
								}
								else if (IsEntityTracked(e))
								{
									// Claimed peds are kept aside rather than dropped, so they
									// remain a last resort when nothing unclaimed qualifies.
									candidates.RemoveAt(index);
									tracked.Add(e);
								}
							}
						}
						catch (Exception ex)
						{
							ProjectData.SetProjectError(ex);
							ClearError();
						}
					}
					// Handled members skip blacklistIds, hidden ones skip blockedIds; other
					// members exclude nobody.
					List<int> excluded = new List<int>();
					if (IsHandled)
					{
						excluded.AddRange(((Squad)owner).blacklistIds);
					}
					else if (IsHidden)
					{
						excluded.AddRange(((Squad)owner).blockedIds);
					}
					foreach (Entity e in candidates)
					{
						try
						{
							if (IsAvailable(e) && !excluded.Contains(GetHandle(e)) && IsEntityAlive(e))
							{
								if (Engine.NativeCalls.epv(o, e, 1) || (IsEligible(e) && IsInCombatWith((Ped)e, o)))
								{
									return (Ped)e;
								}
							}
						}
						catch (Exception ex)
						{
							ProjectData.SetProjectError(ex);
							ProjectData.ClearProjectError();
						}
					}
					if (IsHandled)
					{
						foreach (Entity e in candidates)
						{
							try
							{
								if (IsAvailable(e) && !excluded.Contains(GetHandle(e)) && IsEntityAlive(e))
								{
									if (IsEligible(e) && GetWantedLevel(GetPlayer()) > 0 && Engine.NativeCalls.ehu(e))
									{
										return (Ped)e;
									}
								}
							}
							catch (Exception ex)
							{
								ProjectData.SetProjectError(ex);
								ClearError();
							}
						}
					}
					foreach (Entity e in tracked)
					{
						if (IsAvailable(e) && !excluded.Contains(e.Handle) && IsEntityAlive(e))
						{
							return (Ped)e;
						}
					}
					return null;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				private bool IsEntityTracked(Entity o)
				{
					List<Combatant> matches = new List<Combatant>();
					foreach (Combatant z in ((Squad)owner).entries)
					{
						// Members only compete for targets within their own category: handled,
						// hidden, or neither.
						bool sameGroup = (IsHandled && z.IsHandled) || (IsHidden && z.IsHidden) || (!IsHandled && !IsHidden && !z.IsHandled && !z.IsHidden);
						if (sameGroup)
						{
							matches.Add(z);
						}
					}
					foreach (Combatant z in matches)
					{
						try
						{
							// A teammate's claim counts only while the target's health is below
							// 500.
							if (z != this && AreSame(z.Value, o) && GetHealth(o) < 500)
							{
								return true;
							}
						}
						catch (Exception exc)
						{
							// A failure on one teammate is recorded and the scan moves on to the
							// next.
							RecordError(exc);
							ClearError();
						}
					}
					return false;
				}
			}
		}
	}
}
