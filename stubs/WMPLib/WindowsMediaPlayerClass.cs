/*
 * Stand-in for Windows Media Player's player object (WMPLib), which can't be had here. It plays
 * nothing aloud: play() starts a clock, currentPosition follows it up to the media's duration and
 * playState turns to stopped at the end. newMedia reads the media's length in seconds from the
 * file's headers (TagLibSharp), an MP3's from its frames (NLayer).
 */
using System;
using System.Diagnostics;
using System.IO;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsMediaEnded = 8,
        wmppsReady = 10,
    }

    public class IWMPSettings
    {
        public bool autoStart { get; set; }
        public int volume { get; set; }
        public int playCount { get; set; }
    }

    public class IWMPMedia
    {
        internal IWMPMedia(string url)
        {
            sourceURL = url;
            duration = MediaDuration.Of(url);
        }

        public string sourceURL { get; private set; }

        /// <summary>
        /// Length in seconds; 0 when the file is missing or of an unknown kind.
        /// </summary>
        public double duration { get; private set; }
    }

    public class WindowsMediaPlayerClass
    {
        private readonly Stopwatch clock = new Stopwatch();
        private IWMPMedia media;
        private string url = string.Empty;

        public WindowsMediaPlayerClass()
        {
            settings = new IWMPSettings { autoStart = true, volume = 50, playCount = 1 };
            uiMode = "full";
        }

        public IWMPSettings settings { get; private set; }

        public string uiMode { get; set; }

        public bool autoStart
        {
            get { return settings.autoStart; }
            set { settings.autoStart = value; }
        }

        public string URL
        {
            get { return url; }
            set
            {
                url = value ?? string.Empty;
                media = new IWMPMedia(url);
                clock.Reset();
                if (settings.autoStart && url.Length > 0)
                {
                    play();
                }
            }
        }

        public IWMPMedia currentMedia
        {
            get { return media; }
        }

        public IWMPMedia newMedia(string mediaUrl)
        {
            return new IWMPMedia(mediaUrl);
        }

        public double currentPosition
        {
            get { return media == null ? 0 : Math.Min(clock.Elapsed.TotalSeconds, media.duration); }
        }

        public WMPPlayState playState
        {
            get
            {
                if (media == null) return WMPPlayState.wmppsUndefined;
                if (clock.IsRunning && clock.Elapsed.TotalSeconds >= media.duration) return WMPPlayState.wmppsStopped;
                if (clock.IsRunning) return WMPPlayState.wmppsPlaying;
                return clock.ElapsedTicks > 0 ? WMPPlayState.wmppsPaused : WMPPlayState.wmppsStopped;
            }
        }

        public void play()
        {
            if (media != null) clock.Start();
        }

        public void pause()
        {
            clock.Stop();
        }

        public void stop()
        {
            clock.Reset();
        }

        public void close()
        {
            clock.Reset();
            media = null;
            url = string.Empty;
        }
    }

    internal static class MediaDuration
    {
        public static double Of(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return 0;
            try
            {
                // TagLib takes an MP3's length from its first frame's bitrate, which in ffmpeg's
                // (LAME's Info frame) is not the file's: a 2 s recording at 8 kHz read as 0.8 s.
                if (string.Equals(Path.GetExtension(path), ".mp3", StringComparison.OrdinalIgnoreCase))
                {
                    using (var mp3 = new NLayer.MpegFile(path))
                    {
                        return mp3.Duration.TotalSeconds;
                    }
                }
                using (TagLib.File file = TagLib.File.Create(path))
                {
                    return file.Properties.Duration.TotalSeconds;
                }
            }
            catch (Exception e) when (e is TagLib.UnsupportedFormatException || e is TagLib.CorruptFileException || e is IOException)
            {
                return 0;
            }
        }
    }
}
