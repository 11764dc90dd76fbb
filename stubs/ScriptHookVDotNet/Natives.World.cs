// Stand-in for the game's script API (not the real one): native handlers for controls, text and
// drawing, world effects, animations, models and time. See Native.cs for the mechanism.
using System.Drawing;
using System.Windows.Forms;
using GTA.Math;
using GTA.StandIn;

namespace GTA.Native
{
    internal static partial class StandInNatives
    {
        // ---- controls: (pad, control) answered from the held keys through Game.ControlKeys ----
        static Keys ControlKey(InputArgument[] a) => Game.ControlKeys.TryGetValue(I(a, 1), out var k) ? k : Keys.None;

        [Native(Hash.IS_CONTROL_PRESSED)]
        [Native(Hash.IS_DISABLED_CONTROL_PRESSED)]
        static object IsControlPressed(InputArgument[] a) { var k = ControlKey(a); return k != Keys.None && Keyboard.IsDown(k); }
        [Native(Hash.IS_CONTROL_RELEASED)]
        static object IsControlReleased(InputArgument[] a) { var k = ControlKey(a); return k == Keys.None || !Keyboard.IsDown(k); }
        [Native(Hash.IS_CONTROL_JUST_PRESSED)]
        [Native(Hash.IS_DISABLED_CONTROL_JUST_PRESSED)]
        static object IsControlJustPressed(InputArgument[] a) { var k = ControlKey(a); return k != Keys.None && Keyboard.WasJustPressed(k); }
        [Native(Hash.IS_CONTROL_JUST_RELEASED)]
        [Native(Hash.IS_DISABLED_CONTROL_JUST_RELEASED)]
        static object IsControlJustReleased(InputArgument[] a) { var k = ControlKey(a); return k != Keys.None && Keyboard.WasJustReleased(k); }
        [Native(Hash.GET_CONTROL_NORMAL)]
        [Native(Hash.GET_DISABLED_CONTROL_NORMAL)]
        static object GetControlNormal(InputArgument[] a) { var k = ControlKey(a); return k != Keys.None && Keyboard.IsDown(k) ? 1f : 0f; }
        // Disabling controls has no effect on the keyboard state here.
        [Native(Hash.DISABLE_CONTROL_ACTION)]
        [Native(Hash.ENABLE_CONTROL_ACTION)]
        [Native(Hash.DISABLE_ALL_CONTROL_ACTIONS)]
        static object IgnoreControlAction(InputArgument[] a) => null;

        // ---- text: _SET_TEXT_ENTRY("STRING"), _ADD_TEXT_COMPONENT_STRING(s)..., _DRAW_TEXT(x, y) ----
        [Native(Hash._SET_TEXT_ENTRY)]
        [Native(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT)]
        static object SetTextEntry(InputArgument[] a) { Frame.BeginText("text"); return null; }
        [Native(Hash._ADD_TEXT_COMPONENT_STRING)]
        [Native(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME)]
        static object AddTextComponent(InputArgument[] a) { Frame.PendingParts.Add(S(a, 0) ?? ""); return null; }
        [Native(Hash._DRAW_TEXT)]
        [Native(Hash.END_TEXT_COMMAND_DISPLAY_TEXT)]
        static object DrawText(InputArgument[] a)
        {
            Frame.Texts.Add(new DrawnText
            {
                X = F(a, 0), Y = F(a, 1), Text = Frame.TakeText(), Font = Frame.TextFont, Scale = Frame.TextScale,
                Color = Frame.TextColor, Centered = Frame.TextCentered,
            });
            Frame.ResetTextStyle();
            return null;
        }
        [Native(Hash.SET_TEXT_FONT)] static object SetTextFont(InputArgument[] a) { Frame.TextFont = I(a, 0); return null; }
        /// <summary>(unused, scale)</summary>
        [Native(Hash.SET_TEXT_SCALE)] static object SetTextScale(InputArgument[] a) { Frame.TextScale = F(a, 1); return null; }
        [Native(Hash.SET_TEXT_COLOUR)] static object SetTextColour(InputArgument[] a) { Frame.TextColor = Color.FromArgb(I(a, 3) & 255, I(a, 0) & 255, I(a, 1) & 255, I(a, 2) & 255); return null; }
        [Native(Hash.SET_TEXT_CENTRE)] static object SetTextCentre(InputArgument[] a) { Frame.TextCentered = B(a, 0); return null; }
        [Native(Hash.SET_TEXT_DROPSHADOW)]
        [Native(Hash.SET_TEXT_EDGE)]
        [Native(Hash.SET_TEXT_OUTLINE)]
        [Native(Hash.SET_TEXT_WRAP)]
        [Native(Hash.SET_TEXT_RIGHT_JUSTIFY)]
        [Native(Hash.SET_TEXT_JUSTIFICATION)]
        static object IgnoreTextStyle(InputArgument[] a) => null;

        // ---- help text: _SET_TEXT_COMPONENT_FORMAT("STRING"), components, _DISPLAY_HELP_TEXT_FROM_STRING_LABEL(0, loop, beep, duration) ----
        [Native(Hash._SET_TEXT_COMPONENT_FORMAT)]
        [Native(Hash.BEGIN_TEXT_COMMAND_DISPLAY_HELP)]
        static object BeginHelp(InputArgument[] a) { Frame.BeginText("help"); return null; }
        [Native(Hash._DISPLAY_HELP_TEXT_FROM_STRING_LABEL)]
        [Native(Hash.END_TEXT_COMMAND_DISPLAY_HELP)]
        static object DisplayHelp(InputArgument[] a) { Frame.SetHelp(Frame.TakeText(), a.Length > 3 ? I(a, 3) : -1); return null; }

        // ---- notifications: _SET_NOTIFICATION_TEXT_ENTRY("STRING"), components, _DRAW_NOTIFICATION(blink, ...) ----
        [Native(Hash._SET_NOTIFICATION_TEXT_ENTRY)] static object BeginNotification(InputArgument[] a) { Frame.BeginText("notification"); return null; }
        [Native(Hash._DRAW_NOTIFICATION)] static object DrawNotification(InputArgument[] a) => UI.Notify(Frame.TakeText(), B(a, 0));

        // ---- drawing ----
        /// <summary>(x, y, width, height, r, g, b, a), screen units 0..1, centre of the rect.</summary>
        [Native(Hash.DRAW_RECT)]
        static object DrawRect(InputArgument[] a)
        {
            Frame.Rects.Add(new DrawnRect { X = F(a, 0), Y = F(a, 1), Width = F(a, 2), Height = F(a, 3), Color = Color.FromArgb(I(a, 7) & 255, I(a, 4) & 255, I(a, 5) & 255, I(a, 6) & 255) });
            return null;
        }
        [Native(Hash.DRAW_LINE)]
        static object DrawLine(InputArgument[] a) { Frame.Shapes.Add($"line {V3(a, 0).ToShortString()} -> {V3(a, 3).ToShortString()}"); return null; }
        /// <summary>(type, x, y, z, dir xyz, rot xyz, scale xyz, r, g, b, a, ...)</summary>
        [Native(Hash.DRAW_MARKER)]
        static object DrawMarker(InputArgument[] a) { Frame.Shapes.Add($"marker {(MarkerType)I(a, 0)} {V3(a, 1).ToShortString()} rgba({I(a, 13)},{I(a, 14)},{I(a, 15)},{I(a, 16)})"); return null; }
        [Native(Hash.DRAW_LIGHT_WITH_RANGE)]
        static object DrawLight(InputArgument[] a) { Frame.Shapes.Add($"light {V3(a, 0).ToShortString()} rgb({I(a, 3)},{I(a, 4)},{I(a, 5)}) range {Fmt(F(a, 6))}"); return null; }
        [Native(Hash.DRAW_SPOT_LIGHT)]
        static object DrawSpot(InputArgument[] a) { Frame.Shapes.Add($"spotlight {V3(a, 0).ToShortString()} dir {V3(a, 3).ToShortString()}"); return null; }

        // ---- world effects ----
        /// <summary>(x, y, z, type, scale, audible, invisible, shake)</summary>
        [Native(Hash.ADD_EXPLOSION)]
        static object AddExplosion(InputArgument[] a) { World.RecordExplosion(V3(a, 0), I(a, 3), F(a, 4)); return null; }
        /// <summary>(ped, x, y, z, type, scale, ...)</summary>
        [Native(Hash.ADD_OWNED_EXPLOSION)]
        static object AddOwnedExplosion(InputArgument[] a) { World.RecordExplosion(V3(a, 1), I(a, 4), F(a, 5)); return null; }
        /// <summary>(type, x, y, z, ...): returns a decal handle.</summary>
        [Native(Hash.ADD_DECAL)]
        static object AddDecal(InputArgument[] a) { Log.Decals.Add($"decal {I(a, 0)} at {V3(a, 1).ToShortString()}"); return Log.Decals.Count; }

        static object Particle(string how, InputArgument[] a, string where)
        {
            Log.Particles.Add($"{how} '{S(a, 0)}' {where}");
            return Log.Particles.Count;
        }
        [Native(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD)] static object FxAtCoord(InputArgument[] a) => Particle("fx", a, "at " + V3(a, 1).ToShortString());
        [Native(Hash.START_PARTICLE_FX_LOOPED_AT_COORD)] static object FxLoopAtCoord(InputArgument[] a) => Particle("looped fx", a, "at " + V3(a, 1).ToShortString());
        [Native(Hash.START_PARTICLE_FX_NON_LOOPED_ON_PED_BONE)]
        [Native(Hash._START_PARTICLE_FX_NON_LOOPED_ON_ENTITY)]
        static object FxOnEntity(InputArgument[] a) => Particle("fx", a, "on #" + E(a, 1)?.Handle);
        [Native(Hash.START_PARTICLE_FX_LOOPED_ON_PED_BONE)]
        [Native(Hash.START_PARTICLE_FX_LOOPED_ON_ENTITY)]
        [Native(Hash._START_PARTICLE_FX_LOOPED_ON_ENTITY_BONE)]
        static object FxLoopOnEntity(InputArgument[] a) => Particle("looped fx", a, "on #" + E(a, 1)?.Handle);
        [Native(Hash.STOP_PARTICLE_FX_LOOPED)]
        [Native(Hash.REMOVE_PARTICLE_FX)]
        static object StopFx(InputArgument[] a) { Log.Particles.Add("stop fx " + I(a, 0)); return null; }
        [Native(Hash.REQUEST_NAMED_PTFX_ASSET)]
        [Native(Hash._SET_PTFX_ASSET_NEXT_CALL)]
        [Native(Hash._USE_PARTICLE_FX_ASSET_NEXT_CALL)]
        static object PtfxAsset(InputArgument[] a) => null;
        [Native(Hash.HAS_NAMED_PTFX_ASSET_LOADED)] static object PtfxLoaded(InputArgument[] a) => true;

        /// <summary>(soundId, name, set, ...)</summary>
        [Native(Hash.PLAY_SOUND_FRONTEND)] static object PlaySoundFrontend(InputArgument[] a) { Log.Sounds.Add($"sound '{S(a, 1)}' '{S(a, 2)}'"); return null; }
        [Native(Hash.PLAY_SOUND_FROM_ENTITY)] static object PlaySoundEntity(InputArgument[] a) { Log.Sounds.Add($"sound '{S(a, 1)}' on #{E(a, 2)?.Handle}"); return null; }
        [Native(Hash.PLAY_SOUND_FROM_COORD)] static object PlaySoundCoord(InputArgument[] a) { Log.Sounds.Add($"sound '{S(a, 1)}' at {V3(a, 2).ToShortString()}"); return null; }

        /// <summary>(name, duration ms, looped)</summary>
        [Native(Hash._START_SCREEN_EFFECT)]
        static object StartScreenEffect(InputArgument[] a) { Log.ScreenEffects[S(a, 0) ?? ""] = B(a, 2) ? 0 : Game.GameTime + I(a, 1); return null; }
        [Native(Hash._STOP_SCREEN_EFFECT)] static object StopScreenEffect(InputArgument[] a) { Log.ScreenEffects.Remove(S(a, 0) ?? ""); return null; }
        [Native(Hash._STOP_ALL_SCREEN_EFFECTS)] static object StopAllScreenEffects(InputArgument[] a) { Log.ScreenEffects.Clear(); return null; }
        [Native(Hash.SET_NIGHTVISION)] static object SetNightVision(InputArgument[] a) { Log.NightVision = B(a, 0); return null; }
        [Native(Hash.SET_SEETHROUGH)] static object SetSeeThrough(InputArgument[] a) { Log.SeeThrough = B(a, 0); return null; }
        [Native(Hash.SET_FOLLOW_PED_CAM_VIEW_MODE)] static object SetViewMode(InputArgument[] a) { Log.FollowPedCamViewMode = I(a, 0); return null; }
        [Native(Hash.GET_FOLLOW_PED_CAM_VIEW_MODE)] static object GetViewMode(InputArgument[] a) => Log.FollowPedCamViewMode;
        [Native(Hash.SHAKE_GAMEPLAY_CAM)] static object ShakeCam(InputArgument[] a) { GameplayCamera.Shake(CameraShake.Hand, F(a, 1)); return null; }
        [Native(Hash.STOP_GAMEPLAY_CAM_SHAKING)] static object StopShakeCam(InputArgument[] a) { GameplayCamera.StopShaking(); return null; }

        // ---- animations: TASK_PLAY_ANIM(ped, dict, name, blendIn, blendOut, duration, flags, rate, ...) ----
        [Native(Hash.REQUEST_ANIM_DICT)]
        [Native(Hash.REMOVE_ANIM_DICT)]
        static object AnimDictRequest(InputArgument[] a) => null;
        [Native(Hash.HAS_ANIM_DICT_LOADED)] static object AnimDictLoaded(InputArgument[] a) => true;
        /// <summary>Flags 1 = loop, 2 = hold the last frame. Without a duration the anim is taken to last 1 s.
        /// It plays beside the ped's other clips, each ending on its own. The rate argument (a[7]) is
        /// the phase the anim starts at, as in the game.</summary>
        [Native(Hash.TASK_PLAY_ANIM)]
        static object TaskPlayAnim(InputArgument[] a) { P(a, 0)?.PlayAnim(S(a, 1), S(a, 2), I(a, 5), I(a, 6), F(a, 7)); return null; }
        static Clip Playing(Ped p, InputArgument[] a) => p?.GetClip(S(a, 1), S(a, 2));
        [Native(Hash.IS_ENTITY_PLAYING_ANIM)]
        static object IsPlayingAnim(InputArgument[] a) => Playing(P(a, 0), a)?.IsPlaying ?? false;
        [Native(Hash.GET_ENTITY_ANIM_CURRENT_TIME)]
        static object AnimCurrentTime(InputArgument[] a) => Playing(P(a, 0), a)?.CurrentTime ?? 0f;
        [Native(Hash.SET_ENTITY_ANIM_CURRENT_TIME)]
        static object SetAnimCurrentTime(InputArgument[] a) { Playing(P(a, 0), a)?.SetTime(F(a, 3)); return null; }
        [Native(Hash.STOP_ANIM_TASK)]
        static object StopAnim(InputArgument[] a) { P(a, 0)?.StopAnim(S(a, 1), S(a, 2)); return null; }

        // ---- models ----
        [Native(Hash.GET_HASH_KEY)] static object GetHashKey(InputArgument[] a) => Model.HashName(S(a, 0));
        [Native(Hash.REQUEST_MODEL)]
        [Native(Hash.SET_MODEL_AS_NO_LONGER_NEEDED)]
        static object RequestModel(InputArgument[] a) => null;
        [Native(Hash.HAS_MODEL_LOADED)]
        [Native(Hash.IS_MODEL_VALID)]
        [Native(Hash.IS_MODEL_IN_CDIMAGE)]
        static object ModelValid(InputArgument[] a) => I(a, 0) != 0;

        // ---- time and ground ----
        [Native(Hash.SET_TIME_SCALE)] static object SetTimeScale(InputArgument[] a) { Game.TimeScale = F(a, 0); return null; }
        [Native(Hash.GET_GAME_TIMER)] static object GetGameTimer(InputArgument[] a) => Game.GameTime;
        [Native(Hash.GET_FRAME_TIME)] static object GetFrameTime(InputArgument[] a) => Game.LastFrameTime;
        /// <summary>(x, y, z, OutputArgument groundZ, ...): the ground is z = 0 everywhere.</summary>
        [Native(Hash.GET_GROUND_Z_FOR_3D_COORD)]
        static object GetGroundZ(InputArgument[] a) { (At(a, 3) as OutputArgument)?.SetResult(0f); return F(a, 2) >= 0f; }
    }
}
