/*
 * Media playback control with Play, Pause and Stop, obtained from SlideShowView.Player for a shape
 * id.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[ComImport, Guid("BA72E552-4FF5-48F4-8215-5505F990966F")]
	public interface Player
	{
		[DispId(0x7d3)]
		void Play();
		[DispId(0x7d4)]
		void Pause();
		[DispId(0x7d5)]
		void Stop();
	}
}
