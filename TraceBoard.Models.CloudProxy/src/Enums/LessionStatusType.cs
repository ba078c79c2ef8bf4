/*
 * Five status values; NotStarted is zero, so it is the default of an unset field.
 */
namespace TraceBoard.Models.CloudProxy.Enums
{
	public enum LessionStatusType
	{
		NotStarted,
		InEvaluation,
		CompletedEvaluation,
		Completed,
		InProcessing
	}
}
