/*
 * Lottery result: whether it was won and the ruby count.
 */
using System;

[Serializable]
public class ExplorerRubyLotteryModel : BaseModel<ExplorerRubyLotteryModel>
{
    public bool IS_WIN;
    public int RUBY_COUNT;
}
