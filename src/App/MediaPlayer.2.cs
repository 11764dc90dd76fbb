using GTA;
using GTA.Native;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectShowLib;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using Trainer;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Actions
        {
            private bool isLoaded;

            private object Identity;

            private double StatusCode;

            private double targetRate;

            private bool isLooping;

            private int balanceLevel;

            private bool isActive;

            private bool isPaused;

            private bool isPlaying;

            private DateTime lastUpdate;

            private bool isSeeking;

            private bool IsBusy;

            private bool IsReady;

            private int Level;

            private bool isEnabled;

            private bool isVisible;

            public bool ShowHud;

            private object mediaSource;

            public bool IsCompleted;

            public object Replacement;

            private bool IsReady2;

            private bool hasAudio;

            private bool hasVideo;

            private bool isBusy;

            private DateTime startTime;

            private object primaryTarget;

            private object secondaryTarget;

            private bool isEnabled2;

            private object ConfigSource;

            private object TextSetting;

            private int Attempts;

            private bool isInitialized;

            private int Interval;

            private int MaxItems;

            public bool IsActive;

            public short Level2;

            public bool IsEnabled;

            private object Path;

            private bool hasRun;

            private bool isAnimating;

            private DateTime lastRunTime;

            private DateTime resumeTime;

            private int ageThresholdSeconds;

            private short delaySeconds;

            private bool hasErrors;

            public bool IsLocked;

            public List<MenuScreen> Items;

            public object Caption;

            public object Details;

            private Keys ForwardKey;

            private Keys BackwardKey;

            private Keys DownKey;

            private Keys PauseKey;

            private Keys ExtraKey;

            public bool AllowInput;

            public object InputState;

            private int Progress;

            private bool HasTimeout;

            private int Retries;

            private bool IsComplete;

            private bool IsActive2;

            internal static object Current;

            [DllImport("DismembermentASI.asi", EntryPoint = "AddBoneDraw", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern void AddBoneDraw(int p0, int p1, int p2);

            [DllImport("DismembermentASI.asi", EntryPoint = "RemoveBoneDraw", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern void RemoveBoneDraw(int p0);

            /// <summary>
            /// Hides the display, shows a loading notice built from the header, a localized message
            /// and Identity, then redraws. It returns false when the trimmed ConfigSource starts
            /// with the localized prefix, and true otherwise.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool LoadMedia()
            {
                SetDisplayState(false, false);
                // The message id differs only by IsEnabled. The rest of the notice is the same in
                // both branches.
                if (!IsEnabled)
                {
                    ShowNotification((string)ConcatThree(GetHeaderText(), GetLocalizedString(57504), ShuffleCharacters((string)Identity)), null, false);
                }
                else
                {
                    ShowNotification((string)ConcatThree(GetHeaderText(), GetLocalizedString(57532), ShuffleCharacters((string)Identity)), null, false);
                }
                RefreshDisplay();
                // mediaSource is assigned before the prefix check, so it holds ConfigSource even
                // when this method returns false.
                mediaSource = ConfigSource;
                bool flag = StartsWithText(TrimText(ConfigSource), GetLocalizedString(57550));
                if (flag)
                {
                    return false;
                }
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private string GetMediaName()
            {
                string result = (string)ToLowerText(ResolveName(ConcatTwo(mediaSource, Localization.HashLookup.Lookup(57622))));
                return result;
            }

            /// <summary>
            /// Joins Path with a localized suffix. If that throws, for example when Path is not a
            /// string, it falls back to the looked-up suffix through ConcatTwo, so a title is
            /// always returned.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetTitle()
            {
                string text;
                try
                {
                    text = string.Concat((string)Path, (string)GetLocalizedString(57648));
                }
                catch (Exception projectError)
                {
                    // The error is set and then cleared at once so that Err does not keep a stale
                    // error after the fallback.
                    ProjectData.SetProjectError(projectError);
                    text = (string)ConcatTwo(Path, Localization.HashLookup.Lookup(57664));
                    ProjectData.ClearProjectError();
                }
                return text;
            }

            /// <summary>
            /// Runs the check with the flags (false, true, true). ProcessItems runs only when that
            /// check passes, and the same result is returned.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool CheckStatus()
            {
                bool flag2 = ToBool(Run2(false, true, true));
                if (flag2)
                {
                    ProcessItems();
                }
                return flag2;
            }

            /// <summary>
            /// Same shape as CheckStatus, but the first two flags are swapped to (true, false,
            /// true).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool CheckSeekable()
            {
                bool flag = ToBool(Run2(true, false, true));
                if (flag)
                {
                    ProcessItems();
                }
                return flag;
            }

            /// <summary>
            /// Progress takes priority over Level2, and only positive values count. The result is
            /// the value divided by 100 followed by a localized unit. For example, Progress 250
            /// gives the formatted 2.5 plus the unit. When neither value is positive, the result is
            /// an empty string.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private string FormatVolume()
            {
                int num = 0;
                if (Progress > 0)
                {
                    num = Progress;
                }
                else if (Level2 > 0)
                {
                    num = Level2;
                }
                if (num > 0)
                {
                    // Dividing by 100d keeps the fraction. Integer division would turn 250 into 2.
                    return (string)ConcatTwo(FormatNumber(num / 100d), GetLocalizedString(52130));
                }
                return "";
            }
        }

        /// <summary>
        /// Sets the DirectShow playback rate through IMediaPosition. A failing HRESULT is turned
        /// into an exception by DsError. The catch reports it through onCompleted instead of
        /// letting it escape, so a bad rate never throws to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPlaybackRate(double o)
        {
            try
            {
                int num4 = ((IMediaPosition)MediaPosition).put_Rate(o);
                DsError.ThrowExceptionForHR(num4);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                // The delegate is copied to a local before the null check, so a subscriber removed
                // on another thread between the check and the call cannot cause a null invocation.
                ChangeCallback callback = onCompleted;
                if (callback != null)
                {
                    callback.Invoke();
                }
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Public teardown entry point. Any exception from ReleaseInterfaces is reported through
        /// onCompleted rather than rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Release()
        {
            try
            {
                ReleaseInterfaces();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ChangeCallback callback = onCompleted;
                if (callback != null)
                {
                    callback.Invoke();
                }
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Drops the graph interfaces and releases the filter graph COM object. The interface
        /// fields are cleared before the graph is released, so no field still points at a graph
        /// whose reference count has been dropped. Any failure inside is recorded and cleared, so
        /// this method itself never throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseInterfaces()
        {
            try
            {
                mediaControl = null;
                MediaPosition = null;
                MediaControl = null;
                basicAudio = null;
                // Marshal.ReleaseComObject decrements the runtime callable wrapper's count. The
                // field is nulled right after so a second Release call passes null rather than a
                // released wrapper.
                ReleaseObject(graphBuilder);
                graphBuilder = null;
                // Forces a collection so that any remaining wrappers for the graph's interfaces
                // are finalized and their COM references are freed promptly.
                CollectGarbage();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Delegate.Combine returns a new delegate. The caller has to store the result, because the
        /// arguments are never changed. A null argument yields the other delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CombineDelegates(object o, object s)
        {
            return Delegate.Combine((Delegate)o, (Delegate)s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasNoInstance()
        {
            return instance == null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MediaPlayer GetInstance()
        {
            return (MediaPlayer)instance;
        }

        /// <summary>
        /// Delegate.Remove returns a new delegate, or null when the last subscriber is removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveDelegate(object o, object s)
        {
            return Delegate.Remove((Delegate)o, (Delegate)s);
        }

        /// <summary>
        /// VB string comparison, where the third argument selects text (case-insensitive)
        /// comparison. A null string compares equal to an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareStrings(object o, object s, bool a)
        {
            return Operators.CompareString((string)o, (string)s, a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int RenderMediaFile(object o, object s, object a)
        {
            return ((IGraphBuilder)o).RenderFile((string)s, (string)a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ThrowOnHResult(int o)
        {
            DsError.ThrowExceptionForHR(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int SetMediaRate(object o, double s)
        {
            return ((IMediaSeeking)o).SetRate(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetNow()
        {
            return DateAndTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int RunGraph(object o)
        {
            return ((IMediaControl)o).Run();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RecordError(object o)
        {
            ProjectData.SetProjectError((Exception)o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeCallback(object o)
        {
            ((ChangeCallback)o).Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearError()
        {
            ProjectData.ClearProjectError();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToDsLong(long o)
        {
            return (DsLong)o;
        }

        /// <summary>
        /// Math.Round uses banker's rounding by default, so 2.5 rounds to 2 and 3.5 rounds to 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double RoundValue(double o)
        {
            return Math.Round(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int SetMediaPositions(object o, object s, AMSeekingSeekingFlags a, object o2, AMSeekingSeekingFlags s2)
        {
            return ((IMediaSeeking)o).SetPositions((DsLong)s, a, (DsLong)o2, s2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int PauseGraph(object o)
        {
            return ((IMediaControl)o).Pause();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StopGraph(object o)
        {
            return ((IMediaControl)o).Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int SetBalance(object o, int s)
        {
            return ((IBasicAudio)o).put_Balance(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double AbsoluteValue(double o)
        {
            return Math.Abs(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int SetVolume(object o, int s)
        {
            return ((IBasicAudio)o).put_Volume(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetPlayer()
        {
            ScriptHost.Bootstrap.Reset();
        }

        /// <summary>
        /// Returns the wrapper's remaining reference count. This can be above zero if the same COM
        /// object was obtained more than once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReleaseObject(object o)
        {
            return Marshal.ReleaseComObject(o);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CollectGarbage()
        {
            GC.Collect();
        }
    }
}
