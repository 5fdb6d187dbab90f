/*
 * Sets up a DirectSound device and plays sound files through AudioVideoPlayback.Audio. The
 * constructor binds the device to a window, and PlayFile replaces any current clip and starts it,
 * optionally re-arming it to restart when it ends. ReleaseAudio disposes both objects on shutdown.
 */
using System;


using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;

namespace App.Audio
{
    public class AudioPlayer
    {
        //サウンドデバイス
        Microsoft.DirectX.DirectSound.Device device;
        //オーディオ
        Microsoft.DirectX.AudioVideoPlayback.Audio audio;

        public AudioPlayer(Control owner)
        {
            device = new Microsoft.DirectX.DirectSound.Device();
            // The owner control gives DirectSound the window it needs for the Normal cooperative
            // level.
            device.SetCooperativeLevel(owner, CooperativeLevel.Normal);
        }
        //音声の再生
        //引数:ファイル,繰り返すか
        public void PlayFile(string fileName, bool loop)
        {
            //一度止める
            StopPlayback();

            // Disposing the previous clip before creating the next keeps only one Audio object
            // alive per player.
            if (audio != null)
            {
                audio.Dispose();
                audio = null;
            }
            audio = new Microsoft.DirectX.AudioVideoPlayback.Audio(Mahjong.DebugLog.LocalPath(fileName));

            if (loop == true)
            {
                // Looping is done by restarting from the Ending event; a non-looping clip simply
                // stops at its end.
                audio.Ending += new EventHandler(OnEnding);
            }

            RestartPlayback();
        }
        private void OnEnding(object sender, EventArgs e)
        {
            RestartPlayback();
        }
        //再生
        public void RestartPlayback()
        {
            if (audio != null)
            {
                audio.Stop();
                audio.Play();
            }
        }
        //ストップ
        public void StopPlayback()
        {
            if (audio != null)
            {
                audio.Stop();
            }
        }
        //正常終了
        public void ReleaseAudio()
        {
            if (device != null)
            {
                device.Dispose();
            }
            if (audio != null)
            {
                audio.Dispose();
            }
        }
    }
}
