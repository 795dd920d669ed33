/// <summary>
/// Called with the server's reply when a request has succeeded.
/// </summary>
public delegate void APISuccess<T>(T result);
