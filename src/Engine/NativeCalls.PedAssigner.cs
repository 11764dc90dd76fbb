using GTA;
using GTA.Native;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // One animation for a ped, kept playing by calling fzp (or PlayRange) every frame: its
        // dictionary is requested when the assigner is made and the animation starts once it has
        // loaded, at startPhase, then runs at rate. BlendSpeed scales the blend in and out.
        internal partial class PedAssigner
        {
            private readonly Ped owner;
            private readonly string dictionary;
            private readonly string name;
            private readonly animFlags flags;
            private readonly double blendIn;
            private readonly double startPhase;
            private readonly double rate;
            private readonly double finishTolerance;

            // suffix is "" at every call and changes nothing here; finishTolerance is how close
            // to the phase asked for IsFinished counts an animation as done.
            internal PedAssigner(Ped ped, string dictionary, string name, animFlags flags, double blendIn, double startPhase, string suffix, double rate, double finishTolerance)
            {
                owner = ped;
                this.dictionary = dictionary;
                this.name = name;
                this.flags = flags;
                this.blendIn = blendIn;
                this.startPhase = startPhase;
                this.rate = rate;
                this.finishTolerance = finishTolerance;
                BlendSpeed = 1d;
                Function.Call(Hash.REQUEST_ANIM_DICT, dictionary);
            }

            internal double BlendSpeed { get; set; }

            internal bool IsPlaying(Ped ped)
            {
                return Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, ped, dictionary, name, 3);
            }

            // Starts the animation when it is not playing and its dictionary has loaded; true
            // while it plays.
            internal bool fzp(Ped ped)
            {
                if (IsPlaying(ped))
                {
                    return true;
                }
                if (!Function.Call<bool>(Hash.HAS_ANIM_DICT_LOADED, dictionary))
                {
                    Function.Call(Hash.REQUEST_ANIM_DICT, dictionary);
                    return false;
                }
                double blend = blendIn * BlendSpeed;
                Function.Call(Hash.TASK_PLAY_ANIM, ped, dictionary, name, blend, -blend, -1, (int)flags, startPhase, false, false, false);
                fzu(ped, rate);
                return IsPlaying(ped);
            }

            // Keeps the animation between the phases from and to (a phase outside them, by more
            // than tolerance, goes back to from), played there at speed; true while it plays.
            internal bool PlayRange(Ped ped, double from, double to, double speed, double tolerance)
            {
                if (!fzp(ped))
                {
                    return false;
                }
                double phase = Phase(ped);
                if (phase < from - tolerance || phase > to + tolerance)
                {
                    Function.Call(Hash.SET_ENTITY_ANIM_CURRENT_TIME, ped, dictionary, name, from);
                }
                fzu(ped, speed);
                return true;
            }

            // Played up to phase (or no longer playing).
            internal bool IsFinished(Ped ped, double phase)
            {
                return !IsPlaying(ped) || Phase(ped) >= phase - finishTolerance;
            }

            internal void fzu(Ped ped, double speed)
            {
                Function.Call(Hash.SET_ENTITY_ANIM_SPEED, ped, dictionary, name, speed);
            }

            internal void Stop(Ped ped, double blendOut)
            {
                Function.Call(Hash.STOP_ANIM_TASK, ped, dictionary, name, blendOut * BlendSpeed);
            }

            // Lets the dictionary go; with stop the animation is also stopped on the ped it was
            // made for.
            internal void remove(bool stop)
            {
                if (stop && owner != null)
                {
                    Stop(owner, 1d);
                }
                Function.Call(Hash.REMOVE_ANIM_DICT, dictionary);
            }

            private double Phase(Ped ped)
            {
                return Function.Call<float>(Hash.GET_ENTITY_ANIM_CURRENT_TIME, ped, dictionary, name);
            }
        }
    }
}
