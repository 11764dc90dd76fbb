using System.Drawing;
using System.Text;
using Microsoft.VisualBasic.CompilerServices;

namespace IniFiles
{
    // The plain readers and writers the ReadOrWrite* members build on: thin wrappers of the two
    // Kernel32 profile calls declared in IniFile.cs, on the file in `path`.
    public partial class IniFile
    {
        // Size of the buffer a value is read into; a longer value comes back cut to this length
        // less one.
        private const int ValueBufferSize = 2048;

        // The value of key in section, or defaultValue when the file has no such key.
        public string ReadValue(string section, string key, string defaultValue)
        {
            StringBuilder result = new StringBuilder(ValueBufferSize);
            string fileName = (string)path;
            GetPrivateProfileString(ref section, ref key, ref defaultValue, result, result.Capacity, ref fileName);
            return result.ToString();
        }

        public void WriteValue(string section, string key, string value)
        {
            string fileName = (string)path;
            WritePrivateProfileString(ref section, ref key, ref value, ref fileName);
        }

        public void WriteBool(string section, string key, bool value)
        {
            WriteValue(section, key, Conversions.ToString(value));
        }

        // Four ';'-separated integers in Color.FromArgb order (alpha, red, green, blue), the form
        // ReadOrWriteColor reads.
        public void WriteColor(string section, string key, Color value)
        {
            WriteValue(section, key, string.Join(";", new string[] { Conversions.ToString((int)value.A), Conversions.ToString((int)value.R), Conversions.ToString((int)value.G), Conversions.ToString((int)value.B) }));
        }
    }
}
