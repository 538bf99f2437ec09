/*
 * Spawns and tracks the three blocks the player chooses from, each at its own spawn point, and
 * owns the floor transform that placed blocks are parented to. The prefab and material sets follow
 * the theme PlayerInformation reports as in use. The three prefab indices are remembered so that a
 * slot avoids the shapes already in use and so the set can be saved as text and restored.
 * SquaresStringDataConversionToDataAndSetSquares must run before Initialize(true), which reuses
 * those indices. A restored game gets its floor from SetFloorGO rather than NewFloor.
 */
using UnityEngine;

public class SquareBuilder : MonoBehaviour {

    [SerializeField]
    GameAudio gameAudio;
    [SerializeField]
    FloorManager floorManager;

    [SerializeField]
    Transform instantiatePoint1;
    [SerializeField]
    Transform instantiatePoint2;
    [SerializeField]
    Transform instantiatePoint3;

    public GameObject[] share_SquarePrefabs;
    public GameObject[] theme08_SquarePrefabs;
    public GameObject[] theme09_SquarePrefabs;
    public GameObject[] theme10_SquarePrefabs;

    public Material[] theme01_Materials;
    public Material[] theme02_Materials;
    public Material[] theme03_Materials;
    public Material[] theme04_Materials;
    public Material[] theme05_Materials;
    public Material[] theme06_Materials;
    public Material[] theme07_Materials;
    public Material[] theme08_Materials;
    public Material[] theme09_Materials;
    public Material[] theme10_Materials;
    public Material[] theme11_Materials;


    /// <summary>
    /// Current block in each slot. Square.PutDown calls InstantiateSquare with its own id, which
    /// replaces the matching field.
    /// </summary>
    public Square square1;
    public Square square2;
    public Square square3;

    /// <summary>
    /// -99 marks a slot with no chosen prefab. InstantiateSquare treats it as a request for a
    /// random one, and it can never equal a Random.Range result.
    /// </summary>
    int squarePrefabIndex1 = -99;
    int squarePrefabIndex2 = -99;
    int squarePrefabIndex3 = -99;

    [SerializeField]
    GameObject floorPrefab;
    /// <summary>
    /// Parent for blocks placed on the current level, set by NewFloor or SetFloorGO.
    /// </summary>
    public Transform floor;

    /// <summary>
    /// false starts fresh with a new floor and three random blocks. true rebuilds the three blocks
    /// from the stored indices and leaves floor to be supplied by SetFloorGO. Materials are drawn
    /// at random in both cases.
    /// </summary>
    public void Initialize(bool isLoadTempData)
    {
        if (!isLoadTempData)
        {
            NewFloor();
            InstantiateSquare(1, -99);
            InstantiateSquare(2, -99);
            InstantiateSquare(3, -99);
        }
        else
        {
            InstantiateSquare(1, squarePrefabIndex1);
            InstantiateSquare(2, squarePrefabIndex2);
            InstantiateSquare(3, squarePrefabIndex3);
        }
    }

    /// <summary>
    /// Destroys the three current blocks and the floor if there is one, then reactivates this
    /// object. Indices go back to -99 so the next Initialize(false) picks freely.
    /// </summary>
    public void Reset()
    {
        squarePrefabIndex1 = -99;
        squarePrefabIndex2 = -99;
        squarePrefabIndex3 = -99;
        Destroy(square1.gameObject);
        Destroy(square2.gameObject);
        Destroy(square3.gameObject);
        if (floor)
        {
            Destroy(floor.gameObject);
        }
        gameObject.SetActive(true);
    }

    public void NewFloor()
    {
        GameObject floorGO = Instantiate(floorPrefab) as GameObject;
        floor = floorGO.transform;
        // Numbered one above GameManager.nowFloor, for example Floor4 when nowFloor is 3.
        floor.name = "Floor" + (GameManager.nowFloor + 1);

        floorManager.AddFloor(floorGO);
    }

    /// <summary>
    /// Null is ignored and the previous floor stays. Unparenting detaches a floor that
    /// SquareRecorder built under its floors container.
    /// </summary>
    public void SetFloorGO(GameObject floorGO)
    {
        if (floorGO != null)
        {
            floor = floorGO.transform;
            floor.parent = null;
        }
    }

    /// <summary>
    /// num selects slot 1, 2 or 3; any other value draws indices but creates nothing. -99 asks for
    /// a prefab different from all three stored ones, including the block being replaced, and any
    /// other value is used as given.
    /// </summary>
    public void InstantiateSquare(int num, int squarePrefebIndex = -99)
    {
        GameObject newSquare;
        int randomSquareIndex = 0;
        if (squarePrefebIndex == -99)
        {
            randomSquareIndex = GetNotSameRandomSquare();
        }
        else
        {
            randomSquareIndex = squarePrefebIndex;
        }
        // Only the prefab index is kept between sessions. The material is redrawn from the current
        // theme every time.
        int randomMaterialIndex = Random.Range(0, GetMaterials().Length);
        switch (num)
        {
            case 1:
                newSquare = Instantiate(GetSquarePrefabs()[randomSquareIndex], instantiatePoint1.position, instantiatePoint1.rotation) as GameObject;
                // The block stays under the builder until PutDown moves it to the floor.
                newSquare.transform.parent = transform;
                square1 = newSquare.GetComponent<Square>();
                square1.Initialize(this, gameAudio, 1, GetMaterials()[randomMaterialIndex], randomSquareIndex, randomMaterialIndex);
                squarePrefabIndex1 = randomSquareIndex;
                break;

            case 2:
                newSquare = Instantiate(GetSquarePrefabs()[randomSquareIndex], instantiatePoint2.position, instantiatePoint2.rotation) as GameObject;
                newSquare.transform.parent = transform;
                square2 = newSquare.GetComponent<Square>();
                square2.Initialize(this, gameAudio, 2, GetMaterials()[randomMaterialIndex], randomSquareIndex, randomMaterialIndex);
                squarePrefabIndex2 = randomSquareIndex;
                break;

            case 3:
                newSquare = Instantiate(GetSquarePrefabs()[randomSquareIndex], instantiatePoint3.position, instantiatePoint3.rotation) as GameObject;
                newSquare.transform.parent = transform;
                square3 = newSquare.GetComponent<Square>();
                square3.Initialize(this, gameAudio, 3, GetMaterials()[randomMaterialIndex], randomSquareIndex, randomMaterialIndex);
                squarePrefabIndex3 = randomSquareIndex;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Draws again recursively until the index matches none of the three stored ones. Example: with
    /// stored 0, 2 and -99 and five prefabs, only 1, 3 or 4 can be returned.
    /// </summary>
    int GetNotSameRandomSquare()
    {
        int randomSquareIndex = 0;
        randomSquareIndex = Random.Range(0, GetSquarePrefabs().Length);
        if (randomSquareIndex == squarePrefabIndex1)
        {
            randomSquareIndex = GetNotSameRandomSquare();
        }
        else if (randomSquareIndex == squarePrefabIndex2)
        {
            randomSquareIndex = GetNotSameRandomSquare();
        }
        else if (randomSquareIndex == squarePrefabIndex3)
        {
            randomSquareIndex = GetNotSameRandomSquare();
        }

        return randomSquareIndex;
    }

    public GameObject[] GetSquarePrefabs()
    {
        return GetSquarePrefabs(PlayerInformation.GetUsingTheme());
    }

    /// <summary>
    /// Themes 8, 9 and 10 have their own shapes. Every other value, unknown ones included, uses the
    /// shared set.
    /// </summary>
    public GameObject[] GetSquarePrefabs(int usingThemeIndex)
    {
        switch (usingThemeIndex)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 11:
                return share_SquarePrefabs;

            case 8:
                return theme08_SquarePrefabs;

            case 9:
                return theme09_SquarePrefabs;

            case 10:
                return theme10_SquarePrefabs;

            default:
                return share_SquarePrefabs;
        }
    }

    public Material[] GetMaterials()
    {
        return GetMaterials(PlayerInformation.GetUsingTheme());
    }

    /// <summary>
    /// Each of themes 1 to 11 has its own materials, and any other value falls back to the theme 1
    /// set.
    /// </summary>
    public Material[] GetMaterials(int usingThemeIndex)
    {
        switch (usingThemeIndex)
        {
            case 1:
                return theme01_Materials;

            case 2:
                return theme02_Materials;

            case 3:
                return theme03_Materials;

            case 4:
                return theme04_Materials;

            case 5:
                return theme05_Materials;

            case 6:
                return theme06_Materials;

            case 7:
                return theme07_Materials;

            case 8:
                return theme08_Materials;

            case 9:
                return theme09_Materials;

            case 10:
                return theme10_Materials;

            case 11:
                return theme11_Materials;

            default:
                return theme01_Materials;
        }
    }

    /// <summary>
    /// Example: indices 4, 0 and 7 give "4|0|7". A slot still at -99 is written as -99.
    /// </summary>
    public string NowSquaresDataConversionToString()
    {
        return squarePrefabIndex1.ToString() + "|" + squarePrefabIndex2.ToString() + "|" + squarePrefabIndex3.ToString();
    }

    /// <summary>
    /// Only sets the stored indices; the blocks appear when Initialize(true) is called afterwards.
    /// Expects at least three integers separated by '|'.
    /// </summary>
    public void SquaresStringDataConversionToDataAndSetSquares(string stringData)
    {
        string[] parts = stringData.Split('|');
        squarePrefabIndex1 = int.Parse(parts[0]);
        squarePrefabIndex2 = int.Parse(parts[1]);
        squarePrefabIndex3 = int.Parse(parts[2]);
    }
}
