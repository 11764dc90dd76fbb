namespace Engine
{
    internal static partial class NativeCalls
    {
        internal partial class CameraRig
        {
            // Only PedScript.RunCameraRig names this type, and nothing calls that helper or makes a
            // rig, so no use says what a rig holds or does.
            internal void Update() { throw new System.NotImplementedException(); }
        }
    }
}
