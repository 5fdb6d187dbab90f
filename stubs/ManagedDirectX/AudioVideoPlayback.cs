// Managed DirectX 1.1 (Microsoft.DirectX.AudioVideoPlayback) の代用品：何も再生しない。
// 本物と同じくファイルを開く（無いファイルは例外になる）が、音は出さず、終わり（Ending）も来ない。
using System;
using System.IO;

namespace Microsoft.DirectX.AudioVideoPlayback
{
    public class Audio : IDisposable
    {
        public Audio(string fileName)
        {
            File.ReadAllBytes(fileName);
        }

        public event EventHandler Ending;

        public void Play()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Releases nothing, unlike the real Audio, which frees its playback resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
