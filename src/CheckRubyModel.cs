/*
 * Response carrying the player's MyModel state and the number of rubies consumed.
 */
using System;

[Serializable]
public class CheckRubyModel : BaseModel<CheckRubyModel>
{
    public MyModel my;
    public int useRubyCount; // 消費したルビー数
}
