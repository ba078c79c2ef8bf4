/*
 * Stand-in for Windows Media Player's WinForms control (AxWMPLib), which can't be had here: a plain
 * black control around the player stand-in, with the URL, Ctlcontrols (play, pause, stop) and
 * settings the forms use. OcxState keeps the designer's saved state.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        private readonly WindowsMediaPlayerClass player = new WindowsMediaPlayerClass();

        public AxWindowsMediaPlayer()
        {
            this.BackColor = Color.Black;
            Ctlcontrols = new IWMPControls(player);
        }

        [Browsable(false)]
        public AxHost.State OcxState { get; set; }

        public string URL
        {
            get { return player.URL; }
            set { player.URL = value; }
        }

        public IWMPControls Ctlcontrols { get; private set; }

        public IWMPSettings settings
        {
            get { return player.settings; }
        }

        public WMPPlayState playState
        {
            get { return player.playState; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class IWMPControls
    {
        private readonly WindowsMediaPlayerClass player;

        internal IWMPControls(WindowsMediaPlayerClass player)
        {
            this.player = player;
        }

        public double currentPosition
        {
            get { return player.currentPosition; }
        }

        public void play()
        {
            player.play();
        }

        public void pause()
        {
            player.pause();
        }

        public void stop()
        {
            player.stop();
        }
    }
}
