using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Engine;
using Localization;
using IniFiles;

namespace App
{
    partial class MediaPlayer
    {
        // The player the sound helpers of Engine.NativeCalls share; made by the first sound.
        internal static App.MediaPlayer instance;

        // Builds the filter graph for the file and keeps its interfaces. A file that does not
        // render leaves no graph, so Play and the others do nothing until the next Load.
        internal void Load(string fileName)
        {
            Release();
            FileName = string.Empty;
            try
            {
                graphBuilder = new DirectShowLib.FilterGraph();
                ThrowOnHResult(RenderMediaFile(graphBuilder, fileName, null));
                mediaControl = graphBuilder;
                MediaControl = graphBuilder;
                MediaPosition = graphBuilder;
                basicAudio = graphBuilder;
                FileName = fileName;
            }
            catch (Exception ex)
            {
                RecordError(ex);
                Release();
                ClearError();
            }
        }
    }
}
