// Stand-in for DirectShowLib (the outside library), not the real one. In the real library
// FilterGraph is a COM class (the filter graph manager); here it is a plain class that keeps the
// graph's state and implements the interfaces the mod casts it to. Marshal.ReleaseComObject on it
// throws ArgumentException, since it is not a COM object.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace DirectShowLib
{
    public enum GraphState { Stopped, Paused, Running }

    public class FilterGraph : IGraphBuilder, IMediaControl, IMediaPosition, IMediaSeeking, IBasicAudio
    {
        public const int S_OK = 0;
        public const int E_INVALIDARG = unchecked((int)0x80070057);
        public const int E_FILE_NOT_FOUND = unchecked((int)0x80070002); // HRESULT_FROM_WIN32(ERROR_FILE_NOT_FOUND)
        public const int VFW_E_NOT_CONNECTED = unchecked((int)0x80040209);
        /// <summary>Assumed bit rate for the duration: 16000 bytes per second (128 kbit/s audio).</summary>
        public const double BytesPerSecond = 16000d;

        private static readonly List<WeakReference> rendered = new List<WeakReference>();

        /// <summary>Stand-in: the graphs that rendered a file and are still held by someone (a graph
        /// let go goes once collected), oldest first.</summary>
        public static List<FilterGraph> Rendered
        {
            get
            {
                lock (rendered)
                {
                    rendered.RemoveAll(w => !w.IsAlive);
                    var graphs = new List<FilterGraph>();
                    foreach (var w in rendered) if (w.Target is FilterGraph g) graphs.Add(g);
                    return graphs;
                }
            }
        }

        private readonly object gate = new object();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private double basePosition;   // seconds, at clock time baseTime
        private double baseTime;       // clock seconds when basePosition was taken
        private double stopPosition;   // seconds; playback does not go past it

        public GraphState State { get; private set; }
        /// <summary>Full path of the rendered file, or null.</summary>
        public string RenderedFile { get; private set; }
        /// <summary>Seconds: file size / BytesPerSecond, 0 until a file is rendered.</summary>
        public double Duration { get; private set; }
        public double StopPosition { get { lock (gate) return stopPosition; } }
        public double Rate { get; private set; } = 1d;
        public int Volume { get; private set; }
        public int Balance { get; private set; }

        /// <summary>Seconds; advances with real time × Rate while Running, up to StopPosition.</summary>
        public double Position
        {
            get
            {
                lock (gate)
                {
                    double p = basePosition;
                    if (State == GraphState.Running) p += (Now() - baseTime) * Rate;
                    return Math.Max(0d, Math.Min(p, stopPosition));
                }
            }
        }

        private double Now() { return clock.Elapsed.TotalSeconds; }

        // Folds the elapsed run time into basePosition before a state, rate or position change.
        private void Fold() { basePosition = Position; baseTime = Now(); }

        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList)
        {
            if (string.IsNullOrEmpty(lpcwstrFile)) return E_INVALIDARG;
            string path = lpcwstrFile.Replace('\\', '/');
            if (!File.Exists(path)) return E_FILE_NOT_FOUND;
            lock (gate)
            {
                RenderedFile = Path.GetFullPath(path);
                Duration = new FileInfo(path).Length / BytesPerSecond;
                stopPosition = Duration;
                basePosition = 0d; baseTime = Now();
            }
            lock (rendered) rendered.Add(new WeakReference(this));
            return S_OK;
        }

        /// <summary>Stand-in: file, state, position and duration in seconds, volume.</summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.00}/{3:0.00} s volume {4}", RenderedFile, State, Position, Duration, Volume);

        // Run and Pause need a rendered file. Stop keeps the position (it does not rewind).
        public int Run() { return SetState(GraphState.Running); }
        public int Pause() { return SetState(GraphState.Paused); }
        public int Stop() { return SetState(GraphState.Stopped); }

        private int SetState(GraphState s)
        {
            lock (gate)
            {
                if (s != GraphState.Stopped && RenderedFile == null) return VFW_E_NOT_CONNECTED;
                Fold();
                State = s;
            }
            return S_OK;
        }

        public int get_Duration(out double plength) { plength = Duration; return S_OK; }
        public int get_CurrentPosition(out double pllTime) { pllTime = Position; return S_OK; }
        public int get_Rate(out double pdRate) { pdRate = Rate; return S_OK; }
        public int put_Rate(double dRate) { return SetRate(dRate); }

        /// <summary>Rate must be positive (no reverse or zero rate).</summary>
        public int SetRate(double dRate)
        {
            if (!(dRate > 0d)) return E_INVALIDARG;
            lock (gate) { Fold(); Rate = dRate; }
            return S_OK;
        }

        /// <summary>Values in 100 ns units; Absolute and Relative positioning are supported for
        /// both ends, other positioning bits leave that end unchanged.</summary>
        public int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags)
        {
            lock (gate)
            {
                if (RenderedFile == null) return VFW_E_NOT_CONNECTED;
                Fold();
                double cur = Seek(basePosition, pCurrent, dwCurrentFlags);
                double stop = Seek(stopPosition, pStop, dwStopFlags);
                stopPosition = Math.Max(0d, Math.Min(stop, Duration));
                basePosition = Math.Max(0d, Math.Min(cur, Duration));
            }
            return S_OK;
        }

        private static double Seek(double old, DsLong v, AMSeekingSeekingFlags f)
        {
            if (v == null) return old;
            switch (f & AMSeekingSeekingFlags.PositioningBitsMask)
            {
                case AMSeekingSeekingFlags.AbsolutePositioning: return v.ToInt64() / 1e7;
                case AMSeekingSeekingFlags.RelativePositioning: return old + v.ToInt64() / 1e7;
                default: return old;
            }
        }

        /// <summary>-10000 (silent) .. 0 (full), in 1/100 dB.</summary>
        public int put_Volume(int lVolume)
        {
            if (lVolume < -10000 || lVolume > 0) return E_INVALIDARG;
            Volume = lVolume;
            return S_OK;
        }

        public int get_Volume(out int plVolume) { plVolume = Volume; return S_OK; }

        /// <summary>-10000 (left) .. 10000 (right).</summary>
        public int put_Balance(int lBalance)
        {
            if (lBalance < -10000 || lBalance > 10000) return E_INVALIDARG;
            Balance = lBalance;
            return S_OK;
        }
    }
}
