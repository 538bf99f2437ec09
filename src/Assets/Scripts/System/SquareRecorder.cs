using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public struct SqaureRecordInfo
{
    public Vector3 localPosition;
    public int squareMaterialIndex;
    public int squarePrefabIndex;

    public SqaureRecordInfo(GameObject square)
    {
        localPosition = square.transform.localPosition;
        Square squareScript = square.GetComponent<Square>();
        squareMaterialIndex = squareScript.materialIndex;
        squarePrefabIndex = squareScript.squarePrefabIndex;
    }

    public SqaureRecordInfo(Vector3 _localPosition, int _materialIndex, int _squarePrefabIndex)
    {
        localPosition = _localPosition;
        squareMaterialIndex = _materialIndex;
        squarePrefabIndex = _squarePrefabIndex;
    }
}

[Serializable]
public class FloorInfo
{
    public List<SqaureRecordInfo> sqaureRecordInfos;

    public void AddSquareRecordInfo(SqaureRecordInfo sqaureRecordInfo)
    {
        if (sqaureRecordInfos == null)
        {
            sqaureRecordInfos = new List<SqaureRecordInfo>();
        }

        sqaureRecordInfos.Add(sqaureRecordInfo);
    }
}
