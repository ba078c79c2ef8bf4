/*
 * Work modes passed to TB_SetWorkMode, marshalled as their int values.
 */
namespace TraceBoard.Vote.HSJC
{
    public enum TBModeDef : int
    {
        TB_MODE_NONE = 0,       //无模式
        TB_MODE_SINGLE = 1,     //单选
        TB_MODE_MULTI = 2,      //多选
        TB_MODE_PAPER = 3,      //试卷
    }
}
