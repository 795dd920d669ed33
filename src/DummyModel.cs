/// <summary>
/// APIの結果がdummyで返ってきた時のレスポンスを整形するためのモデル
/// </summary>
public class DummyModel : BaseModel<DummyModel>
{
}
