/*
 * Stand-in for Windows Media Player (the COM class WMPLib.WindowsMediaPlayerClass), which is not had
 * here: newMedia(path) gives the media's length in seconds, read from the file's headers
 * (TagLibSharp).
 */
namespace WMPLib
{
    public interface IWMPMedia
    {
        double duration { get; }
    }

    public class WindowsMediaPlayerClass
    {
        public IWMPMedia newMedia(string bstrURL)
        {
            using (TagLib.File file = TagLib.File.Create(bstrURL))
            {
                return new Media() { duration = file.Properties.Duration.TotalSeconds };
            }
        }

        private class Media : IWMPMedia
        {
            public double duration { get; set; }
        }
    }
}
