using System;
using GTA;
using GTA.Math;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // One of the mod's sound files played from an entity or a position through a media
        // player of its own (App.MediaPlayer, the player PlaySound uses): louder near the camera,
        // silent beyond its range. A file that is missing stays silent.
        internal partial class Thruster
        {
            readonly object source;
            readonly bool looped;
            readonly double volume;
            readonly double range;
            App.MediaPlayer player;
            int fadeStart, fadeEnd;

            internal Thruster(string file, object source, bool looped, double volume, double range, double startMs)
            {
                this.source = source;
                this.looped = looped;
                this.volume = volume;
                this.range = range;
                player = new App.MediaPlayer();
                player.Load(file);
                if (player.MediaControl == null)
                {
                    Release();
                    return;
                }
                // Media positions are in 100 ns units.
                player.SetPosition(startMs * 1e4);
                Update();
                player.Play(false);
            }

            // Volume for the distance from the camera to the source (entity or position).
            float VolumeAt(Vector3 camera)
            {
                Entity entity = source as Entity;
                Vector3 at = entity != null ? entity.Position : source is Vector3 v ? v : camera;
                double gain = range > 0d ? Math.Max(0d, 1d - camera.DistanceTo(at) / range) : 1d;
                if (fadeEnd > 0)
                    gain *= Math.Max(0d, (fadeEnd - Game.GameTime) / (double)Math.Max(1, fadeEnd - fadeStart));
                return (float)(volume * gain);
            }

            // Follows the camera and the source, loops, ends a fade; false once the sound is over.
            internal bool Update()
            {
                if (player == null) return false;
                if (fadeEnd > 0 && Game.GameTime >= fadeEnd)
                {
                    Release();
                    return false;
                }
                if (player.HasReachedTarget(0d))
                {
                    if (!looped)
                    {
                        Release();
                        return false;
                    }
                    player.Play(true);
                }
                player.FadeTo(VolumeAt(GameplayCamera.Position));
                return true;
            }

            // Stops now, or fades out over the given ms when asked to fade.
            internal void Stop(bool p0, int p1)
            {
                if (p0 && p1 > 0 && player != null)
                {
                    fadeStart = Game.GameTime;
                    fadeEnd = fadeStart + p1;
                    // Kept up to date with the sounds that play once until the fade ends.
                    Part4Support.PlayOnce(this);
                }
                else
                {
                    Release();
                }
            }

            void Release()
            {
                if (player != null)
                {
                    player.Stop2();
                    player.Release();
                }
                player = null;
            }
        }
    }
}
