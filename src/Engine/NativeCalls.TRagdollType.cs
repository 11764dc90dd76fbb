namespace Engine
{
    internal static partial class NativeCalls
    {
        // Kinds of ragdoll the ragdoll helpers take; no use fixes their values. normal is Normal
        // under its other spelling.
        internal enum TRagdollType
        {
            Default,
            FatalInjury,
            ForcedInFallback,
            Normal,
            Random,
            Unknown,
            arms_windMill,
            notSet,
            try_toStand,
            none,
            normal = Normal,
        }
    }
}
