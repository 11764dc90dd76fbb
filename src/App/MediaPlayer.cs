#pragma warning disable
namespace App
{
    public partial class MediaPlayer
    {
        /// <summary>
        /// Null until a graph is built; SetRate2 and SetPosition pass this field, while Play,
        /// Pause2 and Stop2 use the public MediaControl.
        /// </summary>
        private object graphBuilder;
        public object MediaControl;
        public object basicAudio;
        private object mediaControl;
        public object MediaPosition;
        public object FileName;
        private ChangeCallback onCompleted;
        public bool IsPaused;
        private int volumeScale;
        private double lastPosition;
        private short errorCount;
        private System.DateTime startTime;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MediaPlayer()
        {
            ResetPlayer();
            errorCount = ((short)0);
            IsPaused = false;
            // Maps the 0..1 volume range onto DirectShow volume units: full volume is 0 and 0.5 is
            // -1000.
            volumeScale = 2000;
            // -1 cannot equal a real position, so the first HasReachedTarget call never counts as
            // a stall.
            lastPosition = -1d;
            FileName = string.Empty;
            mediaControl = null;
            MediaControl = null;
            basicAudio = null;
            MediaPosition = null;
            graphBuilder = null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PushState(ChangeCallback callback)
        {
            // Lock-free add: if another thread swapped onCompleted between the read and the
            // exchange, the loop retries with the newer value.
            ChangeCallback current = onCompleted;
            ChangeCallback previous;
            do
            {
                previous = current;
                ChangeCallback combined = (ChangeCallback)CombineDelegates(previous, callback);
                current = System.Threading.Interlocked.CompareExchange<ChangeCallback>(ref onCompleted, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PopState(ChangeCallback callback)
        {
            // Same compare-and-swap retry as PushState, but removes the callback instead.
            ChangeCallback current = onCompleted;
            ChangeCallback previous;
            do
            {
                previous = current;
                ChangeCallback remaining = (ChangeCallback)RemoveDelegate(previous, callback);
                current = System.Threading.Interlocked.CompareExchange<ChangeCallback>(ref onCompleted, remaining, previous);
            }
            while ((object)current != (object)previous);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetRate2(double rate = 1d)
        {
            SetMediaRate(mediaControl, rate);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Play(bool restart, double targetMilliseconds = 0d, double timeoutMilliseconds = 0d)
        {
            // Also resets the stall counter used by HasReachedTarget.
            errorCount = ((short)0);
            IsPaused = false;
            int hr = 0;
            // No file set: nothing to play and no callback is raised.
            if (CompareStrings(FileName, null, false) == 0)
                return;

            startTime = GetNow();
            try
            {
                // Rewinds before running when a restart is asked for or the previous play has
                // finished, so Play resumes a paused clip but replays an ended one.
                bool atEnd = restart || HasReachedTarget(targetMilliseconds, timeoutMilliseconds);
                if (atEnd)
                    SetPosition(0d);

                hr = RunGraph(MediaControl);
                ThrowOnHResult(hr);
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                // Copied to a local so a concurrent PopState cannot null it between the check and
                // the call.
                ChangeCallback callback = onCompleted;
                if ((object)callback != null)
                    InvokeCallback(callback);
                ClearError();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPosition(double position)
        {
            try
            {
                errorCount = ((short)0);
                // An out-of-range position throws OverflowException here, which the catch swallows
                // without notifying the listener.
                checked
                {
                    SetMediaPositions(mediaControl, ToDsLong((long)System.Math.Round(position)), DirectShowLib.AMSeekingSeekingFlags.AbsolutePositioning, ToDsLong((long)RoundValue(position)), DirectShowLib.AMSeekingSeekingFlags.NoFlush);
                }
            }
            catch (System.Exception ex)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                ClearError();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Pause2()
        {
            // Set before the call, so the flag is true even when pausing fails.
            IsPaused = true;
            try
            {
                bool hasGraph = MediaControl != null;
                if (hasGraph)
                    PauseGraph(MediaControl);
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Stop2()
        {
            // Stopping also marks the player as paused.
            IsPaused = true;
            try
            {
                bool hasGraph = MediaControl != null;
                if (hasGraph)
                    StopGraph(MediaControl);
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                ClearError();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Double GetDuration()
        {
            // Returns 0 when no graph is loaded or the call fails.
            double duration = 0d;
            try
            {
                ((DirectShowLib.IMediaPosition)MediaPosition).get_Duration(out duration);
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                ClearError();
            }
            return duration;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Double GetPosition()
        {
            double currentPosition = 0d;
            try
            {
                ((DirectShowLib.IMediaPosition)MediaPosition).get_CurrentPosition(out currentPosition);
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
            return currentPosition;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetVolume(System.Double value)
        {
            try
            {
                // Scaled with no offset: 0.5 gives 1000 and 1 gives 2000.
                SetBalance(basicAudio, checked((int)RoundValue(value * volumeScale)));
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void FadeTo(System.Double volume)
        {
            try
            {
                // Skips the call when the target is within 0.0001 of the current level.
                bool shouldChange = AbsoluteValue(GetVolume() - volume) > 0.0001;
                if (shouldChange)
                    SetVolume(basicAudio, checked((int)RoundValue(volume * volumeScale - volumeScale)));
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                ClearError();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Double GetVolume()
        {
            int volume = 0;
            try
            {
                ((DirectShowLib.IBasicAudio)basicAudio).get_Volume(out volume);
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                ClearError();
            }
            // Converts DirectShow units back to 0..1: -1000 gives 1 + (-1000/2000) = 0.5. A failed
            // read leaves volume at 0, so it reports 1.
            double curVol = 1d + (double)volume / (double)volumeScale;
            return curVol;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Boolean HasReachedTarget(System.Double targetMilliseconds, System.Double timeoutMilliseconds = 0d)
        {
            bool success;
            try
            {
                // With a timeout, only wall-clock time since Play is checked and the position is
                // not sampled, so lastPosition is not updated.
                if (timeoutMilliseconds > 0d)
                {
                    System.TimeSpan elapsed = GetNow().Subtract(startTime);
                    return elapsed.TotalMilliseconds > timeoutMilliseconds;
                }

                // No loaded media counts as finished.
                if (MediaPosition == null)
                    return true;

                double dura = 0d;
                double curPos = 0d;
                ((DirectShowLib.IMediaPosition)MediaPosition).get_Duration(out dura);
                ((DirectShowLib.IMediaPosition)MediaPosition).get_CurrentPosition(out curPos);

                bool finished = curPos >= dura;
                if (!finished)
                {
                    // An unchanged position counts as a stall. It is reported as finished only on
                    // the 10th consecutive stall, which also resets the counter. This assumes the
                    // method is polled repeatedly.
                    finished = lastPosition == curPos;
                    if (finished)
                    {
                        errorCount = checked((short)(errorCount + 1));
                        if (errorCount < 10)
                            finished = false;
                        else
                            errorCount = ((short)0);
                    }
                }

                // Positions are in seconds and the target is in milliseconds. The check uses the
                // previous sample, so with a 5000 ms target a clip is not finished while
                // lastPosition is below 5.
                if (finished && targetMilliseconds > 0d && lastPosition * 1000d < targetMilliseconds)
                    finished = false;

                lastPosition = curPos;
                success = finished;
            }
            catch (System.Exception ex)
            {
                RecordError(ex);
                ClearError();
                // Any failure is treated as finished so callers polling this do not wait forever.
                success = true;
            }
            return success;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Double GetRate()
        {
            double rate;
            try
            {
                double speed = 1d;
                // If get_Rate fails without throwing, speed keeps its initial value of 1 but
                // ThrowOnHResult routes to the catch.
                int hr = ((DirectShowLib.IMediaPosition)MediaPosition).get_Rate(out speed);
                ThrowOnHResult(hr);
                rate = speed;
            }
            catch (System.Exception ex)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                ChangeCallback callback = onCompleted;
                if ((object)callback != null)
                    InvokeCallback(callback);
                ClearError();
                // Falls back to normal speed after notifying the listener.
                rate = 1d;
            }
            return rate;
        }
    }
}
