/// <summary>
/// 空仕様を受け取る場合
/// </summary>
public class EmptyModel : BaseModel<EmptyModel>
{
}
