using System;
using GTA;
using GTA.Math;
using NAudio.Wave;

namespace Engine
{
    internal static partial class NativeCalls
    {
        // One of the mod's sound files played from an entity or a position: louder near the
        // camera, silent beyond its range. Where the file or the sound device is missing it stays
        // silent.
        internal partial class Thruster
        {
            readonly object source;
            readonly bool looped;
            readonly double volume;
            readonly double range;
            AudioFileReader reader;
            WaveOutEvent output;
            int fadeStart, fadeEnd;

            internal Thruster(string file, object source, bool looped, double volume, double range, double startMs)
            {
                this.source = source;
                this.looped = looped;
                this.volume = volume;
                this.range = range;
                try
                {
                    reader = new AudioFileReader(file);
                    reader.CurrentTime = TimeSpan.FromMilliseconds(startMs);
                    output = new WaveOutEvent();
                    output.Init(reader);
                    Update();
                    output.Play();
                }
                catch (Exception)
                {
                    Release();
                }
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
                if (output == null) return false;
                if (fadeEnd > 0 && Game.GameTime >= fadeEnd)
                {
                    Release();
                    return false;
                }
                if (output.PlaybackState == PlaybackState.Stopped && reader.Position > 0)
                {
                    if (!looped)
                    {
                        Release();
                        return false;
                    }
                    reader.Position = 0;
                    output.Play();
                }
                reader.Volume = VolumeAt(GameplayCamera.Position);
                return true;
            }

            // Stops now, or fades out over the given ms when asked to fade.
            internal void Stop(bool p0, int p1)
            {
                if (p0 && p1 > 0 && output != null)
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
                output?.Dispose();
                reader?.Dispose();
                output = null;
                reader = null;
            }
        }
    }
}
