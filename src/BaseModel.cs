/*
 * Base class for the typed response models. Each subclass names itself as T, so Serialize hands
 * the serializer the concrete type, and every model shares the error list, maintenance block and
 * server date declared here. The error helpers all read the error list, where entry 0 is a numeric
 * code and entry 1 an optional message. UpdateCache records the server date first and then calls
 * the subclass hook UpdateCacheImpl.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Nyanko;

[Serializable]
public class BaseModel<T> : IErrorResponseModel where T : BaseModel<T>
{
    /// <summary>
    /// Null or empty means success; otherwise error[0] holds an integer code as text and error[1],
    /// when present, the message to show.
    /// </summary>
    public List<string> error;
    public List<string> clearCache;
    public string message;
    public Maintenance maintenance;
    public string update;
    public int id;
    public string uhkey;
    public int sd;

    public int serverDate { get { return sd; } }

    public string Serialize()
    {
        // The cast to T lets the serializer work on the concrete subclass type, so fields declared
        // in the subclass are included.
        return JSONSerializer.Serialize(this as T);
    }

    public bool IsError()
    {
        return error != null && error.Count > 0;
    }

    public ErrorCode GetErrorCode()
    {
        if (IsError())
        {
            // int.Parse throws if error[0] is not an integer, and the cast accepts numbers that
            // ErrorCode does not define.
            return (ErrorCode)int.Parse(error[0]);
        }
        else
        {
            return ErrorCode.NON_ERROR;
        }
    }

    public string GetErrorNumber()
    {
        if (IsError())
        {
            return error[0];
        }
        else
        {
            return string.Empty;
        }
    }

    public string GetErrorMessage()
    {
        if (IsError())
        {
            if (error.Count > 1)
            {
                return error[1];
            }
            else
            {
                // 特に表示するメッセージはない → サーバーエラーと同等の処理へ
                return GameString.GetString("NETWORK_ERROR_FATAL", false, true);
            }
        }
        else
        {
            return string.Empty;
        }
    }
    public bool IsErrorHarmless()
    {
        if (!IsError())
        {
            return true;
        }

        // Unlike GetErrorCode, a number that ErrorCode does not define is checked as ERR_UNKNOWN
        // instead of being cast directly.
        ErrorCode errorCode = ErrorCode.ERR_UNKNOWN;
        int errorNumber = int.Parse(GetErrorNumber());
        if (Enum.IsDefined(typeof(ErrorCode), errorNumber))
        {
            errorCode = (ErrorCode)errorNumber;
        }
        return APIModelErrorDefinition.IsHarmlessError(errorCode);
    }

    private bool IsKnownError(ErrorCode errorCode)
    {
        return APIModelErrorDefinition.IsKnownError(GetType(), errorCode);
    }

    /// <summary>
    /// モデルをキャッシュに焼き込む.
    /// </summary>
    public void UpdateCache()
    {
        // 継承先でUpdateCacheImpl関数を実装してください
        ServerDateModel serverDateModel = new ServerDateModel(this.serverDate);
        // The server date is recorded before the hook, so it is recorded even when a subclass
        // leaves UpdateCacheImpl empty.
        serverDateModel.Updated();
        UpdateCacheImpl();
    }

    protected virtual void UpdateCacheImpl()
    {
        // 継承先でUpdateCacheImpl関数を実装してください
    }

    /// <summary>
    /// キャッシュからモデルを削除する
    /// @SID 送られてきたIDを基に削除
    /// </summary>
    public virtual void Remove(int id)
    {

    }
}

[Serializable]
public class Maintenance
{
    public bool status;
    public string message;
}
