/*
 * Keeps a per-floor log of every placed block, turns it into the text format described on
 * SquareRecorder and back, and rebuilds floors of blocks from it. During play, Recore appends each
 * placement. Saving uses DataConversionToString. Loading parses with StringConversionToData and
 * then calls Build. Build either rebuilds the stack at once with the current theme or, when
 * isCreation is set, drops floors in one by one using the theme captured by a parse with isMine
 * false. SetLastFloorGOToSquareBuilder hands a rebuilt unfinished floor to SquareBuilder so play
 * can continue on it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Globalization;
using System.Text;

[Serializable]
public struct SqaureRecordInfo
{
    public Vector3 localPosition;
    public int squareMaterialIndex;
    public int squarePrefabIndex;

    /// <summary>
    /// Reads the block's local position, so it must be taken after the block is parented to its
    /// floor.
    /// </summary>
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
    /// <summary>
    /// Stays null until the first AddSquareRecordInfo, so readers check for null.
    /// </summary>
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

/// <summary>
/// 记录堆叠并重建: id|name|height|nice|themeIndex| 之后每层以 / 结束, 每个方块 x,y,z,材质,预制体; 结束
/// </summary>
public class SquareRecorder : MonoBehaviour
{
    [SerializeField]
    SquareBuilder squareBuilder;
    [SerializeField]
    FloorManager floorManager;
    [SerializeField]
    GameAnimationController gameAnimationController;
    [SerializeField]
    Transform floors;
    [SerializeField]
    GameObject floorPrefab;

    /// <summary>
    /// Index 0 is floor 1. Recore grows the list as needed.
    /// </summary>
    public List<FloorInfo> floorInfos = new List<FloorInfo>();
    public List<FloorInfo> newFloorInfos = new List<FloorInfo>();

    /// <summary>
    /// Set only by a parse with isMine false and used only by BuildCreation.
    /// </summary>
    int creationThemeIndex;
    GameObject lastFloorGO;
    List<GameObject> creationFloorGOs = new List<GameObject>();

    /// <summary>
    /// floor is one-based, and missing floors are padded with empty entries. Example: with one
    /// entry and floor 3, two empty FloorInfo objects are added and the block goes to index 2.
    /// </summary>
    public void Recore(int floor, GameObject square)
    {
        while (floorInfos.Count < floor)
        {
            floorInfos.Add(new FloorInfo());
        }
        floorInfos[floor - 1].AddSquareRecordInfo(new SqaureRecordInfo(square));
    }

    public string DataConversionToString(bool withFloorInProgress)
    {
        // withFloorInProgress counts the floor still being filled, so its blocks are saved too.
        int height = withFloorInProgress ? GameManager.nowFloor + 1 : GameManager.nowFloor;
        StringBuilder data = new StringBuilder();
        // The fourth field is always written as 0.
        data.Append(PlayerInformation.GetPlayerNetworkID() + "|" + PlayerInformation.GetPlayerName() + "|" + height + "|0|" + PlayerInformation.GetUsingTheme() + "|");
        for (int i = 0; i < height; i++)
        {
            // Floors with no records still write their '/', so the number of '/' equals height.
            // Example: height 2 with one block on floor 1 ends in "0.5,0,1,2,3;//".
            if (i < floorInfos.Count && floorInfos[i].sqaureRecordInfos != null)
            {
                foreach (SqaureRecordInfo info in floorInfos[i].sqaureRecordInfos)
                {
                    // Invariant culture keeps '.' as the decimal mark, so ',' can separate the
                    // values.
                    data.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4};", info.localPosition.x, info.localPosition.y, info.localPosition.z, info.squareMaterialIndex, info.squarePrefabIndex));
                }
            }
            data.Append("/");
        }
        return data.ToString();
    }

    public List<FloorInfo> StringConversionToData(string data, bool isMine)
    {
        string[] fields = data.Split('|');
        if (!isMine)
        {
            creationThemeIndex = int.Parse(fields[4]);
        }

        List<FloorInfo> floorInfos = new List<FloorInfo>();
        // fields[5] holds every floor because the header ends with '|'.
        string[] floorDatas = fields[5].Split('/');
        // The piece after the last '/' is empty and is skipped. In the example above the split
        // gives three pieces and two floors.
        for (int i = 0; i < floorDatas.Length - 1; i++)
        {
            FloorInfo floorInfo = new FloorInfo();
            floorInfo.sqaureRecordInfos = new List<SqaureRecordInfo>();
            foreach (string squareData in floorDatas[i].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // All five values are parsed as floats, and the two indices are cast back to int.
                float[] v = Array.ConvertAll(squareData.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
                floorInfo.AddSquareRecordInfo(new SqaureRecordInfo(new Vector3(v[0], v[1], v[2]), (int)v[3], (int)v[4]));
            }
            floorInfos.Add(floorInfo);
        }
        return floorInfos;
    }

    public void Build(List<FloorInfo> floorInfos, bool isCreation, bool lastFloorInProgress)
    {
        if (isCreation)
        {
            gameAnimationController.PlayShowRankingCreationAnimation(floorInfos.Count);
            StartCoroutine(BuildCreation(floorInfos));
            return;
        }

        // Set only when lastFloorInProgress is true. The loop leaves it on the final floor built,
        // or null when the list is empty, and SquareBuilder.SetFloorGO ignores null.
        lastFloorGO = null;
        for (int i = 0; i < floorInfos.Count; i++)
        {
            GameObject floorGO = BuildFloor(floorInfos[i], i, PlayerInformation.GetUsingTheme(), false);
            floorManager.AddFloor(floorGO);
            if (lastFloorInProgress)
            {
                lastFloorGO = floorGO;
            }
        }
    }

    IEnumerator BuildCreation(List<FloorInfo> floorInfos)
    {
        for (int i = 0; i < floorInfos.Count; i++)
        {
            creationFloorGOs.Add(BuildFloor(floorInfos[i], i, creationThemeIndex, true));
            // Waiting 0.1 s between floors staggers the drop-in. StopBuild halts the floors not
            // yet built.
            yield return new WaitForSeconds(0.1f);
        }
    }

    // 第 index 层放在 floors 下的高度 index + 2 (与游戏中落下后的位置相同)
    GameObject BuildFloor(FloorInfo floorInfo, int index, int themeIndex, bool moveIn)
    {
        GameObject floorGO = Instantiate(floorPrefab) as GameObject;
        floorGO.name = "Floor" + (index + 1);
        floorGO.transform.parent = floors;
        floorGO.transform.localPosition = new Vector3(0, index + 2, 0);

        // A floor without a record list becomes an empty floor.
        foreach (SqaureRecordInfo info in floorInfo.sqaureRecordInfos ?? new List<SqaureRecordInfo>())
        {
            GameObject squareGO = Instantiate(squareBuilder.GetSquarePrefabs(themeIndex)[info.squarePrefabIndex]) as GameObject;
            squareGO.transform.parent = floorGO.transform;
            squareGO.transform.localPosition = info.localPosition;
            Square square = squareGO.GetComponent<Square>();
            square.Initialize_Simple(squareBuilder.GetMaterials(themeIndex)[info.squareMaterialIndex]);
            if (moveIn)
            {
                // Each block falls from 10 units above its recorded position over 0.5 s.
                square.MoveToPosition(info.localPosition + Vector3.up * 10, info.localPosition, 0.5f);
            }
        }
        return floorGO;
    }

    public void StopBuild()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Destroys only floors made by BuildCreation. Floors built for play are not tracked here.
    /// </summary>
    public void CleanSquare()
    {
        foreach (GameObject floorGO in creationFloorGOs)
        {
            Destroy(floorGO);
        }
        creationFloorGOs.Clear();
    }

    public void Reset()
    {
        floorInfos = new List<FloorInfo>();
        newFloorInfos = new List<FloorInfo>();
    }

    public void SetLastFloorGOToSquareBuilder()
    {
        squareBuilder.SetFloorGO(lastFloorGO);
    }
}
