using System.Collections.Generic;
using System.Windows.Forms;
using IniFiles;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // A named set of hotkeys. Each hotkey is a key kept in a settings file (section: the map's
        // name) and a game control; it counts as pressed once for each key-down event of its key
        // (SetKeyState) and for each press of its control.
        internal partial class KeyMap
        {
            private readonly string name;
            private readonly List<KeyMapEntry> entries = new List<KeyMapEntry>();

            internal KeyMap(string name)
            {
                this.name = name;
            }

            // Reads the key stored under caption in the map's section of settings, writing
            // Keys.None there when it is missing (then only the control counts). The remaining
            // arguments are passed as "", false, false by the only caller and change nothing here.
            internal KeyMapEntry Register(string caption, controls control, controllerControls padControl, IniFile settings, string p4, bool p5, bool p6)
            {
                KeyMapEntry entry = new KeyMapEntry();
                entry.Key = settings.ReadOrWriteKeys(name, caption, Keys.None, true);
                entry.Control = control;
                entry.PadControl = padControl;
                entries.Add(entry);
                return entry;
            }

            // A key-down event: every hotkey on that key counts as pressed.
            internal void SetKeyState(Keys key)
            {
                foreach (KeyMapEntry entry in entries)
                {
                    if (entry.Key != Keys.None && entry.Key == key)
                    {
                        entry.Pressed = true;
                    }
                }
            }

            // Called every frame; while on, the game does not act on the hotkeys' controls, so
            // they act only as the mod's hotkeys.
            internal void SetFlag(bool on)
            {
                if (!on)
                {
                    return;
                }
                foreach (KeyMapEntry entry in entries)
                {
                    eha(entry.Control, false);
                    if (entry.PadControl != controllerControls.None)
                    {
                        eha((controls)entry.PadControl, false);
                    }
                }
            }

            internal partial class KeyMapEntry
            {
                internal Keys Key;
                internal controls Control;
                internal controllerControls PadControl;
                internal bool Pressed;

                // True once for each press of the key or the control since the last call.
                internal bool GetValue()
                {
                    bool pressed = Pressed || egu(Control, false) || (PadControl != controllerControls.None && egu((controls)PadControl, false));
                    Pressed = false;
                    return pressed;
                }
            }
        }
    }
}
