using System;
using System.Collections.Generic;

/// <summary>
/// Which error codes need no handling at all, and which ones the caller of each reply model
/// handles itself; any other error gets the common network error dialog.
/// </summary>
public static class APIModelErrorDefinition
{
	private static readonly HashSet<ErrorCode> s_HarmlessErrors = new HashSet<ErrorCode>
	{
		ErrorCode.NON_ERROR,
		ErrorCode.ERR_ACHIEVEMENT_ALREADY_DEPOSITED,
	};

	private static readonly Dictionary<Type, ErrorCode[]> s_KnownErrors = new Dictionary<Type, ErrorCode[]>
	{
		{ typeof(RegisterModel), new ErrorCode[] { ErrorCode.ERR_ACCOUNT_EXISTS, ErrorCode.ERR_ACCOUNT_AUTH, ErrorCode.ERR_ACCOUNT_PASSWORD_MISMATCH, ErrorCode.ERR_INVALID_PARAMETER } },
		{ typeof(CheckRubyModel), new ErrorCode[] { ErrorCode.ERR_RUBY_SHORTAGE } },
		{ typeof(FriendInviteModel), new ErrorCode[] { ErrorCode.ERR_INVITE_CODE_NOT_FOUND, ErrorCode.ERR_INVITE_ALREADY_DONE, ErrorCode.ERR_INVITE_SELF, ErrorCode.ERR_INVITE_LIMIT } },
		{ typeof(IslandPartialModel), new ErrorCode[] { ErrorCode.ERR_SAVE_DATA_NOT_FOUND } },
		{ typeof(FriendIslandGetIslandModel), new ErrorCode[] { ErrorCode.ERR_SAVE_DATA_NOT_FOUND } },
	};

	public static bool IsHarmlessError(ErrorCode errorCode)
	{
		return s_HarmlessErrors.Contains(errorCode);
	}

	public static bool IsKnownError(Type modelType, ErrorCode errorCode)
	{
		ErrorCode[] codes;
		return modelType != null && s_KnownErrors.TryGetValue(modelType, out codes) && Array.IndexOf(codes, errorCode) >= 0;
	}
}
