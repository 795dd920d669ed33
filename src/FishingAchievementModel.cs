/*
 * Fishing achievement response: the catch count plus three integer achievement fields.
 */
using System;

[Serializable]
public class FishingAchievementModel : BaseModel<FishingAchievementModel>
{
    // これまでに釣った回数
    public int acceptCount;

    public int achieve1;
    public int achieve2;
    public int achieve3;
}
