/*
 * Question kinds in steps of ten, with All as 0.
 */
namespace TraceBoard.Models.CloudProxy.Enums
{
	public enum QuestionType
	{
		All,
		OneChoiseOnly = 10,
		MultipleChoise = 20,
		Decision = 30,
		BlankFilling = 40,
		Subjective = 90
	}
}
