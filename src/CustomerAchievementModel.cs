/*
 * Response with the customer-order acceptance count and a list of rank entries, each telling
 * whether its achievement was received.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CustomerAchievementModel : BaseModel<CustomerAchievementModel>
{
    /// <summary>これまで注文依頼を受けた回数. </summary>
    public int acceptCount;

    /// <summary>これまで注文依頼で受け取った成果物のランク一覧. </summary>
    public List<CustomerAchievementRank> ranks;
}

[Serializable]
public class CustomerAchievementRank
{
    /// <summary>アチーブメントを受け取ったか.</summary>
    public bool hasAccepted;
}
