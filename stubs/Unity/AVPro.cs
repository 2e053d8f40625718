// Stand-in for the video plug-in (RenderHeads AVPro Video), a renderer: it draws nothing. A
// MediaPlayer opens the URL; if it can't be read it raises its error event, else it fires the
// ready, started and first-frame events, advances its time with the frame clock while playing,
// pauses, seeks, and finishes at the length the server sends in X-Content-Duration (seconds).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed }
    public enum StereoPacking { None, TopBottom, LeftRight }
    public enum StereoEye { Both, Left, Right }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error, Stalled, Unstalled }
    }

    public interface IMediaControl
    {
        bool CanPlay();
        bool IsPlaying();
        float GetCurrentTimeMs();
        void Play();
        void Pause();
        void SeekFast(float timeMs);
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPeristentDataFolder }

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public bool m_Loop;
        public StereoPacking m_StereoPacking;
        readonly Media media = new Media();
        Task<float> opening;
        bool autoPlay;

        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();
        public IMediaControl Control => media;
        public IMediaInfo Info => media;
        /// <summary>Raised when the media can't be opened.</summary>
        public event Action PlayerError;

        class Media : IMediaControl, IMediaInfo
        {
            public bool ready, playing;
            public float time, duration;
            public bool CanPlay() => ready;
            public bool IsPlaying() => playing;
            public float GetCurrentTimeMs() => time;
            public float GetDurationMs() => duration;
            public void Play() => playing = ready;
            public void Pause() => playing = false;
            public void SeekFast(float timeMs) => time = Mathf.Clamp(timeMs, 0, duration);
        }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            this.autoPlay = autoPlay;
            // Only the link's headers are fetched, or a local file's existence checked; AVPro
            // instead opens and decodes the media itself. Update picks up the result.
            opening = Length(path);
            return true;
        }

        /// <summary>Length in seconds: the X-Content-Duration of a link, or 60 s for a readable file; -1 if unreadable.</summary>
        static async Task<float> Length(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path)) return -1;
                if (!path.StartsWith("http")) return File.Exists(path) ? 60 : -1;
                using var resp = await client.GetAsync(path, HttpCompletionOption.ResponseHeadersRead);
                if (!resp.IsSuccessStatusCode) return -1;
                return resp.Headers.TryGetValues("X-Content-Duration", out var v) && float.TryParse(v.First(), out float s) ? s : 60;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
            {
                return -1;
            }
        }

        void Send(MediaPlayerEvent.EventType type, ErrorCode code = ErrorCode.None) => Events.Invoke(this, type, code);

        void Update()
        {
            if (opening != null && opening.IsCompleted)
            {
                float seconds = opening.Result;
                opening = null;
                if (seconds < 0)
                {
                    Send(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                    PlayerError?.Invoke();
                    return;
                }
                media.duration = seconds * 1000;
                media.ready = true;
                Send(MediaPlayerEvent.EventType.MetaDataReady);
                // MetaDataReady, ReadyToPlay, Started (with autoPlay) and FirstFrameReady all fire
                // in this one Update, whereas AVPro raises them as the media loads and decodes.
                Send(MediaPlayerEvent.EventType.ReadyToPlay);
                if (autoPlay) Play();
                Send(MediaPlayerEvent.EventType.FirstFrameReady);
                return;
            }
            if (!media.playing) return;
            // Playback time follows the frame clock alone; no video is decoded.
            media.time += Time.deltaTime * 1000;
            if (media.time >= media.duration)
            {
                if (m_Loop)
                {
                    media.time = 0;
                    return;
                }
                media.time = media.duration;
                media.playing = false;
                Send(MediaPlayerEvent.EventType.FinishedPlaying);
            }
        }

        public void Play()
        {
            if (!media.ready || media.playing) return;
            media.playing = true;
            Send(MediaPlayerEvent.EventType.Started);
        }

        public void Stop() => media.playing = false;

        public void CloseVideo()
        {
            opening = null;
            if (media.ready) Send(MediaPlayerEvent.EventType.Closing);
            media.ready = media.playing = false;
            media.time = media.duration = 0;
        }
    }

    /// <summary>Puts the player's frame on a mesh (draws nothing here).</summary>
    public class ApplyToMesh : MonoBehaviour
    {
        public MediaPlayer Player { get; set; }
        public bool ReSet { get; set; }
        /// <summary>
        /// Empty: no frame is applied to any mesh, unlike AVPro's ApplyToMesh.
        /// </summary>
        public void ForceUpdate() { }
    }

    public class CubemapCube : MonoBehaviour
    {
        public void ReStart() { }
    }

    public class UpdateStereoMaterial : MonoBehaviour
    {
        public StereoEye ForceEyeMode { get; set; }
    }

    public static class Helper
    {
        public static void SetupStereoEyeModeMaterial(Material material, StereoEye mode) => material.SetInt("Stereo", (int)mode);
    }
}
