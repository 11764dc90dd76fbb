namespace App
{
    /// <summary>
    /// ===============================================================
    /// === Class: MediaPlayer ========================================
    /// ===============================================================
    /// </summary>
    public partial class MediaPlayer
    {

        //** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** **
        /// <summary>
        /// ===============================================================
        /// === SubClass: Actions =========================================
        /// ===============================================================
        /// </summary>
        public partial class Actions
        {

            //** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** **
            /// <summary>
            /// ===============================================================
            /// === SubClass: BodyParts =======================================
            /// ===============================================================
            /// </summary>
            public partial class BodyParts
            {
                //** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** **
                /// <summary>
                /// ===============================================================
                /// === SubClass: AttachmentController ============================
                /// ===============================================================
                /// </summary>
                public partial class AttachmentController
                {
                    /// <summary>
                    /// Order matters here: isActive is cleared first, Finished is set last, and the
                    /// releases and helmet removal run before anything is re-attached or ragdolled.
                    /// </summary>
                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    public void RunRoutine(bool skipPed = false)
                    {
                        // Cleared before any engine call, so code that checks isActive sees the
                        // routine as no longer running even if a later step throws.
                        isActive = false;
                        // With skipPed set, Ped is not released, keeps its helmet and gets no
                        // TryRegisterHit call; the head attach and the ragdoll calls below still
                        // use Ped.
                        if (!skipPed)
                        {
                            ReleaseEntity(Ped);
                            SetHelmet(Ped, true);
                            // The return value of TryRegisterHit is discarded; the call is made
                            // only for its side effects on controller.
                            IsBodyPartMatch(controller, GetHandle(Ped), 31086, 56604);
                        }

                        // LastTarget is always processed and cast to GTA.Ped, so it must hold a
                        // ped whether or not skipPed is set.
                        ReleaseEntity(LastTarget);
                        ((GTA.Ped)LastTarget).RemoveHelmet(true);
                        // Uses a different pair of bone ids from the Ped call above; both pairs
                        // are passed through as they stand.
                        IsBodyPartMatch(controller, GetHandle(LastTarget), 0, 39317);

                        // ActiveTarget has priority; Companion is handled only when ActiveTarget
                        // does not exist, so at most one of the two is moved.
                        if (Exists(ActiveTarget))
                        {
                            // Detach, attach, detach: the entity is first freed from any previous
                            // parent, then snapped to the offset and rotation at Ped's head bone,
                            // then released at that pose so it starts from the head in world
                            // space.
                            DetachEntity(ActiveTarget);
                            // These offset and rotation values are repeated in the Companion
                            // branch and in the call further down; keep all copies equal or the
                            // prop starts from different poses.
                            AttachEntity(ActiveTarget, Ped, FindBoneIndex(Ped, GTA.Bone.SKEL_Head), new GTA.Math.Vector3(0.038f, 0.008f, 0.085f), new GTA.Math.Vector3(180f, -90f, 140f));
                            DetachEntity(ActiveTarget);
                            // Exact comparison with the zero vector: only a Force of exactly
                            // (0,0,0) skips the push, so even a tiny non-zero component applies
                            // it.
                            if (IsVectorDifferent(Force, default(GTA.Math.Vector3)))
                            {
                                // ApplyForce receives ForceOffset as its second vector, then
                                // Velocity is set to Force as well, so the entity moves even if
                                // the force alone would not move it.
                                PushEntity(ActiveTarget, Force, ForceOffset);
                                SetVelocity(ActiveTarget, Force);
                            }
                        }
                        else if (Exists(Companion))
                        {
                            DetachEntity(Companion);
                            // Same pose as the ActiveTarget branch, but the bone index is looked
                            // up directly on the ped instead of through FindBoneIndex.
                            AttachEntity(Companion, Ped, ((GTA.Ped)Ped).GetBoneIndex(GTA.Bone.SKEL_Head), new GTA.Math.Vector3(0.038f, 0.008f, 0.085f), new GTA.Math.Vector3(180f, -90f, 140f));
                            DetachEntity(Companion);
                            ((GTA.Ped)Companion).Kill();
                        }

                        // Runs whatever branch was taken above, so Ped is ragdolled even when
                        // neither ActiveTarget nor Companion exists.
                        Engine.NativeCalls.ecy(Ped, -1, -1, Engine.NativeCalls.TRagdollType.notSet, true, true, false);
                        // The inner call's result is passed straight to the outer one together
                        // with Ped and 1000; the numeric ids go through GetHash and are not meant
                        // to be read as literal values.
                        Engine.NativeCalls.eqg(Engine.NativeCalls.egc(Ped, 24818, GetHash(72652), GetHash(7616), new GTA.Math.Vector3(0f, 0f, 0f), new GTA.Math.Vector3(0f, 90f, 0f), 1d, 1d, -1, null, -1d, -1d, true), Ped, 1000, -1d, -1d, true);

                        // Checked again rather than reusing the earlier test, because the entity
                        // may have stopped existing since the first check.
                        if (Exists(ActiveTarget))
                        {
                            // Uses the same head offset and rotation as the attach above, so the
                            // effect is placed where the prop was released.
                            Engine.NativeCalls.eqg(Engine.NativeCalls.efw(ActiveTarget, GetHash(72652), Localization.HashLookup.kgy(7616), new GTA.Math.Vector3(0.038f, 0.008f, 0.085f), new GTA.Math.Vector3(180f, -90f, 140f), 1d, 1d, false, -1, null, -1d, -1d, true), ActiveTarget, 1000, -1d, -1d, true);
                            // The same call with 10000 is made on Companion and on LastTarget
                            // below, so all of them get the same value.
                            Engine.NativeCalls.enl(ActiveTarget, 10000, true);
                        }
                        else if (Exists(Companion))
                        {
                            // This branch checks Companion, but the effect is placed on LastTarget
                            // with a zero offset and a 0.5 factor; only the following call targets
                            // Companion.
                            Engine.NativeCalls.eqg(Engine.NativeCalls.efw(LastTarget, Localization.HashLookup.kgy(72652), GetHash(7616), new GTA.Math.Vector3(0f, 0f, 0f), new GTA.Math.Vector3(0f, 0f, 0f), 0.5, 1d, false, -1, null, -1d, -1d, true), LastTarget, 1000, -1d, -1d, true);
                            Engine.NativeCalls.enl(Companion, 10000, true);
                        }

                        // Runs for LastTarget in every case, after the branch-specific calls.
                        Engine.NativeCalls.enl(LastTarget, 10000, true);
                        // Set only after every step above has run; if any call throws, Finished
                        // stays false.
                        Finished = true;
                    }


                    /// <summary>
                    /// Entry hook for the static part of this class; all it does is run the shared
                    /// bootstrap.
                    /// </summary>
                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void Initialize()
                    {
                        ScriptHost.Bootstrap.kjx();
                    }


                    /// <summary>
                    /// Each helper below wraps a single engine or library call behind object-typed
                    /// parameters; the argument must already be the runtime type named in the cast,
                    /// or an InvalidCastException is thrown.
                    /// </summary>
                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static GTA.Model GetModel(object entity) => ((GTA.Entity)entity).Model;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object CreatePedAt(GTA.Model model, GTA.Math.Vector3 position)
                    {
                        return GTA.World.CreatePed(model, position);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void Pause3(int milliseconds)
                    {
                        GTA.Script.Wait(milliseconds);
                    }


                    /// <summary>
                    /// Use this rather than a null check; it asks the engine whether the handle is
                    /// still valid.
                    /// </summary>
                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static bool Exists(object entity)
                    {
                        return Engine.NativeCalls.ecz(entity);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void SetVisible(object entity, bool visible) => ((GTA.Entity)entity).IsVisible = visible;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void SetAlpha(object entity, int alpha) => ((GTA.Entity)entity).Alpha = alpha;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object PedToArgument(object ped)
                    {
                        // The ped is cast to GTA.Ped first, so passing any other entity type
                        // throws before the conversion to an argument.
                        return (GTA.Native.InputArgument)(GTA.Ped)ped;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object BoolToArgument(bool value)
                    {
                        return (GTA.Native.InputArgument)value;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void CallNative(GTA.Native.Hash hash, object arguments)
                    {
                        // arguments must be an InputArgument array, for example one built from the
                        // *ToArgument helpers; any other object throws on the cast.
                        GTA.Native.Function.Call(hash, (GTA.Native.InputArgument[])arguments);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object CreatePropAt(GTA.Model model, GTA.Math.Vector3 position, bool dynamic, bool placeOnGround)
                    {
                        return GTA.World.CreateProp(model, position, dynamic, placeOnGround);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void DeleteEntity(object entity) => ((GTA.Entity)entity).Delete();


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static GTA.Math.Vector3 GetRelativeFront()
                    {
                        // A unit vector along the local front axis; scale it with Scale to get an
                        // offset at a given distance.
                        return GTA.Math.Vector3.RelativeFront;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static GTA.Math.Vector3 Scale(GTA.Math.Vector3 vector, float factor)
                    {
                        return vector * factor;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static GTA.Math.Vector3 GetZeroVector()
                    {
                        return GTA.Math.Vector3.Zero;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void AttachEntity(object entity, object target, int boneIndex, GTA.Math.Vector3 position, GTA.Math.Vector3 rotation) => ((GTA.Entity)entity).AttachTo((GTA.Entity)target, boneIndex, position, rotation);


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void DetachEntity(object entity) => ((GTA.Entity)entity).Detach();


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object GetHash(int id)
                    {
                        return Localization.HashLookup.kgy(id);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object IntToArgument(int value)
                    {
                        return (GTA.Native.InputArgument)value;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object DoubleToArgument(double value)
                    {
                        return (GTA.Native.InputArgument)value;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object StringToArgument(object value)
                    {
                        return (GTA.Native.InputArgument)(string)value;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object GetTask(object ped) => ((GTA.Ped)ped).Task;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void ClearTasks(object tasks) => ((GTA.Tasks)tasks).ClearAllImmediately();


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void ResetEntityAlpha(object entity) => ((GTA.Entity)entity).ResetAlpha();


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static System.DateTime GetCurrentTime()
                    {
                        // Local time from the system clock, not game time, so it follows
                        // real-world clock changes.
                        return Microsoft.VisualBasic.DateAndTime.Now;
                    }


                    /// <summary>
                    /// Paired with GetInstance, which casts activeInstance without checking; call
                    /// this first, since the cast of null returns null rather than throwing.
                    /// </summary>
                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static bool HasNoInstance() => activeInstance == null;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static MediaPlayer.Actions.BodyParts.AttachmentController GetInstance() => (MediaPlayer.Actions.BodyParts.AttachmentController)activeInstance;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object GetPlayer()
                    {
                        return GTA.Game.Player;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static object GetPlayerPed(object player) => ((GTA.Player)player).Character;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static bool AreEqual(object first, object second)
                    {
                        return Engine.NativeCalls.eqb(first, second);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void SetError(object exception)
                    {
                        // Records the exception in the Visual Basic runtime error state, so Err
                        // reflects it; ClearError resets that state and should follow once the
                        // error is handled.
                        Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError((System.Exception)exception);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void ClearError()
                    {
                        Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void KillPed(object ped) => ((GTA.Ped)ped).Kill();


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static bool IsEntityVisible(object entity) => ((GTA.Entity)entity).IsVisible;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void ReleaseObject(object entity)
                    {
                        Engine.NativeCalls.eej(entity);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static bool IsEntityAlive(object entity) => ((GTA.Entity)entity).IsAlive;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void SetHealth(object entity, int health) => ((GTA.Entity)entity).Health = health;


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void SetupObject(object entity, object first, object second, double value)
                    {
                        Engine.NativeCalls.efj(entity, first, second, value);
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void ReleaseEntity(object entity)
                    {
                        Engine.NativeCalls.eim(entity);
                    }


                    /// <summary>
                    /// Despite its name this removes the helmet; the flag says whether removal is
                    /// instant.
                    /// </summary>
                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void SetHelmet(object ped, bool instantly) => ((GTA.Ped)ped).RemoveHelmet(instantly);


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static int GetHandle(object entity) => ((GTA.Entity)entity).Handle;


                    /// <summary>
                    /// The first argument must be a BodyParts instance; any other object throws on
                    /// the cast.
                    /// </summary>
                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static bool IsBodyPartMatch(object bodyParts, int handle, int firstBone, int secondBone) => ((MediaPlayer.Actions.BodyParts)bodyParts).TryRegisterHit(handle, firstBone, secondBone);


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static int FindBoneIndex(object ped, GTA.Bone bone) => ((GTA.Ped)ped).GetBoneIndex(bone);


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static bool IsVectorDifferent(GTA.Math.Vector3 first, GTA.Math.Vector3 second)
                    {
                        // Component-wise exact equality, so values that differ only by float
                        // rounding still count as different.
                        return first != second;
                    }


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void PushEntity(object entity, GTA.Math.Vector3 direction, GTA.Math.Vector3 rotation) => ((GTA.Entity)entity).ApplyForce(direction, rotation);


                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                    internal static void SetVelocity(object entity, GTA.Math.Vector3 velocity) => ((GTA.Entity)entity).Velocity = velocity;
                }



                /// <summary>
                /// Specifies part of a ped
                /// </summary>
                public enum TBodyPart
                {
                    /// <summary>
                    /// ped
                    /// </summary>
                    fullBody,
                    /// <summary>
                    /// upper body of a ped
                    /// </summary>
                    upper,
                    /// <summary>
                    /// lower body of a ped
                    /// </summary>
                    lower,
                    /// <summary>
                    /// legs of a ped
                    /// </summary>
                    legs,
                    /// <summary>
                    /// arms of a ped
                    /// </summary>
                    arms,
                    /// <summary>
                    /// head of a ped
                    /// </summary>
                    head,
                    /// <summary>
                    /// torso of a ped, e.g. spine
                    /// </summary>
                    torso,
                    /// <summary>
                    /// pelvis of a ped
                    /// </summary>
                    pelvis
                }
            }
        }



        //** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** ** **
        /// <summary>
        /// ===============================================================
        /// === SubClass: OptionGroup =====================================
        /// ===============================================================
        /// </summary>
        public partial class OptionGroup
        {
            //class variables
            private object configFile;
            /// <summary>
            /// Starts as a resource string, then the constructors overwrite it with the name passed
            /// in.
            /// </summary>
            public object Label;
            /// <summary>
            /// Always the entry added most recently by AddValue or AddVector2Value, or null before
            /// any has been added.
            /// </summary>
            public object LastEntry;
            /// <summary>
            /// Holds entries in insertion order; AddValue refuses a name, section and text that are
            /// already present, while AddVector2Value adds without that check.
            /// </summary>
            public System.Collections.Generic.List<MediaPlayer.OptionGroup.OptionEntry> Entries;
            public object Info;
            /// <summary>
            /// Starts empty in both constructors.
            /// </summary>
            private System.Collections.Generic.List<Trainer.MenuScreen.MenuItem> boundItems;
            private static object activeEditor;


            #region " class constructors"

            /// <summary>
            /// class constructior
            /// </summary>
            /// <param name="name">A unique string name for this List</param>
            /// <param name="parent">parent menu</param>
            /// <param name="fileName">settings file name</param>
            /// <param name="noAutoSave">no auto save</param>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public OptionGroup(string name,
                      Trainer.MenuScreen parent,
                      string fileName = "",
                      bool noAutoSave = false)
            {
                // Bootstrap runs before any field is touched, so resources such as the label
                // string can be read below.
                ScriptHost.Bootstrap.kjx();

                // The fields are reset to defaults and then assigned again, so the last assignment
                // to each one is the value that counts.
                configFile = null;
                Label = GetResourceString(2268);
                LastEntry = null;
                Entries = new System.Collections.Generic.List<MediaPlayer.OptionGroup.OptionEntry>();
                Info = null;
                boundItems = new System.Collections.Generic.List<Trainer.MenuScreen.MenuItem>();
                Label = name;
                // An empty fileName is passed through unchanged to IniFile.
                Info = new IniFiles.IniFile(fileName, "");
                // The menu is built from Label after it has been set to name, so the menu title
                // matches the group name.
                configFile = new Trainer.MenuScreen((string)Label, false, noAutoSave);
                ((Trainer.MenuScreen)configFile).ActiveContext = parent;
            }


            /// <summary>
            /// class constructior
            /// </summary>
            /// <param name="name">A unique string name for this List</param>
            /// <param name="parent">parent menu</param>
            /// <param name="settings">settings file</param>
            /// <param name="noAutoSave">no auto save</param>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public OptionGroup(string name, 
                      Trainer.MenuScreen parent, 
                      IniFiles.IniFile settings = null, 
                      bool noAutoSave = false)
            {
                // Same startup as the other constructor, reached through InitializeStartup.
                InitializeStartup();

                configFile = null;
                Label = GetResourceString(2268);
                LastEntry = null;
                Entries = new System.Collections.Generic.List<MediaPlayer.OptionGroup.OptionEntry>();
                Info = null;
                boundItems = new System.Collections.Generic.List<Trainer.MenuScreen.MenuItem>();
                Label = name;
                // A null settings argument is replaced with an IniFile built from empty strings,
                // so Info is never null once the constructor finishes.
                Info = settings;
                if (Info == null)
                {
                    Info = new IniFiles.IniFile("", "");
                }

                // As in the other constructor, parent becomes the menu's ActiveContext, which
                // links this menu to the parent menu.
                configFile = new Trainer.MenuScreen((string)Label, false, noAutoSave);
                ((Trainer.MenuScreen)configFile).ActiveContext = parent;
            }

            #endregion


            /// <summary>
            /// adds a var to this list
            /// </summary>
            /// <param name="name">A unique identifier for this var</param>
            /// <param name="caption">display text for this var</param>
            /// <param name="value">holds the value for this var</param>
            /// <param name="varType">specifies the type for this var</param>
            /// <param name="section">Default: General group for this var</param>
            /// <param name="readOnly">Default: not readonly</param>
            /// <param name="text">Default: no text</param>
            /// <param name="visible">Default: visible</param>
            /// <returns>the new entry, or null if it already exists</returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public OptionEntry AddValue(string name, 
                          string caption, 
                          ref object value, 
                          TVarType varType, 
                          string section = ("general"),
                          bool readOnly = false,
                          string text = "",
                          bool visible = true)
            {
                // A duplicate is found by name, section and text together, so the same name may
                // appear in another section or with a different text.
                if (FindEntry(name, section, text) != null)
                {
                    // The ref value is left untouched on a duplicate, and callers must handle the
                    // null return.
                    return null;
                }

                MediaPlayer.OptionGroup.OptionEntry entry = new MediaPlayer.OptionGroup.OptionEntry(this);
                // Only vector types get a default when value is null; other types keep null as
                // their stored value.
                if (value == null)
                {
                    if (varType == MediaPlayer.OptionGroup.TVarType.vector2Var)
                    {
                        value = new GTA.Math.Vector2(0f, 0f);
                    }
                    else if (varType == MediaPlayer.OptionGroup.TVarType.vector3Var)
                    {
                        value = new GTA.Math.Vector3(0f, 0f, 0f);
                    }
                }

                // name is stored in group and section in key, so the stored names differ from the
                // parameter names.
                entry.tag = Engine.NativeCalls.eta(caption);
                entry.text = text;
                entry.group = name;
                entry.key = section;
                entry.kind = varType;

                // Vector entries keep their value in the vector field and all other kinds keep it
                // in jyq; the same split is used when the value is copied back below.
                bool isVector = entry.kind == MediaPlayer.OptionGroup.TVarType.vector3Var || entry.kind == MediaPlayer.OptionGroup.TVarType.vector2Var;
                if (isVector)
                {
                    entry.vector = value != null ? (GTA.Math.Vector3)value : new GTA.Math.Vector3();
                }
                else
                {
                    entry.value = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value);
                }

                entry.isReadOnly = readOnly;
                entry.isVisible = visible;
                // The entry is added and becomes LastEntry before PullEntry runs, so PullEntry can
                // already see it in Entries.
                Entries.Add(entry);
                LastEntry = entry;
                // PullEntry may replace the value with one read from the settings, so the ref
                // value is written back only after this call.
                PullEntry(entry);

                // Copies the value back to the caller's ref argument, so the caller sees the value
                // left after PullEntry rather than the one it passed in.
                if (entry.kind == MediaPlayer.OptionGroup.TVarType.vector3Var || entry.kind == MediaPlayer.OptionGroup.TVarType.vector2Var)
                {
                    value = entry.vector;
                }
                else
                {
                    value = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(entry.value);
                }

                // Hidden entries are still stored and pulled but get no menu item, so their note
                // stays null.
                if (entry.isVisible)
                {
                    // The menu item key joins name and section around a resource string, so the
                    // same name in two sections yields two items; the item shows value.ToString().
                    entry.note = ((Trainer.MenuScreen)configFile).AddOrUpdateItem((string)ConcatThree(name, GetResourceString(22178), section), (string)ConvertValue(caption), value.ToString(), -1, true, null);
                    ((Trainer.MenuScreen.MenuItem)entry.note).IsVisible = true;
                    ((Trainer.MenuScreen.MenuItem)entry.note).Data = entry;
                }

                // The new entry is returned whether or not a menu item was created for it.
                return entry;
            }

            /// <summary>
            /// adds a var to this list
            /// </summary>
            /// <param name="name">A unique identifier for this Var</param>
            /// <param name="caption">display text for this var</param>
            /// <param name="value">holds the value for this var</param>
            /// <param name="varType">specifies the type for this var</param>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void AddVector2Value(string name, string caption, ref GTA.Math.Vector2 value, TVarType varType)
            {
                // No duplicate check is made here, and the text, section, read-only and visibility
                // fields are left at their defaults.
                MediaPlayer.OptionGroup.OptionEntry entry = new MediaPlayer.OptionGroup.OptionEntry(this);
                // A default Vector2 is already (0,0), so this branch gives the same value it
                // replaces.
                if (value == default(GTA.Math.Vector2))
                {
                    value = new GTA.Math.Vector2(0f, 0f);
                }

                entry.tag = ConvertValue(caption);
                entry.group = name;
                // A Vector2 is kept as a Vector3 with Z = 0, for example (1.5, 2) is stored as
                // (1.5, 2, 0); the Z component is dropped again when the value is written back.
                entry.vector = new GTA.Math.Vector3(value.X, value.Y, 0f);
                entry.kind = varType;
                Entries.Add(entry);
                LastEntry = entry;
                PullEntry(entry);
                // The value is written back after PullEntry, so the caller gets the value loaded
                // from the settings if there is one.
                value = new GTA.Math.Vector2(entry.vector.X, entry.vector.Y);
                // Unlike AddValue, the menu item key is the plain name without a section, and an
                // item is always created and shown.
                entry.note = ((Trainer.MenuScreen)configFile).AddOrUpdateItem(name, (string)ConvertValue(caption), value.ToString(), -1, true, null);
                ((Trainer.MenuScreen.MenuItem)entry.note).IsVisible = true;
                ((Trainer.MenuScreen.MenuItem)entry.note).Data = entry;
            }
        }
    }
}
