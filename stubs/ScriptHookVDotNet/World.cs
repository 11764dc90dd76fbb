// Stand-in for the game's script API (not the real one): the world, raycasts, cameras.
// The map is a flat ground plane at Z = 0. Entities are spheres for raycasts (peds and props ~0.5 m,
// vehicles ~2 m). StepFrame walks peds on a go-to task, integrates velocities, applies gravity to
// what is above the ground, clamps to the ground, moves attached entities and passengers with their
// parent.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GTA.Math;
using GTA.StandIn;

namespace GTA
{
    public struct RaycastResult
    {
        public RaycastResult(bool hit, Entity entity, Vector3 coords, Vector3 normal)
        {
            DitHitAnything = hit; HitEntity = entity; HitCoords = coords; SurfaceNormal = normal;
        }
        public bool DitHitAnything { get; }
        public bool DitHitEntity => HitEntity != null;
        public Entity HitEntity { get; }
        public Vector3 HitCoords { get; }
        public Vector3 SurfaceNormal { get; }
        public int Result => DitHitAnything ? 1 : 0;
    }

    public static class World
    {
        static readonly List<Entity> entities = new List<Entity>();
        static int nextHandle = 1;
        internal static int NextHandle() => nextHandle++;

        /// <summary>Stand-in: gravity (m/s²) for unattached, unfrozen entities above the ground.</summary>
        public static float Gravity = 9.81f;
        /// <summary>Stand-in: horizontal slow-down per second for peds on the ground, except one that walks
        /// (0 = none); a ped thrown along the ground at 12 per second comes to rest within about 3 units.</summary>
        public static float GroundFriction = 4f;
        /// <summary>Stand-in: number of frames stepped and simulated seconds (scaled by Game.TimeScale).</summary>
        public static int FrameCount { get; private set; }
        public static double SimulatedSeconds { get; private set; }

        internal static T AddEntity<T>(T e) where T : Entity { entities.Add(e); return e; }
        internal static void Remove(Entity e) { entities.Remove(e); }

        /// <summary>Stand-in: back to a new world (tests start from it): no entities but a new
        /// player ped, keys released, time scale 1, noon, no wanted level, camera still, nothing drawn
        /// or logged.</summary>
        public static void Reset()
        {
            foreach (var e in entities.ToArray()) e.Delete();
            entities.Clear();
            Game.TimeScale = 1f;
            Game.Player.WantedLevel = 0;
            CurrentDayTime = new TimeSpan(12, 0, 0);
            GameplayCamera.ResetPosition();
            GameplayCamera.StopShaking();
            RenderingCamera = null;
            DestroyAllCameras();
            Keyboard.ReleaseAll();
            Keyboard.EndFrame();
            Keyboard.UsingGamepad = false;
            UserInput.Answers.Clear();
            Frame.Clear();
            Frame.Notifications.Clear();
            Log.ClearEvents();
        }

        public static Entity GetEntityByHandle(int handle) => entities.FirstOrDefault(e => e.Handle == handle);

        public static Ped CreatePed(Model model, Vector3 position) => CreatePed(model, position, 0f);
        public static Ped CreatePed(Model model, Vector3 position, float heading) =>
            model.IsValid ? AddEntity(new Ped(model, position, heading)) : null;
        public static Vehicle CreateVehicle(Model model, Vector3 position) => CreateVehicle(model, position, 0f);
        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading) =>
            model.IsValid ? AddEntity(new Vehicle(model, position, heading)) : null;
        public static Prop CreateProp(Model model, Vector3 position, bool dynamic, bool placeOnGround) =>
            CreateProp(model, position, Vector3.Zero, dynamic, placeOnGround);
        public static Prop CreateProp(Model model, Vector3 position, Vector3 rotation, bool dynamic, bool placeOnGround)
        {
            if (!model.IsValid) return null;
            if (placeOnGround) position.Z = 0f;
            var p = AddEntity(new Prop(model, position, dynamic));
            p.Rotation = rotation;
            return p;
        }

        public static Entity[] GetAllEntities() => entities.Where(e => e.Exists()).ToArray();
        public static Ped[] GetAllPeds() => entities.OfType<Ped>().ToArray();
        public static Vehicle[] GetAllVehicles() => entities.OfType<Vehicle>().ToArray();
        public static Prop[] GetAllProps() => entities.OfType<Prop>().ToArray();

        static T[] Near<T>(Vector3 position, float radius) where T : Entity =>
            entities.OfType<T>().Where(e => e.Position.DistanceTo(position) <= radius).ToArray();

        public static Entity[] GetNearbyEntities(Vector3 position, float radius) => Near<Entity>(position, radius);
        public static Ped[] GetNearbyPeds(Vector3 position, float radius) => Near<Ped>(position, radius);
        public static Ped[] GetNearbyPeds(Ped ped, float radius) => Near<Ped>(ped.Position, radius).Where(p => p != ped).ToArray();
        public static Vehicle[] GetNearbyVehicles(Vector3 position, float radius) => Near<Vehicle>(position, radius);
        public static Vehicle[] GetNearbyVehicles(Ped ped, float radius) => Near<Vehicle>(ped.Position, radius).Where(v => v != ped.CurrentVehicle).ToArray();
        public static Prop[] GetNearbyProps(Vector3 position, float radius) => Near<Prop>(position, radius);
        public static Prop[] GetNearbyProps(Vector3 position, float radius, Model model) => Near<Prop>(position, radius).Where(p => p.Model == model).ToArray();

        public static Vector3 GetNextPositionOnStreet(Vector3 position) => new Vector3(position.X, position.Y, 0f);
        public static float GetGroundHeight(Vector3 position) => 0f;
        public static float GetGroundHeight(Vector2 position) => 0f;
        public static float GetDistance(Vector3 a, Vector3 b) => a.DistanceTo(b);

        // ---- clock ----
        static TimeSpan dayTime = new TimeSpan(12, 0, 0);
        /// <summary>A settable clock (default 12:00); it does not advance by itself.</summary>
        public static TimeSpan CurrentDayTime
        {
            get => dayTime;
            set => dayTime = new TimeSpan(((value.Hours % 24) + 24) % 24, value.Minutes, value.Seconds);
        }

        // ---- raycasts ----
        public static RaycastResult Raycast(Vector3 source, Vector3 target, IntersectOptions options) => Cast(source, target, 0f, options, null);
        public static RaycastResult Raycast(Vector3 source, Vector3 target, IntersectOptions options, Entity ignoreEntity) => Cast(source, target, 0f, options, ignoreEntity);
        public static RaycastResult Raycast(Vector3 source, Vector3 direction, float maxDistance, IntersectOptions options) =>
            Cast(source, source + Vector3.Normalize(direction) * maxDistance, 0f, options, null);
        public static RaycastResult Raycast(Vector3 source, Vector3 direction, float maxDistance, IntersectOptions options, Entity ignoreEntity) =>
            Cast(source, source + Vector3.Normalize(direction) * maxDistance, 0f, options, ignoreEntity);
        public static RaycastResult RaycastCapsule(Vector3 source, Vector3 target, float radius, IntersectOptions options) => Cast(source, target, radius, options, null);
        public static RaycastResult RaycastCapsule(Vector3 source, Vector3 target, float radius, IntersectOptions options, Entity ignoreEntity) => Cast(source, target, radius, options, ignoreEntity);

        static RaycastResult Cast(Vector3 from, Vector3 to, float radius, IntersectOptions options, Entity ignore)
        {
            int opt = (int)options;
            bool map = (opt & 1) != 0, ents = (opt & (2 | 4 | 8 | 16)) != 0;
            Vector3 d = to - from;
            float len = (float)d.Length();
            float bestT = float.MaxValue;
            Entity bestE = null;
            Vector3 bestN = Vector3.WorldUp;
            if (map)
            {
                // ground plane z = 0, thickened by the capsule radius
                float z0 = from.Z - radius, z1 = to.Z - radius;
                // only a ray going down through it hits the ground (a level ray at z = 0 does not)
                if (z0 > 0f && z1 <= 0f) bestT = z0 / (z0 - z1);
                else if (z0 <= 0f && z1 < z0) bestT = 0f;
            }
            if (ents && len > 1e-6f)
            {
                Vector3 dir = d / len;
                foreach (var e in entities)
                {
                    if (e == ignore || !e.Exists() || !e.HasCollision) continue;
                    if (e is Ped p && p.IsInVehicle()) continue; // inside the vehicle's sphere
                    float r = e.CollisionRadius + radius;
                    Vector3 oc = from - e.Position;
                    float b = Vector3.Dot(oc, dir), c = Vector3.Dot(oc, oc) - r * r;
                    float disc = b * b - c;
                    if (disc < 0f) continue;
                    float s = -b - (float)System.Math.Sqrt(disc);
                    if (s < 0f || s > len) continue; // behind, too far, or starting inside (no hit from inside)
                    float t = s / len;
                    if (t < bestT)
                    {
                        bestT = t; bestE = e;
                        bestN = Vector3.Normalize(from + dir * s - e.Position);
                    }
                }
            }
            if (bestT == float.MaxValue) return new RaycastResult(false, null, Vector3.Zero, Vector3.Zero);
            Vector3 hit = from + d * bestT;
            if (bestE == null) { hit.Z = System.Math.Max(0f, hit.Z - radius); bestN = Vector3.WorldUp; }
            return new RaycastResult(true, bestE, hit, bestN);
        }

        // ---- cameras and lights ----
        static Camera renderingCamera;
        /// <summary>The scripted camera that renders, or null for the gameplay camera.</summary>
        public static Camera RenderingCamera
        {
            get => renderingCamera != null && renderingCamera.Exists() ? renderingCamera : null;
            set { if (renderingCamera != null) renderingCamera.IsActive = false; renderingCamera = value; if (value != null) value.IsActive = true; }
        }
        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fov) => new Camera(position, rotation, fov);
        public static void DestroyAllCameras() { foreach (var c in Camera.All.ToArray()) c.Destroy(); }

        public static void DrawLightWithRange(Vector3 position, Color color, float range, float intensity) =>
            Frame.Shapes.Add($"light {position.ToShortString()} {Frame.Rgb(color)} range {range:0.0} intensity {intensity:0.0}");
        public static void DrawSpotLight(Vector3 pos, Vector3 dir, Color color, float distance, float brightness, float roundness, float radius, float fadeout) =>
            Frame.Shapes.Add($"spotlight {pos.ToShortString()} dir {dir.ToShortString()} {Frame.Rgb(color)} distance {distance:0.0}");
        public static void DrawMarker(MarkerType type, Vector3 pos, Vector3 dir, Vector3 rot, Vector3 scale, Color color) =>
            Frame.Shapes.Add($"marker {type} {pos.ToShortString()} {Frame.Rgb(color)}");

        internal static void RecordExplosion(Vector3 position, int type, float scale) =>
            Log.Explosions.Add(new Log.Explosion { Position = position, Type = type, Scale = scale, GameTime = Game.GameTime });

        // ---- frame step ----
        /// <summary>Advances the world by one frame of the given (real) seconds, scaled by Game.TimeScale.</summary>
        public static void StepFrame(float seconds)
        {
            float dt = seconds * Game.TimeScale;
            Game.LastFrameTime = seconds;
            foreach (var e in entities.ToArray())
            {
                if (!e.Exists() || e.IsAttached()) continue;
                if (e is Ped ped && ped.IsInVehicle()) continue;
                if (e is Vehicle v && v.CruiseSpeed.HasValue) v.Velocity = v.ForwardVector * v.CruiseSpeed.Value;
                if (e.FreezePosition) { e.Velocity = Vector3.Zero; continue; }
                bool slows = e is Ped walker && !walker.Walk();
                var vel = e.Velocity;
                if (e.Position.Z > 0f || vel.Z > 0f) vel.Z -= Gravity * dt;
                var pos = e.Position + vel * dt;
                if (pos.Z <= 0f)
                {
                    pos.Z = 0f;
                    if (vel.Z < 0f) vel.Z = 0f;
                    if (GroundFriction > 0f && slows) { float k = System.Math.Max(0f, 1f - GroundFriction * dt); vel.X *= k; vel.Y *= k; }
                }
                e.Position = pos;
                e.Velocity = vel;
            }
            foreach (var e in entities.ToArray())
            {
                if (e.IsAttached()) e.FollowParent(0);
                if (e is Ped p) { p.FollowVehicle(); p.AdvanceRagdoll((int)System.Math.Round(dt * 1000f)); }
            }
            Keyboard.EndFrame();
            FrameCount++;
            SimulatedSeconds += dt;
        }
    }

    public sealed class Camera
    {
        internal static readonly List<Camera> All = new List<Camera>();
        static int nextHandle = 1;

        internal Camera(Vector3 position, Vector3 rotation, float fov)
        {
            Handle = nextHandle++; Position = position; Rotation = rotation; FieldOfView = fov;
            All.Add(this);
        }
        public int Handle { get; }
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public float FieldOfView { get; set; }
        public bool IsActive { get; set; }
        bool destroyed;
        public bool Exists() => !destroyed;

        Entity pointEntity; Vector3 pointOffset; Vector3? pointPosition;
        /// <summary>Stand-in: what the camera points at ("#12", "(x, y, z)") or null.</summary>
        public string PointingAt => pointEntity != null ? "#" + pointEntity.Handle : pointPosition?.ToShortString();
        public void PointAt(Entity target) => PointAt(target, Vector3.Zero);
        public void PointAt(Entity target, Vector3 offset) { pointEntity = target; pointOffset = offset; pointPosition = null; }
        public void PointAt(Vector3 target) { pointPosition = target; pointEntity = null; }
        public void StopPointing() { pointEntity = null; pointPosition = null; }

        public Vector3 Direction
        {
            get
            {
                Vector3? target = pointEntity != null && pointEntity.Exists() ? pointEntity.GetOffsetInWorldCoords(pointOffset) : pointPosition;
                if (target.HasValue && (target.Value - Position).Length() > 1e-4) return Vector3.Normalize(target.Value - Position);
                return Vector3.ForwardOf(Rotation);
            }
        }

        public CameraShake? ShakeType { get; private set; }
        public float ShakeAmplitude { get; private set; }
        public bool IsShaking => ShakeType.HasValue;
        public void Shake(CameraShake shakeType, float amplitude) { ShakeType = shakeType; ShakeAmplitude = amplitude; }
        public void StopShaking() { ShakeType = null; ShakeAmplitude = 0f; }

        public void Destroy()
        {
            destroyed = true; IsActive = false;
            All.Remove(this);
        }
        public override string ToString() => "camera #" + Handle;
    }

    /// <summary>The gameplay camera: 4 m behind and 1.5 m above the player, looking along the player's
    /// heading (+ RelativeHeading), unless Position is set (stand-in setter).</summary>
    public static class GameplayCamera
    {
        static Vector3? positionOverride;

        public static Vector3 Position
        {
            get
            {
                if (positionOverride.HasValue) return positionOverride.Value;
                var p = Game.Player.Character;
                return p.Position + Vector3.RotateLocal(new Vector3(0f, -4f, 1.5f), new Vector3(0f, 0f, p.Heading + RelativeHeading));
            }
            set => positionOverride = value;
        }
        /// <summary>Stand-in: go back to following the player.</summary>
        public static void ResetPosition() { positionOverride = null; }

        public static Vector3 Rotation => new Vector3(RelativePitch, 0f, Game.Player.Character.Heading + RelativeHeading);
        public static Vector3 Direction => Vector3.ForwardOf(Rotation);
        public static float FieldOfView { get; set; } = 50f;
        public static float RelativeHeading { get; set; }
        public static float RelativePitch { get; set; }
        public static float Zoom => 1f;
        public static bool IsRendering => World.RenderingCamera == null;

        public static CameraShake? ShakeType { get; private set; }
        public static float ShakeAmplitude { get; private set; }
        public static bool IsShaking => ShakeType.HasValue;
        public static void Shake(CameraShake shakeType, float amplitude) { ShakeType = shakeType; ShakeAmplitude = amplitude; }
        public static void StopShaking() { ShakeType = null; ShakeAmplitude = 0f; }
    }
}
