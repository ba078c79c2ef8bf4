/*
 * Private resource kinds numbered 1 to 5, then Activity at 9.
 */
namespace TraceBoard.Models.CloudProxy.Enums
{
	public enum ResourceTypeForTeacherPrivateResourceNew
	{
		CourseWare = 1,
		NextGuide,
		Research,
		CurrWork,
		CurrTask,
		Activity = 9
	}
}
