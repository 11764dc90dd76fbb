using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Engine;
using GTA;
using Localization;

namespace Combat
{
    public partial class PedScript : Script
    {
        private partial class PedState
        {
            public void ProcessPressedKeys()
            {
                if (!IsActive)
                {
                    return;
                }

                // Keys go first-come in Candidates2 order, so an earlier task keeps a shared key
                // and later tasks with the same key are skipped.
                List<Keys> usedKeys = new List<Keys>();
                foreach (TaskBase task in Candidates2)
                {
                    try
                    {
                        NativeCalls.ActionBinding.AttackEntry entry = (NativeCalls.ActionBinding.AttackEntry)GetSlotItem(Context, task.slot);
                        if (entry == null)
                        {
                            continue;
                        }

                        // Keys.None never counts as taken, so any number of tasks may have no key;
                        // only a real key is refused after its first claim.
                        bool isFree = entry.hfn == Keys.None || !usedKeys.Contains(entry.hfn);
                        if (!isFree)
                        {
                            // A skipped task keeps whatever InputKeys it already had; nothing here
                            // clears it.
                            continue;
                        }

                        usedKeys.Add(entry.hfn);
                        task.InputKeys = entry.hfn;
                    }
                    catch (Exception ex)
                    {
                        // A failure on one task is reported and the loop moves on, so one bad slot
                        // does not stop the others from getting keys.
                        SetErrorState(ex);
                        NativeCalls.emr(string.Concat(new string[]
                        {
                            HashLookup.kgy(49928),
                            (string)GetExceptionMessage(ex),
                            (string)LookupValue(40212),
                            (string)task.caption,
                            (string)LookupValue(16822),
                            (string)IntToString(task.slot)
                        }), true, true, true, "", 0);
                        // The error state set above is cleared after reporting, so it lasts only
                        // for this one report.
                        ClearErrorState();
                    }
                }
            }

            private bool HasPendingBindings()
            {
                foreach (TaskBase part in ActiveParts)
                {
                    if (IsHandlerActive(part))
                    {
                        return true;
                    }
                }
                return false;
            }

            private bool CanActivate()
            {
                foreach (TaskBase effect in Effects)
                {
                    // Any single effect with pain is enough; the checks below run only when no
                    // effect reports pain.
                    if (effect.HasPain())
                    {
                        return true;
                    }
                }

                return IsPickupActive(formation)
                    || ((GlideController)stateMachine).HasActivated()
                    || ((AttachmentController)ThirteenthPart).IsCounterPositive()
                    || IsSpawnTrackerDone(Anchor4);
            }

            private void RemoveEntity(Entity entity)
            {
                NativeCalls.edb(entity);
            }

            private double GetThresholdValue(Entity entity)
            {
                // A tracked entity gets the pulse amount, any other entity the tremor amount.
                if (CheckTrackedEntity(entity))
                {
                    return ((ActorData)Config).PulseAmount;
                }
                return ((ActorData)Config).TremorAmount;
            }
        }
    }
}
