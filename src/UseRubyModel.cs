/*
 * Serializable payload nesting a UseRubyModel, a MyModel, and a count.
 */
using System;

[Serializable]
public class UseRubyModel : BaseModel<UseRubyModel>
{
	public UseRubyModel useRuby;
	public MyModel my;
	public int useRubyCount;
}
