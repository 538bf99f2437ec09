/*
 * A draggable block that follows the pointer, snaps to the nearest grid cell it overlaps, and on
 * release either settles onto the current floor or slides back to where it spawned. PlayerControl
 * drives it through Catch, Move and Release, while the trigger callbacks keep the list of touching
 * cells that Move and PutDown search. Putting a block down occupies those cells, parents the block
 * to SquareBuilder.floor, asks the builder for a replacement in the same slot and disables the
 * colliders, so rays and cells no longer hit it.
 */
using UnityEngine;
using System.Collections.Generic;

public enum SquareSize
{
    Small, Medium, Big
}

public enum SquareType
{
    Common, Elimination
}

public class Square : MonoBehaviour {

    /// <summary>
    /// Refilled in Awake with every BoxCollider under this object. Initialize enables them, PutDown
    /// disables them, and CheckGrids probes around each one.
    /// </summary>
    [SerializeField]
    BoxCollider[] boxColliders;
    /// <summary>
    /// Also refilled in Awake. Initialize moves each renderer's object to layer 9, the layer
    /// PlayerControl raycasts against to pick a block.
    /// </summary>
    [SerializeField]
    Renderer[] myRenderers;

    [SerializeField]
    int minimumGridCount;

    /// <summary>
    /// Slot number 1 to 3 given by SquareBuilder. PutDown passes it back so the builder refills the
    /// same slot.
    /// </summary>
    int squareID;
    public SquareSize squareSize;
    public SquareType squareType;
    /// <summary>
    /// materialIndex and squarePrefabIndex are read by SqaureRecordInfo when the placed block is
    /// recorded for saving and rebuilding.
    /// </summary>
    public int materialIndex;
    public int squarePrefabIndex;

    SquareBuilder squareBuilder;
    GameAudio gameAudio;
    Transform myTransform;


    /// <summary>
    /// Cells overlapping this block, kept up to date by OnTriggerEnter and OnTriggerExit. Move
    /// snaps among them and PutDown occupies every one.
    /// </summary>
    List<Grid> grids = new List<Grid>();
    /// <summary>
    /// This is compared with a squared distance, so 1 means a snap radius of one unit.
    /// </summary>
    float minMoveDistance = 1;

    bool beCatch;
    bool resetting;
    /// <summary>
    /// Target that Update slides the block back to after a failed release.
    /// </summary>
    Vector3 originPosition;

    int triggerGridCount;

    /// <summary>
    /// Last cell snapped to, so the moving sound plays only when the snap target changes.
    /// </summary>
    Grid oldStayGrid;
    bool isPutDown;

    bool isTriggerGrid;
    float grid0ToNewPositionDistance;

    void Awake()
    {
        myTransform = transform;
        // Awake runs when SquareBuilder instantiates the block at its spawn point, so this records
        // that spawn point.
        originPosition = myTransform.position;
        boxColliders = GetComponentsInChildren<BoxCollider>();
        myRenderers = GetComponentsInChildren<Renderer>();
    }

    /// <summary>
    /// Called by SquareBuilder right after instantiation. The colliders are enabled here so the
    /// block can be grabbed and can trigger cells.
    /// </summary>
    public void Initialize(SquareBuilder squareBuilder, GameAudio gameAudio, int id, Material material, int squarePrefabIndex, int materialIndex)
    {
        this.squareBuilder = squareBuilder;
        this.gameAudio = gameAudio;
        squareID = id;
        this.materialIndex = materialIndex;
        this.squarePrefabIndex = squarePrefabIndex;

        foreach (var renderer in myRenderers)
        {
            renderer.material = material;
            renderer.gameObject.layer = 9;
        }

        foreach (var boxCollider in boxColliders)
        {
            boxCollider.enabled = true;
        }
    }

    /// <summary>
    /// Sets only the appearance and the pick layer, leaving builder, audio and id unset.
    /// SquareRecorder uses it for rebuilt floors.
    /// </summary>
    public void Initialize_Simple(Material material)
    {
        foreach (var renderer in myRenderers)
        {
            renderer.material = material;
            renderer.gameObject.layer = 9;
        }
    }

    /// <summary>
    /// Called on every drag frame with the ray hit point plus an offset. y is forced to 0 before
    /// the distance test.
    /// </summary>
    public void Move(Vector3 newPosition, float offsetX = 0, float offsetZ = 0)
    {
        newPosition.x += offsetX;
        newPosition.y = 0;
        newPosition.z += offsetZ;
        if (grids.Count > 0)
        {
            if (!isTriggerGrid)
            {
                isTriggerGrid = true;
            }

            // The start value is a squared distance, so cells more than 100 units away are never
            // picked.
            float minDistance = 10000;
            Vector3 theGridPosition = Vector3.zero;
            Grid stayGrid = null;

            foreach (var grid in grids)
            {
                float distance = (grid.transform.position - newPosition).sqrMagnitude;

                if (distance < minDistance)
                {
                    minDistance = distance;
                    theGridPosition = grid.transform.position;
                    stayGrid = grid;
                }
            }

            // Example: a nearest cell 0.8 units away gives 0.64 <= 1, and the block jumps onto the
            // cell. At 1.2 units (1.44) it keeps easing toward the pointer instead.
            if (minDistance <= minMoveDistance)
            {
                SetPosition(theGridPosition);

                if (oldStayGrid != stayGrid)
                {
                    oldStayGrid = stayGrid;
                    gameAudio.PlaySquareMovingInTheGridSound();
                }
            }
            else
            {
                // A factor of deltaTime*50 closes about 0.83 of the gap per frame at 60 fps. Lerp
                // clamps t to 1, so below 50 fps the block lands on the target at once.
                myTransform.position = Vector3.Lerp(myTransform.position, newPosition, Time.deltaTime * 50);
            }
        }
        else
        {
            if (isTriggerGrid)
            {
                isTriggerGrid = false;
            }
            isTriggerGrid = false;
            grid0ToNewPositionDistance = -1;
            // Clearing the last snap cell lets the sound play again on the next snap, even onto
            // the same cell.
            oldStayGrid = null;
            myTransform.position = Vector3.Lerp(myTransform.position, newPosition, Time.deltaTime * 50);
        }
    }

    void SetPosition(Vector3 newPosition)
    {
        newPosition.y = 0;
        myTransform.position = newPosition;
    }

    /// <summary>
    /// Cancelling resetting stops Update from pulling the block home while it is being dragged
    /// again.
    /// </summary>
    public void Catch()
    {
        beCatch = true;
        resetting = false;
        gameAudio.PlayTouchSquareSound();
    }

    /// <summary>
    /// Returns true only when every collider sits over a cell, which lets PlayerControl record the
    /// placement. Otherwise the block slides home.
    /// </summary>
    public bool Release()
    {
        beCatch = false;

        if (CheckGrids())
        {
            PutDown();
            return true;
        }
        else
        {
            ResetPosition();
            return false;
        }
    }

    /// <summary>
    /// Snaps to the cell nearest the current position and marks every overlapping cell as occupied.
    /// </summary>
    void PutDown()
    {
        isPutDown = true;
        resetting = false;
        gameAudio.PlayPutDownSquareSound();
        float minDistance = 10000;
        Vector3 theGridPosition = Vector3.zero;

        foreach (var grid in grids)
        {
            float distance = (grid.transform.position - myTransform.position).sqrMagnitude;

            if (distance < minDistance)
            {
                minDistance = distance;
                theGridPosition = grid.transform.position;
            }
            grid.Occupy();
        }

        SetPosition(theGridPosition);
        // The block is parented to the floor before PlayerControl records it, so the localPosition
        // SquareRecorder stores is relative to that floor.
        myTransform.parent = squareBuilder.floor;
        // Refills this slot at once, so the vacancy check PlayerControl runs next already sees the
        // new block.
        squareBuilder.InstantiateSquare(squareID);

        foreach (var boxCollider in boxColliders)
        {
            boxCollider.enabled = false;
        }
    }

    bool CheckGridHaveBeenOccupy()
    {
        foreach (var grid in grids)
        {
            if (grid.occupy)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Does nothing after PutDown, so a placed block is never dragged back.
    /// </summary>
    void ResetPosition()
    {
        if (!isPutDown)
        {
            resetting = true;

            if (isTriggerGrid)
            {
                isTriggerGrid = false;
            }
        }
    }

    void Update()
    {
        if (resetting)
        {
            myTransform.position = Vector3.Lerp(myTransform.position, originPosition, Time.deltaTime * 10);

            // Stops once within 0.1 units (squared 0.01), because the eased approach would never
            // land exactly.
            if ((originPosition - myTransform.position).sqrMagnitude <= 0.01f)
            {
                resetting = false;
            }
        }
    }

    /// <summary>
    /// Only cells whose Enter returns true are kept in grids and counted in triggerGridCount.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Grid grid = other.GetComponent<Grid>();

        if (grid.Enter())
        {
            grids.Add(grid);
            triggerGridCount++;
        }
    }

    void OnTriggerExit(Collider other)
    {
        Grid grid = other.GetComponent<Grid>();

        if (grid.Exit())
        {
            grids.Remove(grid);
            triggerGridCount--;
        }
    }

    /// <summary>
    /// The centre of each collider must have a layer-8 collider within 0.4 units. A single miss
    /// fails the whole placement, so a block hanging partly off the cells is rejected.
    /// </summary>
    bool CheckGrids()
    {
        foreach (var item in boxColliders)
        {
            if (!Physics.CheckSphere(item.transform.position, 0.4f, 1 << 8))
            {
                return false;
            }
        }

        return true;
    }

    #region 移動
    /// <summary>
    /// Adds a new TweenPosition on each call, playing from from to to over duration seconds with
    /// time scale respected. SquareRecorder uses it to drop rebuilt blocks into place.
    /// </summary>
    public void MoveToPosition(Vector3 from, Vector3 to, float duration)
    {
        TweenPosition tween = gameObject.AddComponent<TweenPosition>();
        tween.ignoreTimeScale = false;
        tween.from = from;
        tween.to = to;
        tween.duration = duration;
        tween.ResetToBeginning();
        tween.PlayForward();
    }
    #endregion
}
