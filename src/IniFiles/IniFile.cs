using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using GTA.Math;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using Localization;
using ScriptHost;

namespace IniFiles
{
    public partial class IniFile
    {
        private object path;

        [DllImport("Kernel32", EntryPoint = "GetPrivateProfileString", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int GetPrivateProfileString([MarshalAs(UnmanagedType.VBByRefStr)] ref string section, [MarshalAs(UnmanagedType.VBByRefStr)] ref string key, [MarshalAs(UnmanagedType.VBByRefStr)] ref string defaultValue, StringBuilder result, int size, [MarshalAs(UnmanagedType.VBByRefStr)] ref string fileName);
        [DllImport("Kernel32", EntryPoint = "WritePrivateProfileString", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern int WritePrivateProfileString([MarshalAs(UnmanagedType.VBByRefStr)] ref string section, [MarshalAs(UnmanagedType.VBByRefStr)] ref string key, [MarshalAs(UnmanagedType.VBByRefStr)] ref string value, [MarshalAs(UnmanagedType.VBByRefStr)] ref string fileName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildFilePath(string directory = "")
        {
            string result;
            try
            {
                string fileName = NativeCalls.eds() + HashLookup.kgy(42574);
                // A blank or whitespace-only directory falls back to the other base folder; a
                // non-blank one is concatenated as is, so it must already end with a separator.
                if (Operators.CompareString(directory.Trim(), "", false) != 0)
                {
                    result = directory + fileName;
                }
                else
                {
                    result = NativeCalls.eas() + fileName;
                }
            }
            catch (Exception)
            {
                // Any failure while building the name yields a fixed fallback path instead of
                // propagating.
                result = HashLookup.kgy(42586);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3 ReadOrWriteVector3(string section, string key, Vector3 defaultValue, bool writeIfMissing = true)
        {
            string value = ReadValue(section, key, HashLookup.kgy(42418)).ToLower();
            Vector3 result = defaultValue;
            // This probe entry is written on every call, even when the key is missing, so the file
            // always gains this entry.
            WriteValue(HashLookup.kgy(42656), HashLookup.kgy(4922), Conversions.ToString(0.1));
            if (Operators.CompareString(value, HashLookup.kgy(42418), false) != 0)
            {
                // Reads back the value just written (0.1) to learn which separator the conversion
                // routines produced, then rewrites the stored text to use that separator before
                // parsing.
                string separatorTest = ReadValue(HashLookup.kgy(42656), HashLookup.kgy(4922), HashLookup.kgy(1334));
                if (separatorTest.Contains(HashLookup.kgy(16816)))
                {
                    value = value.Replace(HashLookup.kgy(42666), HashLookup.kgy(16816));
                }
                else if (separatorTest.Contains(HashLookup.kgy(42666)))
                {
                    value = value.Replace(HashLookup.kgy(16816), HashLookup.kgy(42666));
                }

                // A position is stored as three numbers joined by ';', so a decimal comma inside
                // each number does not clash with the field separator.
                string[] parts = value.Split(new char[1] { ';' });
                // Any other count of parts keeps the default; a stored value with a bad number
                // also keeps the default because the conversion exception is swallowed.
                if (parts.Count() == 3)
                {
                    try
                    {
                        result = new Vector3(Conversions.ToSingle(parts[0]), Conversions.ToSingle(parts[1]), Conversions.ToSingle(parts[2]));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (writeIfMissing)
            {
                WriteVector3(section, key, defaultValue);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteVector3(string section, string key, Vector3 value)
        {
            string text = string.Concat(new string[5] { Conversions.ToString(value.X), HashLookup.kgy(39362), Conversions.ToString(value.Y), HashLookup.kgy(39362), Conversions.ToString(value.Z) });
            WriteValue(section, key, text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReadOrWriteBool(string section, string key, bool defaultValue, bool writeIfMissing = true)
        {
            string value = ReadValue(section, key, HashLookup.kgy(42418)).ToLower();
            // Any value other than the two accepted spellings reads as false, including garbage;
            // the value was lower-cased first, so the match ignores case.
            bool result = Operators.CompareString(value, HashLookup.kgy(42672), false) == 0 || Operators.CompareString(value, HashLookup.kgy(1340), false) == 0;
            // With writeIfMissing false a missing key falls through to the comparison above, which
            // yields false rather than the default.
            if (writeIfMissing && Operators.CompareString(value, HashLookup.kgy(42418), false) == 0)
            {
                WriteValue(section, key, Conversions.ToString(defaultValue));
                return defaultValue;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadOrWriteString(string section, string key, string defaultValue, bool writeIfMissing = true)
        {
            string value = ReadValue(section, key, HashLookup.kgy(42418));
            if (Operators.CompareString(value, HashLookup.kgy(42418), false) == 0)
            {
                value = defaultValue;
                if (writeIfMissing)
                {
                    WriteValue(section, key, defaultValue);
                }
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Keys ReadOrWriteKeys(string section, string key, Keys defaultValue, bool writeIfMissing = true)
        {
            string value = ReadValue(section, key, HashLookup.kgy(42418));
            // When the key is missing and writing is disabled, the sentinel text reaches
            // Enum.Parse, fails, and the default is returned by the catch.
            if (writeIfMissing && Operators.CompareString(value, HashLookup.kgy(42418), false) == 0)
            {
                WriteValue(section, key, defaultValue.ToString());
                return defaultValue;
            }

            Keys result;
            try
            {
                // Parsing is case-sensitive, so the name must match the Keys member exactly, or a
                // number that Enum.Parse accepts.
                result = (Keys)Enum.Parse(typeof(Keys), value, false);
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ReadOrWriteDouble(string section, string key, double defaultValue, bool writeIfMissing = true)
        {
            string value = ReadValue(section, key, HashLookup.kgy(42418));
            if (writeIfMissing && Operators.CompareString(value, HashLookup.kgy(42418), false) == 0)
            {
                WriteValue(section, key, Conversions.ToString(defaultValue));
                return defaultValue;
            }

            // Same separator probe as for positions: write 0.1, read it back, and align the stored
            // value with whatever separator that round trip produced.
            WriteValue(HashLookup.kgy(42656), HashLookup.kgy(4922), Conversions.ToString(0.1));
            string separatorTest = ReadValue(HashLookup.kgy(42656), HashLookup.kgy(4922), HashLookup.kgy(1334));
            if (separatorTest.Contains(HashLookup.kgy(16816)))
            {
                value = value.Replace(HashLookup.kgy(42666), HashLookup.kgy(16816));
            }
            else if (separatorTest.Contains(HashLookup.kgy(42666)))
            {
                value = value.Replace(HashLookup.kgy(16816), HashLookup.kgy(42666));
            }

            double result;
            // Tries the value as stored, then with the separator swapped one way, then the other
            // way, so a file written under either decimal convention still parses; only when all
            // three fail is the default returned.
            if (!double.TryParse(value, out result))
            {
                value = value.Replace(HashLookup.kgy(16816), HashLookup.kgy(42666));
                if (!double.TryParse(value, out result))
                {
                    value = value.Replace(HashLookup.kgy(42666), HashLookup.kgy(16816));
                    if (!double.TryParse(value, out result))
                    {
                        result = defaultValue;
                    }
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ReadOrWriteInt32(string section, string key, int defaultValue, bool writeIfMissing = true)
        {
            string value = ReadValue(section, key, HashLookup.kgy(42418));
            if (writeIfMissing && Operators.CompareString(value, HashLookup.kgy(42418), false) == 0)
            {
                // Returns early like the other readers: the sentinel text may itself parse as a
                // number.
                WriteValue(section, key, Conversions.ToString(defaultValue));
                return defaultValue;
            }

            int result;
            if (!int.TryParse(value, out result))
            {
                result = defaultValue;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Color ReadOrWriteColor(string section, string key, Color defaultValue, bool writeIfMissing = true)
        {
            string value = ReadValue(section, key, HashLookup.kgy(42418));
            if (writeIfMissing && Operators.CompareString(value, HashLookup.kgy(42418), false) == 0)
            {
                WriteColor(section, key, defaultValue);
            }

            Color result = defaultValue;
            string[] parts = value.Split(new char[1] { ';' });
            // A colour is stored as four ';'-separated integers in Color.FromArgb order: alpha,
            // red, green, blue; out-of-range parts throw and leave the default.
            if (parts.Count() == 4)
            {
                try
                {
                    result = Color.FromArgb(Conversions.ToInteger(parts[0]), Conversions.ToInteger(parts[1]), Conversions.ToInteger(parts[2]), Conversions.ToInteger(parts[3]));
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IniFile(string filePath = "", string directory = "")
        {
            Bootstrap.kjx();
            if (Operators.CompareString(filePath, "", false) != 0)
            {
                path = filePath;
            }
            else
            {
                // An explicit filePath wins; otherwise a shared path is used, and only when that
                // is empty is one built from the directory.
                path = NativeCalls.dtp;
                if (Operators.CompareString((string)path, "", false) == 0)
                {
                    path = BuildFilePath(directory);
                }
            }

            // The constructor throws rather than leaving an object bound to a file that cannot be
            // created.
            if (!EnsureFileExists())
            {
                throw new Exception(HashLookup.kgy(42698) + path);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EnsureFileExists()
        {
            if (!File.Exists((string)path))
            {
                try
                {
                    string folder = Path.GetDirectoryName((string)path);
                    // Folder creation errors are ignored; if the folder is still missing,
                    // CreateText below throws out of the constructor.
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                }
                catch (Exception)
                {
                }

                // Creates an empty file and closes it at once so the profile API can later write
                // to it.
                File.CreateText((string)path).Dispose();
            }

            return File.Exists((string)path);
        }
    }
}
