using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IniFiles;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // The keys of a character's attacks: once attached to a binding it asks for a key for
        // each of its attacks in turn (each key-up event answers one; Escape leaves it without a
        // key) and keeps the binding in its settings file; while idle it follows the key of the
        // chosen attack, held or not.
        internal partial class KeyboardHandler
        {
            private IniFile settings;
            private ActionBinding binding;
            private readonly Queue<ActionBinding.AttackEntry> asking = new Queue<ActionBinding.AttackEntry>();
            private bool held;
            private DateTime heldSince;

            internal void AttachHandler(IniFile file, ActionBinding attacks)
            {
                settings = file;
                binding = attacks;
                asking.Clear();
                foreach (ActionBinding.AttackGroup group in attacks.hag)
                {
                    foreach (ActionBinding.AttackEntry entry in group.hgz)
                    {
                        asking.Enqueue(entry);
                    }
                }
            }

            // Takes the key as the answer for the attack asked for; false when nothing is asked.
            internal bool HandleKeyUp(KeyEventArgs e)
            {
                if (asking.Count == 0)
                {
                    return false;
                }
                asking.Dequeue().hfn = e.KeyCode == Keys.Escape ? Keys.None : e.KeyCode;
                if (asking.Count == 0)
                {
                    CommitChanges();
                }
                return true;
            }

            // True while attacks are still waiting for a key.
            internal bool HandleIdle()
            {
                return asking.Count > 0;
            }

            internal bool IsReady()
            {
                return binding != null && asking.Count == 0;
            }

            // Writes the binding to its settings file.
            internal void CommitChanges()
            {
                if (binding != null && settings != null)
                {
                    binding.Save(settings);
                }
            }

            // Every frame: follows the key of the chosen attack.
            internal void Process()
            {
                Keys key = IsReady() ? binding.hcg().hfn : Keys.None;
                bool down = key != Keys.None && ebe(key);
                if (down && !held)
                {
                    heldSince = DateTime.Now;
                }
                held = down;
            }

            internal bool IsPressed()
            {
                return held;
            }

            // Milliseconds the key has been held.
            internal double GetHoldTime()
            {
                return held ? DateTime.Now.Subtract(heldSince).TotalMilliseconds : 0d;
            }

            // Stops asking and forgets the key state; the binding stays.
            internal void Reset()
            {
                asking.Clear();
                held = false;
            }

            internal void ClearHandler()
            {
                Reset();
                binding = null;
                settings = null;
            }
        }
    }
}
