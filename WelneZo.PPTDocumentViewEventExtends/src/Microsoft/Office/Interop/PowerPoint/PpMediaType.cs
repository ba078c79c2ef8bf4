/*
 * Media kind of a shape. Values start at 1, so default(PpMediaType), which is 0, matches no
 * member.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("51491ce7-3402-4004-9836-2307103f3731")]
	public enum PpMediaType
	{
		ppMediaTypeMixed = -2,
		ppMediaTypeOther = 1,
		ppMediaTypeSound = 2,
		ppMediaTypeMovie = 3
	}
}
