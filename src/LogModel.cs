/// <summary>
/// Log response with no fields beyond the shared BaseModel ones.
/// </summary>
public class LogModel : BaseModel<LogModel>
{
}
