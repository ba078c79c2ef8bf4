/*
 * The play-position bar of the recording player: a TrackBar whose Maximum is the recording's
 * length in seconds and whose Value follows the playing position.
 */
using System.Windows.Forms;

namespace Fusionbird.FusionToolkit.FusionTrackBar
{
    public class FusionTrackBar : TrackBar
    {
    }
}
