/*
 * Numbers upload kinds: teacher kinds and the student note run from 1 to 9, and the other student
 * kinds from 100 to 103.
 */
namespace TraceBoard.Models.CloudProxy.Enums
{
	public enum FileUploadType
	{
		TeacherLessionPackage = 1,
		TeacherLessionGuidance,
		TeacherLessionDiscuss,
		TeacherLessionTesting,
		TeacherLessionHomework,
		TeacherLessionFileResource,
		TeacherEducationDesignConfig,
		TeacherExamination,
		StudentLessionNote,
		StudentLessionGuidance = 100,
		StudentLessionDiscuss,
		StudentLessionTesting,
		StudentLessionHomework
	}
}
