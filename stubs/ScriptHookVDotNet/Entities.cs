// Stand-in for the game's script API (not the real one): entities of the in-memory world.
// Entities are plain objects with state; World.StepFrame moves them. Members marked "stand-in" do
// not exist in the real API: they are there so the runner and tests can read and set the state.
using System;
using System.Collections.Generic;
using System.Globalization;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public abstract class Entity : IEquatable<Entity>
    {
        protected Entity(Model model, Vector3 position, int health)
        {
            Handle = World.NextHandle();
            Model = model;
            Position = position;
            Health = MaxHealth = health;
        }

        public int Handle { get; }
        public Model Model { get; internal set; }
        public Vector3 Position { get; set; }
        /// <summary>Degrees: X = pitch, Y = roll, Z = yaw (the heading).</summary>
        public Vector3 Rotation { get; set; }
        public Vector3 Velocity { get; set; }
        public int Health { get; set; }
        public int MaxHealth { get; set; }
        public int Alpha { get; set; } = 255;
        public bool IsVisible { get; set; } = true;
        public bool FreezePosition { get; set; }
        public bool IsInvincible { get; set; }
        public bool IsPersistent { get; set; }
        public float MaxSpeed { get; set; }
        public bool HasCollision { get; set; } = true;

        /// <summary>Stand-in: "ped", "vehicle" or "prop".</summary>
        public abstract string Kind { get; }
        /// <summary>Stand-in: radius of the sphere used for raycasts and IsTouching.</summary>
        public virtual float CollisionRadius => 0.5f;
        /// <summary>Stand-in: false once deleted.</summary>
        internal bool deleted;

        public float Heading
        {
            get { float h = Rotation.Z % 360f; return h < 0 ? h + 360f : h; }
            set { var r = Rotation; r.Z = value; Rotation = r; }
        }

        public bool IsDead => Health <= 0;
        public bool IsAlive => !IsDead;
        public bool IsInAir => Position.Z > 0.05f && AttachedTo == null && !(this is Ped p && p.CurrentVehicle != null);
        public bool IsInWater => false;
        public float HeightAboveGround => Position.Z;

        public Vector3 ForwardVector => Vector3.RotateLocal(Vector3.RelativeFront, Rotation);
        public Vector3 RightVector => Vector3.RotateLocal(Vector3.RelativeRight, Rotation);
        public Vector3 UpVector => Vector3.RotateLocal(Vector3.RelativeTop, Rotation);

        public bool Exists() => !deleted;
        public static bool Exists(Entity entity) => entity != null && entity.Exists();
        public static Entity FromHandle(int handle) => World.GetEntityByHandle(handle);

        public void Delete()
        {
            if (deleted) return;
            Detach();
            CurrentBlip?.Remove();
            OnDelete();
            deleted = true;
            World.Remove(this);
        }
        protected virtual void OnDelete() { }
        public void MarkAsNoLongerNeeded() { IsPersistent = false; }
        public void ResetAlpha() { Alpha = 255; }

        public Vector3 GetOffsetInWorldCoords(Vector3 offset) => Position + Vector3.RotateLocal(offset, Rotation);
        public Vector3 GetOffsetFromWorldCoords(Vector3 worldCoords) => Vector3.UnrotateLocal(worldCoords - Position, Rotation);

        /// <summary>Adds the force straight to the velocity (no mass); the rotation part is ignored.</summary>
        public void ApplyForce(Vector3 direction) { Velocity += direction; }
        public void ApplyForce(Vector3 direction, Vector3 rotation) { Velocity += direction; }
        public void ApplyForceRelative(Vector3 direction) { Velocity += Vector3.RotateLocal(direction, Rotation); }

        public bool IsTouching(Entity entity) =>
            entity != null && entity != this && entity.Exists() && Position.DistanceTo(entity.Position) <= CollisionRadius + entity.CollisionRadius + 0.1f;

        /// <summary>In front of the camera that renders, within its field of view and 300 m.</summary>
        public bool IsOnScreen
        {
            get
            {
                if (deleted || !IsVisible || Alpha == 0) return false;
                Vector3 camPos = World.RenderingCamera?.Position ?? GameplayCamera.Position;
                Vector3 camDir = World.RenderingCamera?.Direction ?? GameplayCamera.Direction;
                float fov = World.RenderingCamera?.FieldOfView ?? GameplayCamera.FieldOfView;
                Vector3 to = Position - camPos;
                double d = to.Length();
                if (d < 0.5) return true;
                if (d > 300) return false;
                double cos = Vector3.Dot(to, camDir) / d;
                return cos >= System.Math.Cos((fov * 0.6 + 10) * System.Math.PI / 180);
            }
        }

        // ---- bones (peds have a fixed skeleton; other entities answer their position) ----
        public Vector3 GetBoneCoord(string boneName) => GetBoneCoordById(Bones.IdByName(boneName));
        public bool HasBone(string boneName) => true;
        public int GetBoneIndex(string boneName) => Bones.IdByName(boneName);
        internal virtual Vector3 GetBoneCoordById(int boneId) => Position;

        // ---- attachment ----
        /// <summary>Stand-in: the entity this one is attached to, or null.</summary>
        public Entity AttachedTo { get; private set; }
        public int AttachBoneIndex { get; private set; }
        public Vector3 AttachOffset { get; private set; }
        public Vector3 AttachRotation { get; private set; }

        public void AttachTo(Entity entity, int boneIndex) => AttachTo(entity, boneIndex, Vector3.Zero, Vector3.Zero);
        public void AttachTo(Entity entity, int boneIndex, Vector3 position, Vector3 rotation)
        {
            if (entity == null || entity == this) return;
            AttachedTo = entity; AttachBoneIndex = boneIndex; AttachOffset = position; AttachRotation = rotation;
            FollowParent(0);
        }
        public void Detach() { AttachedTo = null; }
        public bool IsAttached() => AttachedTo != null;
        public bool IsAttachedTo(Entity entity) => entity != null && AttachedTo == entity;
        public Entity GetEntityAttachedTo() => AttachedTo;

        /// <summary>Parent's bone position + the offset turned by the parent's rotation.</summary>
        internal void FollowParent(int depth)
        {
            var parent = AttachedTo;
            if (parent == null || depth > 8) return;
            if (!parent.Exists()) { AttachedTo = null; return; }
            parent.FollowParent(depth + 1);
            Position = parent.GetBoneCoordById(AttachBoneIndex) + Vector3.RotateLocal(AttachOffset, parent.Rotation);
            Rotation = parent.Rotation + AttachRotation;
            Velocity = parent.Velocity;
        }

        // ---- blips ----
        public Blip CurrentBlip { get; internal set; }
        public Blip AddBlip()
        {
            if (CurrentBlip == null || !CurrentBlip.Exists()) CurrentBlip = new Blip(this);
            return CurrentBlip;
        }

        public bool Equals(Entity other) => ReferenceEquals(this, other);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => Handle;
        public override string ToString() => Kind + " #" + Handle + " " + Model;
    }

    public sealed class Prop : Entity
    {
        internal Prop(Model model, Vector3 position, bool dynamic) : base(model, position, 1000) { IsDynamic = dynamic; }
        public override string Kind => "prop";
        /// <summary>Stand-in: created dynamic (not static).</summary>
        public bool IsDynamic { get; set; }
    }

    public sealed class Vehicle : Entity
    {
        internal Vehicle(Model model, Vector3 position, float heading) : base(model, position, 1000)
        {
            Heading = heading;
            MaxSpeed = 50f;
        }
        public override string Kind => "vehicle";
        public override float CollisionRadius => Model.IsTrain ? 6f : Model.IsBike || Model.IsQuadbike ? 1.2f : 2f;

        internal readonly Dictionary<VehicleSeat, Ped> seats = new Dictionary<VehicleSeat, Ped>();
        /// <summary>Stand-in: what was done to the vehicle (doors broken, windows smashed, damage).</summary>
        public readonly List<string> DamageLog = new List<string>();
        /// <summary>Stand-in: speed kept along the heading each frame (SET_TRAIN_SPEED / cruise), or null.</summary>
        public float? CruiseSpeed { get; set; }

        public float Speed
        {
            get => (float)Velocity.Length();
            set => Velocity = ForwardVector * value;
        }
        public float EngineHealth { get; set; } = 1000f;
        public float PetrolTankHealth { get; set; } = 1000f;
        public float BodyHealth { get; set; } = 1000f;
        public bool EngineRunning { get; set; }
        public bool IsOnAllWheels => Position.Z <= 0.05f;
        public bool IsDriveable => EngineHealth > 0;

        public Ped Driver => GetPedOnSeat(VehicleSeat.Driver);
        public Ped GetPedOnSeat(VehicleSeat seat) => seats.TryGetValue(Normalize(seat), out var p) && p.Exists() ? p : null;
        public bool IsSeatFree(VehicleSeat seat) => GetPedOnSeat(seat) == null;
        public Ped[] Occupants { get { var l = new List<Ped>(); foreach (var p in seats.Values) if (p.Exists()) l.Add(p); return l.ToArray(); } }

        internal static VehicleSeat Normalize(VehicleSeat seat) => seat == VehicleSeat.None ? VehicleSeat.Driver : seat;
        internal VehicleSeat FirstFreeSeat()
        {
            foreach (var s in new[] { VehicleSeat.Driver, VehicleSeat.Passenger, VehicleSeat.LeftRear, VehicleSeat.RightRear })
                if (IsSeatFree(s)) return s;
            return VehicleSeat.Driver;
        }

        public void BreakDoor(VehicleDoor door) => DamageLog.Add("door " + door + " broken");
        public void SmashWindow(VehicleWindow window) => DamageLog.Add("window " + window + " smashed");
        public void Repair() { Health = MaxHealth; EngineHealth = PetrolTankHealth = BodyHealth = 1000f; DamageLog.Clear(); }
        public void Explode() { Health = 0; EngineHealth = -4000f; World.RecordExplosion(Position, 7, 1f); }

        protected override void OnDelete()
        {
            foreach (var p in Occupants) p.LeaveVehicleNow(false);
        }
    }

    public sealed class Player
    {
        Ped character;
        internal Player() { }

        /// <summary>The player's ped, made on first use at (0,0,0), heading 0, health 200/200.</summary>
        public Ped Character
        {
            get
            {
                if (character == null || !character.Exists())
                    character = World.AddEntity(new Ped(new Model("player_zero"), Vector3.Zero, 0f) { IsPersistent = true });
                return character;
            }
        }
        public int Handle => 0;
        public string Name => "Player";
        public int WantedLevel { get; set; }
        public bool IsInvincible { get; set; }
        public bool IsDead => Character.IsDead;
        public bool IsAlive => Character.IsAlive;
        public bool CanControlCharacter { get; set; } = true;
        public override string ToString() => "player";
    }

    public sealed class Blip
    {
        static int nextHandle = 1;
        internal Blip(Entity entity) { Handle = nextHandle++; Entity = entity; }

        public int Handle { get; }
        public Entity Entity { get; }
        public BlipSprite Sprite { get; set; } = BlipSprite.Standard;
        public BlipColor Color { get; set; } = BlipColor.White;
        public float Scale { get; set; } = 1f;
        public string Name { get; set; }
        public bool IsFlashing { get; set; }
        public Vector3 Position => Entity?.Position ?? Vector3.Zero;

        bool removed;
        public bool Exists() => !removed;
        public void Remove()
        {
            removed = true;
            if (Entity != null && Entity.CurrentBlip == this) Entity.CurrentBlip = null;
        }
        public override string ToString() => "blip " + Sprite + " " + Color + (Name != null ? " '" + Name + "'" : "");
    }

    public sealed class Weapon
    {
        internal Weapon(WeaponHash hash, int ammo) { Hash = hash; Ammo = ammo; }
        public WeaponHash Hash { get; }
        public int Ammo { get; set; }
        public int AmmoInClip { get; set; }
        public bool IsPresent => true;
        /// <summary>The weapon's model: "w_" + its name (none for Unarmed).</summary>
        public Model Model => Hash == WeaponHash.Unarmed ? default(Model) : new Model("w_" + Hash.ToString().ToLowerInvariant());
        public override string ToString() => Hash.ToString();
    }

    public sealed class WeaponCollection
    {
        readonly Dictionary<WeaponHash, Weapon> weapons = new Dictionary<WeaponHash, Weapon>();
        readonly Weapon unarmed = new Weapon(WeaponHash.Unarmed, 0);
        Weapon current;

        public Weapon Current => current ?? unarmed;

        public Weapon Give(WeaponHash hash, int ammoCount, bool equipNow, bool isAmmoLoaded)
        {
            if (!weapons.TryGetValue(hash, out var w)) weapons[hash] = w = new Weapon(hash, 0);
            w.Ammo += ammoCount;
            if (equipNow) current = w;
            return w;
        }
        public bool Select(WeaponHash hash)
        {
            if (hash == WeaponHash.Unarmed) { current = null; return true; }
            if (!weapons.TryGetValue(hash, out var w)) return false;
            current = w;
            return true;
        }
        public bool Select(Weapon weapon) => weapon != null && Select(weapon.Hash);
        public bool HasWeapon(WeaponHash hash) => hash == WeaponHash.Unarmed || weapons.ContainsKey(hash);
        public void Remove(WeaponHash hash) { weapons.Remove(hash); if (current?.Hash == hash) current = null; }
        public void RemoveAll() { weapons.Clear(); current = null; }
        // The ped lets go of the weapon in hand.
        public void Drop() { if (current != null) Remove(current.Hash); }
        public Weapon this[WeaponHash hash] => weapons.TryGetValue(hash, out var w) ? w : null;
    }

    /// <summary>Ped skeleton of the stand-in: fixed local offsets (x right, y forward, z up) from the ped's position.</summary>
    public static class Bones
    {
        public static Vector3 LocalOffset(int boneId)
        {
            switch ((Bone)boneId)
            {
                case Bone.SKEL_Head: case Bone.IK_Head: return new Vector3(0f, 0f, 0.7f);
                case Bone.SKEL_Neck_1: return new Vector3(0f, 0f, 0.6f);
                case Bone.SKEL_Spine3: return new Vector3(0f, 0f, 0.45f);
                case Bone.SKEL_Spine2: return new Vector3(0f, 0f, 0.35f);
                case Bone.SKEL_Spine1: return new Vector3(0f, 0f, 0.25f);
                case Bone.SKEL_Spine0: return new Vector3(0f, 0f, 0.15f);
                case Bone.SKEL_Spine_Root: return new Vector3(0f, 0f, 0.05f);
                case Bone.SKEL_L_Clavicle: return new Vector3(-0.1f, 0f, 0.5f);
                case Bone.SKEL_R_Clavicle: return new Vector3(0.1f, 0f, 0.5f);
                case Bone.SKEL_L_UpperArm: return new Vector3(-0.2f, 0f, 0.45f);
                case Bone.SKEL_R_UpperArm: return new Vector3(0.2f, 0f, 0.45f);
                case Bone.SKEL_L_Forearm: return new Vector3(-0.3f, 0f, 0.2f);
                case Bone.SKEL_R_Forearm: return new Vector3(0.3f, 0f, 0.2f);
                case Bone.SKEL_L_Hand: case Bone.IK_L_Hand: case Bone.PH_L_Hand: return new Vector3(-0.35f, 0.05f, 0f);
                case Bone.SKEL_R_Hand: case Bone.IK_R_Hand: case Bone.PH_R_Hand: return new Vector3(0.35f, 0.05f, 0f);
                case Bone.SKEL_L_Thigh: return new Vector3(-0.1f, 0f, -0.1f);
                case Bone.SKEL_R_Thigh: return new Vector3(0.1f, 0f, -0.1f);
                case Bone.MH_L_Knee: return new Vector3(-0.1f, 0.02f, -0.5f);
                case Bone.MH_R_Knee: return new Vector3(0.1f, 0.02f, -0.5f);
                case Bone.SKEL_L_Calf: return new Vector3(-0.1f, 0f, -0.6f);
                case Bone.SKEL_R_Calf: return new Vector3(0.1f, 0f, -0.6f);
                case Bone.SKEL_L_Foot: case Bone.IK_L_Foot: return new Vector3(-0.1f, 0.05f, -1.0f);
                case Bone.SKEL_R_Foot: case Bone.IK_R_Foot: return new Vector3(0.1f, 0.05f, -1.0f);
                default: return Vector3.Zero; // SKEL_ROOT, SKEL_Pelvis and unknown ids
            }
        }

        /// <summary>Bone id by enum name (case-insensitive), -1 if unknown.</summary>
        public static int IdByName(string name) =>
            name != null && Enum.TryParse(name, true, out Bone b) && Enum.IsDefined(typeof(Bone), b) ? (int)b : -1;
    }

    public sealed class Ped : Entity
    {
        internal Ped(Model model, Vector3 position, float heading) : base(model, position, 200)
        {
            Heading = heading;
            Task = new Tasks(this);
            Weapons = new WeaponCollection();
        }
        public override string Kind => "ped";

        public Tasks Task { get; }
        public WeaponCollection Weapons { get; }
        /// <summary>Stand-in: the last task given ("WanderAround", "FleeFrom 1.0,2.0,0.0", "FightAgainst #12"), or null.
        /// A new task ends a go-to or run-to.</summary>
        public string TaskName { get => taskName; set { taskName = value; goToTarget = null; goToPoint = null; } }
        string taskName;

        // ---- go-to (TASK_GO_TO_ENTITY) and run-to (Tasks.RunTo) ----
        Entity goToTarget;
        Vector3? goToPoint;
        float goToDistance, goToSpeed;
        Vector3 walkVelocity;
        internal void GoTo(Entity target, float distance, float speed)
        {
            TaskName = "GoToEntity #" + target?.Handle;
            goToTarget = target; goToDistance = distance; goToSpeed = speed;
        }
        /// <summary>A run-to walks as a go-to does, toward the point, at the move rate the API gives
        /// the task (4), until within 0.5 of it.</summary>
        internal void RunTo(Vector3 position, string task)
        {
            TaskName = task;
            goToPoint = position; goToDistance = 0.5f; goToSpeed = 4f;
        }
        /// <summary>Each frame of a go-to, a living ped on its feet walks at the task's speed toward
        /// the target, turned to it. Once within the task's distance, or when the walk ends
        /// otherwise, it stands, unless something else has moved it since. True while it walks.</summary>
        internal bool Walk()
        {
            Vector3 to = goToTarget != null && goToTarget.Exists() ? goToTarget.Position - Position : goToPoint.HasValue ? goToPoint.Value - Position : Vector3.Zero;
            to.Z = 0f;
            float d = to.Length();
            bool walks = d > goToDistance && IsAlive && !ragdoll && !IsInAir;
            bool own = Velocity.X == walkVelocity.X && Velocity.Y == walkVelocity.Y;
            walkVelocity = walks ? to * (goToSpeed / d) : Vector3.Zero;
            if (walks) Heading = (float)(System.Math.Atan2(-to.X, to.Y) * 180d / System.Math.PI);
            if (walks || own) Velocity = new Vector3(walkVelocity.X, walkVelocity.Y, Velocity.Z);
            return walks;
        }
        /// <summary>Stand-in: the secondary look-at task, or null.</summary>
        public string LookTask { get; set; }

        public Gender Gender => (Model.Name ?? "").Contains("_f_") ? Gender.Female : Gender.Male;
        public bool IsHuman => !(Model.Name ?? "").StartsWith("a_c_");
        public bool IsPlayer => ReferenceEquals(Game.Player.Character, this);
        public int Accuracy { get; set; } = 50;
        public int Armor { get; set; }
        public int RelationshipGroup { get; set; }
        public bool AlwaysKeepTask { get; set; }
        public bool BlockPermanentEvents { get; set; }
        public bool CanRagdoll { get; set; } = true;
        public bool CanWrithe { get; set; } = true;
        public float WetnessHeight { get; set; }
        public bool HasHelmet { get; private set; }
        public void RemoveHelmet(bool instantly) { HasHelmet = false; }

        // ---- ragdoll ----
        bool ragdoll;
        /// <summary>Stand-in: ms left of the ragdoll, or -1 for one that lasts until cleared.</summary>
        public int RagdollTimeLeft { get; private set; }
        /// <summary>A dead ped lies limp, as one that dies goes to ragdoll in the game, until it is brought back.</summary>
        public bool IsRagdoll => ragdoll || IsDead;
        /// <summary>Stand-in: ragdoll for that many ms (&lt;= 0: until cleared). Ignored when CanRagdoll is false.</summary>
        public void SetRagdoll(int durationMs)
        {
            if (!CanRagdoll) return;
            ragdoll = true;
            RagdollTimeLeft = durationMs > 0 ? durationMs : -1;
        }
        public void StopRagdoll() { ragdoll = false; RagdollTimeLeft = 0; }
        internal void AdvanceRagdoll(int ms)
        {
            if (!ragdoll || RagdollTimeLeft < 0) return;
            RagdollTimeLeft -= ms;
            if (RagdollTimeLeft <= 0) StopRagdoll();
        }

        public bool IsFalling => IsInAir && Velocity.Z < -1f;
        public bool IsClimbing => false;
        public bool IsVaulting => false;
        public bool IsGettingUp => false;
        public bool IsGettingIntoAVehicle => false;
        public bool IsFleeing => TaskName != null && TaskName.StartsWith("FleeFrom");
        public bool IsInCombat => TaskName != null && TaskName.StartsWith("FightAgainst");
        public bool IsInMeleeCombat => IsInCombat && (Weapons.Current.Hash == WeaponHash.Unarmed || Weapons.Current.Hash == WeaponHash.Bat || Weapons.Current.Hash == WeaponHash.Knife);
        public bool IsShooting => TaskName != null && TaskName.StartsWith("ShootAt");
        public bool IsInCombatAgainst(Ped target) => target != null && TaskName == "FightAgainst #" + target.Handle;

        // ---- damage ----
        /// <summary>Stand-in: bone id of the last damage (GET_PED_LAST_DAMAGE_BONE), or null.</summary>
        public int? LastDamageBone { get; set; }
        /// <summary>Stand-in: answer of GetLastWeaponImpactCoords.</summary>
        public Vector3 LastWeaponImpact { get; set; }
        public Vector3 GetLastWeaponImpactCoords() => LastWeaponImpact;
        public void Kill() { Health = 0; }
        public void Resurrect() { Health = MaxHealth; StopRagdoll(); }

        // ---- animation (TASK_PLAY_ANIM) ----
        /// <summary>Stand-in: the clips the ped plays, in the order they were started; each runs and
        /// ends on its own. A clip started again starts over.</summary>
        public List<Clip> Clips { get; } = new List<Clip>();
        /// <summary>Stand-in: the clip of that dictionary and name, or null.</summary>
        public Clip GetClip(string dict, string name) => Clips.Find(c => c.Dict == dict && c.Name == name);
        /// <summary>Stand-in: the dictionary and name of the clip started last, or null.</summary>
        public string AnimDict => Clips.Count > 0 ? Clips[Clips.Count - 1].Dict : null;
        public string AnimName => Clips.Count > 0 ? Clips[Clips.Count - 1].Name : null;
        /// <summary>Stand-in: starts a clip as TASK_PLAY_ANIM does (flags: 1 = loop, 2 = hold the last frame).</summary>
        public void PlayAnim(string dict, string name, int durationMs = -1, int flags = 0, float startPhase = 0f)
        {
            StopAnim(dict, name);
            Clips.Add(new Clip(dict, name, durationMs, flags, startPhase));
        }
        public void StopAnim() { Clips.Clear(); }
        public void StopAnim(string dict, string name) { Clips.RemoveAll(c => c.Dict == dict && c.Name == name); }

        // ---- bones ----
        public Vector3 GetBoneCoord(Bone bone) => GetBoneCoordById((int)bone);
        public Vector3 GetBoneCoord(Bone bone, Vector3 offset) => GetBoneCoordById((int)bone) + Vector3.RotateLocal(offset, Rotation);
        public int GetBoneIndex(Bone bone) => (int)bone;
        internal override Vector3 GetBoneCoordById(int boneId) => Position + Vector3.RotateLocal(Bones.LocalOffset(boneId), new Vector3(0f, 0f, Rotation.Z));

        // ---- vehicles ----
        public Vehicle CurrentVehicle { get; private set; }
        public VehicleSeat SeatIndex { get; private set; } = VehicleSeat.None;
        public bool IsInVehicle() => CurrentVehicle != null && CurrentVehicle.Exists();
        public bool IsInVehicle(Vehicle vehicle) => vehicle != null && CurrentVehicle == vehicle;
        public bool IsSittingInVehicle() => IsInVehicle();
        public Vehicle GetVehicleIsTryingToEnter() => null;
        public Vehicle LastVehicle { get; private set; }

        public void SetIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            if (vehicle == null || !vehicle.Exists()) return;
            LeaveVehicleNow(false);
            seat = seat == VehicleSeat.Any ? vehicle.FirstFreeSeat() : Vehicle.Normalize(seat);
            vehicle.GetPedOnSeat(seat)?.LeaveVehicleNow(false);
            vehicle.seats[seat] = this;
            CurrentVehicle = LastVehicle = vehicle;
            SeatIndex = seat;
            if (seat == VehicleSeat.Driver) vehicle.EngineRunning = true;
            FollowVehicle();
        }

        /// <summary>Leaves at once, standing on the ground 1.5 m to the left of the vehicle.</summary>
        internal void LeaveVehicleNow(bool place = true)
        {
            var v = CurrentVehicle;
            if (v == null) return;
            if (v.seats.TryGetValue(SeatIndex, out var p) && p == this) v.seats.Remove(SeatIndex);
            CurrentVehicle = null;
            SeatIndex = VehicleSeat.None;
            if (place)
            {
                var pos = v.GetOffsetInWorldCoords(new Vector3(-1.5f - v.CollisionRadius / 2, 0f, 0f));
                Position = new Vector3(pos.X, pos.Y, 0f);
                Velocity = Vector3.Zero;
            }
        }

        internal void FollowVehicle()
        {
            var v = CurrentVehicle;
            if (v == null) return;
            if (!v.Exists()) { LeaveVehicleNow(false); return; }
            float x = SeatIndex == VehicleSeat.Driver || SeatIndex == VehicleSeat.LeftRear ? -0.5f : 0.5f;
            float y = SeatIndex == VehicleSeat.LeftRear || SeatIndex == VehicleSeat.RightRear ? -0.8f : 0.3f;
            Position = v.GetOffsetInWorldCoords(new Vector3(x, y, 0.3f));
            Rotation = v.Rotation;
            Velocity = v.Velocity;
        }

        protected override void OnDelete() { LeaveVehicleNow(false); }
    }

    /// <summary>Stand-in: a clip a ped plays (TASK_PLAY_ANIM), timed by the game timer.</summary>
    public sealed class Clip
    {
        internal Clip(string dict, string name, int durationMs, int flags, float startPhase)
        {
            Dict = dict; Name = name; StartTime = Game.GameTime; StartPhase = startPhase;
            Duration = durationMs > 0 ? durationMs : 1000;
            Looped = (flags & 1) != 0; HoldLastFrame = (flags & 2) != 0;
        }
        public string Dict { get; }
        public string Name { get; }
        public int StartTime { get; private set; }
        /// <summary>The phase at StartTime and the rate since then (SET_ENTITY_ANIM_SPEED).</summary>
        public float StartPhase { get; private set; }
        public float Rate { get; private set; } = 1f;
        public int Duration { get; }
        public bool Looped { get; }
        /// <summary>Stays on its last frame when done (anim flag 2), so it still counts as playing.</summary>
        public bool HoldLastFrame { get; }
        /// <summary>Playing: looped, holding its last frame, or not yet at its end.</summary>
        public bool IsPlaying => Looped || HoldLastFrame || CurrentTime < 1f;
        /// <summary>Goes on from the given phase (SET_ENTITY_ANIM_CURRENT_TIME).</summary>
        public void SetTime(float phase) { StartPhase = phase; StartTime = Game.GameTime; }
        /// <summary>Goes on from the current phase at the given rate (negative runs backward).</summary>
        public void SetRate(float rate) { StartPhase = CurrentTime; StartTime = Game.GameTime; Rate = rate; }
        /// <summary>0..1 over the duration (1 s unless given), from the game timer.</summary>
        public float CurrentTime
        {
            get
            {
                float t = StartPhase + (Game.GameTime - StartTime) * Rate / Duration;
                return Looped ? t % 1f : System.Math.Min(1f, System.Math.Max(0f, t));
            }
        }
    }

    /// <summary>Ped tasks: the stand-in records the last task as a string on the ped (Ped.TaskName).</summary>
    public sealed class Tasks
    {
        readonly Ped ped;
        internal Tasks(Ped ped) { this.ped = ped; }

        static string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "{0:0.0},{1:0.0},{2:0.0}", v.X, v.Y, v.Z);
        void Set(string task) { ped.TaskName = task; }

        public void AimAt(Entity target, int duration) => Set("AimAt #" + target?.Handle);
        public void AimAt(Vector3 target, int duration) => Set("AimAt " + V(target));
        public void ClearAll() { Set(null); ped.LookTask = null; }
        public void ClearAllImmediately() { Set(null); ped.LookTask = null; ped.StopAnim(); ped.StopRagdoll(); }
        public void ClearSecondary() { ped.LookTask = null; ped.StopAnim(); }
        public void ClearLookAt() { ped.LookTask = null; }
        public void ClearAnimation(string animDict, string animName) { ped.StopAnim(animDict, animName); }
        public void Cower(int duration) => Set("Cower");
        public void FightAgainst(Ped target) => FightAgainst(target, -1);
        public void FightAgainst(Ped target, int duration) => Set("FightAgainst #" + target?.Handle);
        public void FightAgainstHatedTargets(float radius) => Set(string.Format(CultureInfo.InvariantCulture, "FightAgainstHatedTargets {0:0.0}", radius));
        public void FleeFrom(Vector3 position, int duration = -1) => Set("FleeFrom " + V(position));
        public void FleeFrom(Ped target, int duration = -1) => Set("FleeFrom #" + target?.Handle);
        public void GoTo(Vector3 position) => Set("GoTo " + V(position));
        public void GoTo(Entity target) => Set("GoToEntity #" + target?.Handle);
        public void LeaveVehicle() => LeaveVehicle(ped.CurrentVehicle, true);
        public void LeaveVehicle(Vehicle vehicle, bool closeDoor)
        {
            if (vehicle != null && ped.CurrentVehicle == vehicle) ped.LeaveVehicleNow();
            Set("LeaveVehicle #" + vehicle?.Handle);
        }
        public void LookAt(Vector3 position, int duration = -1) { ped.LookTask = "LookAt " + V(position); }
        public void LookAt(Entity target, int duration = -1) { ped.LookTask = "LookAt #" + target?.Handle; }
        public void RunTo(Vector3 position) => RunTo(position, false, -1);
        public void RunTo(Vector3 position, bool ignorePaths, int timeout = -1) => ped.RunTo(position, "RunTo " + V(position));
        public void ShootAt(Vector3 position, int duration = -1) => Set("ShootAt " + V(position));
        public void ShootAt(Ped target, int duration = -1) => Set("ShootAt #" + target?.Handle);
        public void TurnTo(Vector3 position, int duration = -1) => Set("TurnTo " + V(position));
        public void TurnTo(Entity target, int duration = -1) => Set("TurnTo #" + target?.Handle);
        public void UseMobilePhone() => Set("UseMobilePhone");
        public void WanderAround() => Set("WanderAround");
        public void WanderAround(Vector3 position, float radius) => Set("WanderAround " + V(position));
        public void StandStill(int duration) => Set("StandStill");
        public void HandsUp(int duration) => Set("HandsUp");
        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            ped.SetIntoVehicle(vehicle, seat);
            Set("WarpIntoVehicle #" + vehicle?.Handle);
        }
        public void WarpOutOfVehicle(Vehicle vehicle)
        {
            if (vehicle != null && ped.CurrentVehicle == vehicle) ped.LeaveVehicleNow();
            Set("WarpOutOfVehicle #" + vehicle?.Handle);
        }
        public void PlayAnimation(string animDict, string animName) { ped.PlayAnim(animDict, animName); }
    }
}
