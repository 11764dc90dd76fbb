using System;
using System.Runtime.CompilerServices;

namespace q
{
    internal static class TypeHandles
    {
        // Resolves a TypeDef token (0x02xxxxxx) of this assembly to its runtime type handle.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle kka(int token)
        {
            return typeof(TypeHandles).Module.ResolveType(token).TypeHandle;
        }
    }
}
