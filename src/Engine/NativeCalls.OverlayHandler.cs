using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IniFiles;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // The on-screen list of a character's attacks: Up and Down choose one, Enter switches it
        // on or off (kept at once in the settings file), NumPad0 or Escape closes the list.
        internal partial class OverlayHandler
        {
            private IniFile settings;
            private ActionBinding binding;
            private int selected;

            internal void SetHandler(IniFile file, ActionBinding attacks)
            {
                settings = file;
                binding = attacks;
                selected = 0;
            }

            internal bool IsOpen()
            {
                return binding != null;
            }

            // Every key goes to an open list.
            internal bool HandleKeyDown(KeyEventArgs e)
            {
                if (!IsOpen())
                {
                    return false;
                }
                int count = Entries().Count;
                if (e.KeyCode == Keys.Up && count > 0)
                {
                    selected = (selected + count - 1) % count;
                }
                else if (e.KeyCode == Keys.Down && count > 0)
                {
                    selected = (selected + 1) % count;
                }
                else if (e.KeyCode == Keys.Return)
                {
                    ProcessCurrent();
                }
                else if (e.KeyCode == Keys.NumPad0 || e.KeyCode == Keys.Escape)
                {
                    Release();
                }
                return true;
            }

            // Switches the chosen attack on or off and saves the binding.
            internal void ProcessCurrent()
            {
                List<ActionBinding.AttackEntry> entries = Entries();
                if (!IsOpen() || selected >= entries.Count)
                {
                    return;
                }
                entries[selected].IsEnabled = !entries[selected].IsEnabled;
                if (settings != null)
                {
                    binding.Save(settings);
                }
            }

            // Every frame: draws the open list, one line for each attack with its key.
            internal void Update()
            {
                if (!IsOpen())
                {
                    return;
                }
                List<ActionBinding.AttackEntry> entries = Entries();
                for (int i = 0; i < entries.Count; i++)
                {
                    ActionBinding.AttackEntry entry = entries[i];
                    Color color = i == selected ? Color.Yellow : entry.IsEnabled ? Color.White : Color.Gray;
                    Trainer.MenuScreen.DrawText(entry.hfd + " " + entry.hfn, 0.4, 0.3 + i * 0.03, color, false, true, 0.3, 0, true, 80);
                }
            }

            internal void Release()
            {
                binding = null;
                settings = null;
            }

            private List<ActionBinding.AttackEntry> Entries()
            {
                List<ActionBinding.AttackEntry> entries = new List<ActionBinding.AttackEntry>();
                if (binding != null)
                {
                    foreach (ActionBinding.AttackGroup group in binding.hag)
                    {
                        entries.AddRange(group.hgz);
                    }
                }
                return entries;
            }
        }
    }
}
