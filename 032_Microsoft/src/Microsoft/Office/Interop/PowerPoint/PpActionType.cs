namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("eb78ae17-fad3-4edf-8a0b-0a379069749b")]
	[TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpActionType")]
	public enum PpActionType
	{
		ppActionMixed = -2,
		ppActionNone = 0,
		ppActionNextSlide = 1,
		ppActionPreviousSlide = 2,
		ppActionFirstSlide = 3,
		ppActionLastSlide = 4,
		ppActionLastSlideViewed = 5,
		ppActionEndShow = 6,
		ppActionHyperlink = 7,
		ppActionRunMacro = 8,
		ppActionRunProgram = 9,
		ppActionNamedSlideShow = 10,
		ppActionOLEVerb = 11,
		ppActionPlay = 12
	}
}
