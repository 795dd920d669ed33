/*
 * Tints the placement grid under an arrow object white when the object can be placed and red when
 * it cannot. The grid is looked up under the object's active direct children. The colour goes to
 * the grid transform and its direct children, wherever they carry an exSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssistArrow : MonoBehaviour
{
    // 色の変更（canput=falseで赤色。あればcanput=trueで白色）
    public void ColorChange(bool canput)
    {
        var ItemAllTransform = new List<Transform>();
        var GridChildrenTransform = new List<Transform>();
        Transform hitGrid = null;

        //置けなかったら赤く、置けたら白く
        if (canput)
        {
            // Only direct children are gathered, so deeper descendants are never searched for a
            // grid.
            foreach (Transform child in transform)
            {
                ItemAllTransform.Add(child);
            }
            for (int i = 0; i < ItemAllTransform.Count; i++)
            {
                // hitGrid is reassigned for each active child, so the last active child decides:
                // if it has no Grid, hitGrid ends null and nothing is tinted, even if an earlier
                // active child had one.
                if (ItemAllTransform[i].gameObject.activeSelf)
                {
                    hitGrid = ItemAllTransform[i].FindChild("Grid");
                }
            }
            if (hitGrid != null)
            {
                // The grid itself is added so its own sprite is tinted with its direct children;
                // grandchildren are not reached.
                GridChildrenTransform.Add(hitGrid);
                foreach (Transform child in hitGrid)
                {
                    GridChildrenTransform.Add(child);
                }
            }
            for (int i = 0; i < GridChildrenTransform.Count; i++)
            {
                var gridPart = GridChildrenTransform[i].GetComponent<exSprite>();
                if (gridPart != null)
                {
                    gridPart.color = Color.white;
                }
            }
        }
        else
        {
            // Same search as the white branch; only the applied colour differs.
            foreach (Transform child in transform)
            {
                ItemAllTransform.Add(child);
            }
            for (int i = 0; i < ItemAllTransform.Count; i++)
            {
                if (ItemAllTransform[i].gameObject.activeSelf)
                {
                    hitGrid = ItemAllTransform[i].FindChild("Grid");
                }
            }
            if (hitGrid != null)
            {
                GridChildrenTransform.Add(hitGrid);
                foreach (Transform child in hitGrid)
                {
                    GridChildrenTransform.Add(child);
                }
            }
            for (int i = 0; i < GridChildrenTransform.Count; i++)
            {
                var gridPart = GridChildrenTransform[i].GetComponent<exSprite>();
                if (gridPart != null)
                {
                    gridPart.color = Color.red;
                }
            }
        }
    }
}
