/*
 * Manages stepping stones crossed by one character at a time. IsUsable finds an entry point near
 * the character and builds a route from it over jumpPoint to a paired end point, then marks the
 * part busy until Finish. A character that used this same part too recently is turned away. Every
 * busy query returns the single busy flag.
 */
using System;
using UnityEngine;

public class SteppingStone : DecopartsManager
{
    [Serializable]
    public class RoutineParam
    {
        public Vector3 entryPoint;
        public Vector3[] runningPath;
        public Vector3 jumpPoint;
        public Vector3 endPoint;
    }

    [SerializeField]
    public Vector3[] entryPoint; // 侵入可能点　(0, 1)・・・正面既定点　(2, 3)側面既定点　(4, 5)側面既定点

    [SerializeField]
    public Vector3[] runningPoint; // 足場内走る距離
    [SerializeField]
    public Vector3 jumpPoint; // ジャンプ位置 現在は1箇所

    private bool busy;

    public override Vector3[] GetEntryPoints()
    {
        return RevisionTurn(entryPoint);
    }

    public override bool IsBusy()
    {
        return busy;
    }

    public override bool IsAllBusy()
    {
        return IsBusy();
    }

    public override bool IsPlayingAnimation()
    {
        return IsBusy();
    }

    public override bool IsBusyByEntryPoint(int entryPointIndex)
    {
        return IsBusy();
    }

    public void Finish()
    {
        busy = false;
    }

    protected override Param IsUsable(Character chara)
    {
        // Refuses the same character while GameController.GetDiffTime of its last use is below 10.
        if (chara.LastUseDecoparts == this &&
            GameController.GetDiffTime(chara.LastUseDecopartsTime) < 10)
        {
            return null;
        }

        if (busy)
        {
            return null;
        }

        // Here the character's offset is turned and compared against the raw entry points, the
        // reverse of the StarFes parts.
        Vector3 charaPos = RevisionTurn((chara.transform.localPosition - transform.localPosition));

        for (int i = 0; i < entryPoint.Length; ++i)
        {
            // 入場場所に近いかどうか
            Vector3 p = entryPoint[i];
            if ((p - charaPos).sqrMagnitude > ENTRY_DISTANCE_LIMIT_SQR)
            {
                continue;
            }
            var param = new RoutineParam();

            //足場のパラメーター、入場場所が４箇所あるため足場も４箇所に各ステート遷移場所を入力
            param.entryPoint = TransformPoint(p);

            // Indexes 0 and 1 lead to each other: 1 - i gives 1 for 0 and 0 for 1.
            if (i < 2)
            {
                // runningPath stays null on both branches, so runningPoint is not read here.
                param.runningPath = null;
                param.jumpPoint = TransformPoint(jumpPoint);
                param.endPoint = TransformPoint(entryPoint[1 - i]);
            }
            else
            {
                param.runningPath = null;
                param.jumpPoint = TransformPoint(jumpPoint);
                // For i of 2 to 5, the end is entryPoint[i ^ 1]: 2 and 3 swap, and 4 and 5 swap.
                // This needs the partner index to exist, so entries come in pairs.
                param.endPoint = TransformPoint(entryPoint[i ^ 1]);
            }
            // Set once a route is built; only the first matching entry point is used.
            busy = true;

            return CreateParam(CharacterState.Decoparts_SteppingStone, param);
        }

        return null;
    }
}
