// Stand-in for the game's script API (not the real one): native handlers that src/Combat's own
// parts need (screen position of a world point). See Native.cs for the mechanism.
using GTA.Math;

namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        /// <summary>(x, y, z, &amp;screenX, &amp;screenY): true and the point's place on screen (0..1) when the
        /// rendering camera sees it within its field of view and 300 m; otherwise false and (-1, -1).</summary>
        [Native(Hash._WORLD3D_TO_SCREEN2D)]
        static object WorldToScreen(InputArgument[] a)
        {
            Vector3 camPos = World.RenderingCamera?.Position ?? GameplayCamera.Position;
            Vector3 camRot = World.RenderingCamera?.Rotation ?? GameplayCamera.Rotation;
            float fov = World.RenderingCamera?.FieldOfView ?? GameplayCamera.FieldOfView;
            Vector3 local = Vector3.UnrotateLocal(V3(a, 0) - camPos, camRot);
            double half = System.Math.Tan(fov * System.Math.PI / 360);
            double x = 0.5 + local.X / (local.Y * half * 2), y = 0.5 - local.Z / (local.Y * half * 2);
            bool seen = local.Y > 0.01 && local.Length() <= 300 && x >= 0 && x <= 1 && y >= 0 && y <= 1;
            (a[3] as OutputArgument)?.SetResult(seen ? (float)x : -1f);
            (a[4] as OutputArgument)?.SetResult(seen ? (float)y : -1f);
            return seen;
        }
    }
}
