/*
 * Serializable data model whose only own field is the boolean canInvite.
 */
using System;
using UnityEngine;

[Serializable]
public class CanInviteInfoModel : BaseModel<CanInviteInfoModel>
{
    public bool canInvite;
}
