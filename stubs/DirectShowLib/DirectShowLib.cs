// Stand-in for DirectShowLib (the outside library), not the real one: only the members the mod
// calls, as plain managed types. No COM, no playback; FilterGraph only keeps the graph's state.
using System;
using System.Runtime.InteropServices;

namespace DirectShowLib
{
    [Flags]
    public enum AMSeekingSeekingFlags
    {
        NoPositioning = 0, AbsolutePositioning = 1, RelativePositioning = 2, IncrementalPositioning = 3,
        PositioningBitsMask = 3, SeekToKeyFrame = 4, ReturnTime = 8, Segment = 0x10, NoFlush = 0x20
    }

    /// <summary>A 64-bit value passed by reference (REFERENCE_TIME, 100 ns units).</summary>
    public class DsLong
    {
        private readonly long value;
        public DsLong(long value) { this.value = value; }
        public long ToInt64() { return value; }
        public static implicit operator long(DsLong l) { return l.value; }
        public static implicit operator DsLong(long l) { return new DsLong(l); }
        public override string ToString() { return value.ToString(); }
    }

    public static class DsError
    {
        /// <summary>Throws a COMException carrying hr when hr is negative (a failure HRESULT).</summary>
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0) throw new COMException("HRESULT 0x" + hr.ToString("X8"), hr);
        }
    }

    public interface IGraphBuilder { int RenderFile(string lpcwstrFile, string lpcwstrPlayList); }

    public interface IMediaControl { int Run(); int Pause(); int Stop(); }

    /// <summary>Positions in seconds.</summary>
    public interface IMediaPosition
    {
        int get_Duration(out double plength);
        int get_CurrentPosition(out double pllTime);
        int put_Rate(double dRate);
        int get_Rate(out double pdRate);
    }

    /// <summary>Positions in 100 ns units.</summary>
    public interface IMediaSeeking
    {
        int SetPositions(DsLong pCurrent, AMSeekingSeekingFlags dwCurrentFlags, DsLong pStop, AMSeekingSeekingFlags dwStopFlags);
        int SetRate(double dRate);
    }

    public interface IBasicAudio
    {
        int put_Volume(int lVolume);
        int get_Volume(out int plVolume);
        int put_Balance(int lBalance);
    }
}
