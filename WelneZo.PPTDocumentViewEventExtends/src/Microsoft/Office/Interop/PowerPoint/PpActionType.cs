/*
 * Action kinds an ActionSetting can hold. Values run from 0 to 12 in declaration order, with
 * ppActionMixed at -2 and no member at -1.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
	using System;
	using System.Runtime.InteropServices;

	[Guid("eb78ae17-fad3-4edf-8a0b-0a379069749b")]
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
