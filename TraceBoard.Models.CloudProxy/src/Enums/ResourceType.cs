/*
 * Resource kinds with All as 0; the implicit members after Documents = 8 run up to 16.
 */
namespace TraceBoard.Models.CloudProxy.Enums
{
	public enum ResourceType
	{
		BoardApplicationLession = 1,
		SpecialBoardLession,
		EducationDesign,
		Examination,
		Video,
		Picture,
		Audio,
		All = 0,
		Documents = 8,
		Question,
		NextGuide,
		Research,
		CurrTask,
		CurrWork,
		CourseWare,
		TestQuestions,
		TeacherPrivateResShare
	}
}
