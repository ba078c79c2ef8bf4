/*
 * User kinds numbered implicitly, from Student as 0 to WelneZo as 3.
 */
namespace TraceBoard.Models.CloudProxy.Objects
{
	/// <summary>
	/// 用户类型
	/// </summary>
	public enum UserType
	{
		Student,
		Teacher,
		StudentParent,
		WelneZo
	}
}
