using System.Runtime.CompilerServices;

internal sealed class Fnv1aHasher
{
    private static Fnv1aHasher instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static uint ComputeStringHash(string s)
    {
        // FNV-1a 32-bit offset basis; a null string skips the loop and returns this value.
        uint hash = 2166136261u;
        if (s != null)
        {
            for (int index = 0; index < GetLength(s); index++)
            {
                // XOR before multiplying by the FNV prime is what makes this FNV-1a; the product
                // wraps modulo 2^32 because the code is unchecked. Each UTF-16 char is used whole,
                // not split into bytes.
                hash = (GetCharAt(s, index) ^ hash) * 16777619u;
            }
        }
        return hash;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static char GetCharAt(object o, int s)
    {
        return ((string)o)[s];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static int GetLength(object o)
    {
        return ((string)o).Length;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static bool IsHasherNull()
    {
        return instance == null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static Fnv1aHasher GetHasher()
    {
        return instance;
    }
}
