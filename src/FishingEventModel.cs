/*
 * Fishing event response with a version id and a received-present count.
 */
using System;

[Serializable]
public class FishingEventModel : BaseModel<FishingEventModel>
{
    public int versionId;
    public int alreadyGotPresentNum;
}
