// Stand-in for the game's server: the error codes it puts first in a reply's "error" list (the
// client's ErrorCode has the same numbers).
namespace GameServer
{
	public enum ErrorCode
	{
		ERR_UNKNOWN = 1,
		ERR_INVALID_PARAMETER = 2,
		ERR_NOT_ALLOWED = 3,
		ERR_SESSION = 100,
		ERR_USER_NOT_FOUND = 101,
		ERR_RUBY_SHORTAGE = 200,
		ERR_RUBY_TYPE = 201,
		ERR_ACHIEVEMENT_ALREADY_DEPOSITED = 300,
		ERR_INVITE_CODE_NOT_FOUND = 400,
		ERR_INVITE_ALREADY_DONE = 401,
		ERR_INVITE_SELF = 402,
		ERR_INVITE_LIMIT = 403,
		ERR_FRIEND_NOT_FOUND = 500,
		ERR_FRIEND_SELF = 501,
		ERR_ACCOUNT_EXISTS = 600,
		ERR_ACCOUNT_AUTH = 601,
		ERR_ACCOUNT_PASSWORD_MISMATCH = 602,
		ERR_SAVE_DATA_NOT_FOUND = 700,
	}
}
