// Stand-in for the game's script API (not the real one): native handlers the helper layer's
// part 3 needs (relationships, screen projection).
using System;
using GTA.Math;
using GTA.StandIn;

namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        /// <summary>0 = companion (same non-zero relationship group), 5 = hate (a fights b), else
        /// 255 (pedestrians).</summary>
        [Native(Hash.GET_RELATIONSHIP_BETWEEN_PEDS)]
        static object RelationshipBetweenPeds(InputArgument[] a)
        {
            Ped x = P(a, 0), y = P(a, 1);
            if (x == null || y == null) return 255;
            if (x.IsInCombatAgainst(y)) return 5;
            return x.RelationshipGroup != 0 && x.RelationshipGroup == y.RelationshipGroup ? 0 : 255;
        }

        /// <summary>(x, y, z, out screenX, out screenY): through the rendering camera, 16:9; false off screen.</summary>
        [Native(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD)]
        static object ScreenCoord(InputArgument[] a)
        {
            Vector3 camPos = World.RenderingCamera?.Position ?? GameplayCamera.Position;
            Vector3 camRot = World.RenderingCamera?.Rotation ?? GameplayCamera.Rotation;
            float fov = World.RenderingCamera?.FieldOfView ?? GameplayCamera.FieldOfView;
            Vector3 local = Vector3.UnrotateLocal(V3(a, 0) - camPos, camRot);
            float x = -1f, y = -1f;
            if (local.Y > 0.01f)
            {
                float tan = (float)System.Math.Tan(fov * System.Math.PI / 360d);
                x = 0.5f + local.X / (local.Y * tan * 16f / 9f) * 0.5f;
                y = 0.5f - local.Z / (local.Y * tan) * 0.5f;
            }
            (At(a, 3) as OutputArgument)?.SetResult(x);
            (At(a, 4) as OutputArgument)?.SetResult(y);
            return x >= 0f && x <= 1f && y >= 0f && y <= 1f;
        }
    }
}
