/*
 * Office tri-state values; unnumbered members follow their predecessors, so msoFalse is 0 and
 * msoTriStateMixed is -2.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
	public enum MsoTriState
	{
		msoTrue = -1,
		msoFalse,
		msoCTrue = 1,
		msoTriStateToggle = -3,
		msoTriStateMixed
	}
}
