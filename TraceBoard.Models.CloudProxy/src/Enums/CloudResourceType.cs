/*
 * Numbers cloud resource kinds in two ranges: teacher kinds count up from 1 to 8, then 10 and 11,
 * and student kinds run from 99 to 107.
 */
namespace TraceBoard.Models.CloudProxy.Enums
{
	/// <summary>
	/// 服务器资源类型
	/// </summary>
	public enum CloudResourceType
	{
		Teacher_Lession = 1,
		Teacher_Guidance,
		Teacher_Probe,
		Teacher_Testing,
		Teacher_Homework,
		Teacher_Resource,
		Teacher_LessionConfig,
		Teacher_ExaminationPager,
		Teacher_PreviousGuidance = 10,
		Teacher_TBP,
		Student_TimelyTest = 99,
		Student_PreviousGuidance,
		Student_Probe,
		Student_Testing,
		Student_PreviousHomework,
		Student_Guidance,
		Student_CurrentHomework,
		Student_LessionNote,
		Student_ActivityResult
	}
}
