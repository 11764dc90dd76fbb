using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ReflectionBinding
{
    internal class MethodBinder
    {
        internal delegate void BindingCallback(object o);

        internal static object module;

        internal static object binder;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BindDelegates(int typemdt)
        {
            // 0x02000000 marks the TypeDef table, so typemdt is a row number within that table
            // rather than a full token.
            Type delegateType = ((Module)module).ResolveType(33554432 + typemdt);
            // Only public fields are returned, so non-public fields in the type are not bound.
            FieldInfo[] fields = delegateType.GetFields();
            for (int index = 0; index < fields.Length; index++)
            {
                FieldInfo field = fields[index];
                // Adding 0x06000000 turns the field's row number into a MethodDef token, which
                // requires each field row to line up with the method row of the same number.
                MethodInfo method = (MethodInfo)((Module)module).ResolveMethod(GetMetadataToken(field) + 100663296);
                // Null as the target sets a static field; an instance field or a method whose
                // signature does not match the delegate type throws.
                SetFieldValue(field, null, (MulticastDelegate)Delegate.CreateDelegate(delegateType, method));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MethodBinder()
        {
            Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MethodBinder()
        {
            // Bootstrap runs before the module is resolved, so the lookups in the same static
            // constructor happen after it.
            Initialize();
            // Every later token is resolved against the manifest module of the assembly that holds
            // this type.
            module = GetManifestModule(GetTypeOf(GetTypeHandle(33554615)).Assembly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetMetadataToken(object o)
        {
            return ((MemberInfo)o).MetadataToken;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFieldValue(object o, object s, object @as)
        {
            ((FieldInfo)o).SetValue(s, @as);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsBinderNull()
        {
            return binder == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MethodBinder GetBinder()
        {
            return (MethodBinder)binder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            ScriptHost.Bootstrap.kjx();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return q.TypeHandles.kka(token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeOf(RuntimeTypeHandle o)
        {
            return Type.GetTypeFromHandle(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetManifestModule(object o)
        {
            return ((Assembly)o).ManifestModule;
        }
    }
}
