/*
 * Keys for the ActionSettings indexer. Values start at 1, so 0 names no member.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("5106e4a7-532c-413f-b2c7-8d532008f511")]
	public enum PpMouseActivation
	{
		ppMouseClick = 1,
		ppMouseOver = 2
	}
}
