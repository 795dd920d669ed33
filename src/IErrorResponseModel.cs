/// <summary>
/// A server reply that may carry an error; lets the client check any reply without its type.
/// </summary>
public interface IErrorResponseModel
{
	bool IsError();
	ErrorCode GetErrorCode();
	string GetErrorMessage();
	bool IsErrorHarmless();
}
