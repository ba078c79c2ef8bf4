/*
 * Stand-in for Windows Media Player's player object (WMPLib), which can't be had here. It plays
 * nothing aloud: play() starts a clock, currentPosition follows it up to the media's duration and
 * playState turns to stopped at the end. newMedia reads the duration from the file: exact for a
 * WAV file, from the first frame's bit rate for an MP3 file.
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
        private static readonly int[] Mpeg1Layer3Kbps = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };

        public static double Of(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return 0;
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    long length = reader.BaseStream.Length;
                    if (length < 12) return 0;
                    byte[] head = reader.ReadBytes(12);
                    if (head[0] == 'R' && head[1] == 'I' && head[2] == 'F' && head[3] == 'F')
                        return WavDuration(reader);
                    return Mp3Duration(reader, length);
                }
            }
            catch (IOException)
            {
                return 0;
            }
        }

        private static double WavDuration(BinaryReader reader)
        {
            int byteRate = 0;
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                string id = new string(reader.ReadChars(4));
                int size = reader.ReadInt32();
                if (id == "fmt ")
                {
                    reader.ReadBytes(8);
                    byteRate = reader.ReadInt32();
                    reader.ReadBytes(size - 12);
                }
                else if (id == "data")
                {
                    return byteRate > 0 ? (double)size / byteRate : 0;
                }
                else
                {
                    reader.BaseStream.Seek(size, SeekOrigin.Current);
                }
            }
            return 0;
        }

        private static double Mp3Duration(BinaryReader reader, long length)
        {
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            byte[] data = reader.ReadBytes((int)Math.Min(length, 64 * 1024));
            long start = 0;
            // An ID3v2 tag comes first when present; its size is stored in 7-bit bytes.
            if (data.Length > 10 && data[0] == 'I' && data[1] == 'D' && data[2] == '3')
            {
                start = 10 + ((data[6] & 0x7F) << 21 | (data[7] & 0x7F) << 14 | (data[8] & 0x7F) << 7 | (data[9] & 0x7F));
            }
            for (long i = start; i + 2 < data.Length; i++)
            {
                if (data[i] == 0xFF && (data[i + 1] & 0xE0) == 0xE0)
                {
                    int kbps = Mpeg1Layer3Kbps[data[i + 2] >> 4];
                    if (kbps > 0) return (length - i) * 8.0 / (kbps * 1000);
                }
            }
            return 0;
        }
    }
}
