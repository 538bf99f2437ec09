/*
 * Turns touch input into block drags. The first finger down grabs the block under it, moving that
 * finger drags the block across a drag surface, and lifting it releases the block. A successful
 * placement is recorded in SquareRecorder, and when none of the three offered blocks fits
 * anywhere, GameManager starts the next floor. Input is ignored until OpenPlayerController is
 * called.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    [SerializeField]
    GameManager gameManager;
    [SerializeField]
    SquareRecorder squareRecorder;

    [SerializeField]
    Camera gameCamera;

    RaycastHit rayHit;
    bool isCatchObj = false;
    int nowTouchID;
    Square nowCatchingSquare;

    GameObject nowStayGrid;

    GridsManager gridsManager;
    SquareBuilder squareBuilder;

    bool canControl = false;

    Transform lastTouchGrid;

    /// <summary>
    /// 99 means no finger is tracked. It is set on the first Began touch even when the ray misses,
    /// so other fingers stay ignored until that finger lifts.
    /// </summary>
    int touchID = 99;

    /// <summary>
    /// Looks these up by tag, so the scene needs objects tagged GridsManager and SquareBuilder when
    /// this object wakes.
    /// </summary>
    void Awake()
    {
        GameObject gridsManagerGO = GameObject.FindWithTag("GridsManager");
        gridsManager = gridsManagerGO.GetComponent<GridsManager>();
        squareBuilder = GameObject.FindWithTag("SquareBuilder").GetComponent<SquareBuilder>();
    }

    void Update()
    {
        #region Finger touch
        FingerTouch();
        #endregion
    }

    /// <summary>
    /// Mouse form of FingerTouch, using the same layers and release steps and driven by button 0
    /// instead of a finger id.
    /// </summary>
    void MouseTouch()
    {
        if (canControl)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (Physics.Raycast(
                        gameCamera.ScreenPointToRay(Input.mousePosition),
                        out rayHit, 1000, 1 << 9))
                {
                    nowCatchingSquare = rayHit.collider.GetComponentInParent<Square>();
                    nowCatchingSquare.Catch();
                    isCatchObj = true;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (nowCatchingSquare)
                {
                    if (nowCatchingSquare.Release())
                    {
                        squareRecorder.Recore(GameManager.nowFloor + 1, nowCatchingSquare.gameObject);

                        if (CheckGrids())
                        {

                        }
                        else
                        {
                            gameManager.NewNextFloor();
                        }
                    }

                    nowCatchingSquare = null;
                    lastTouchGrid = null;
                    isCatchObj = false;
                }
            }

            if (isCatchObj)
            {
                if (Physics.Raycast(
                        gameCamera.ScreenPointToRay(Input.mousePosition),
                        out rayHit, 1000, 1 << 10))
                {
                    nowCatchingSquare.Move(rayHit.point, 2, 2);
                }
            }
        }

    }

    void FingerTouch()
    {
        if (canControl)
        {
            foreach (var touch in Input.touches)
            {
                // began
                if (touch.phase == TouchPhase.Began)
                {
                    if (touchID == 99)
                    {
                        touchID = touch.fingerId;

                        // Layer 9 is the layer Square.Initialize puts block renderers on.
                        if (Physics.Raycast(
                            gameCamera.ScreenPointToRay(touch.position),
                            out rayHit, 1000, 1 << 9))
                        {
                            // GetComponentInParent is used because the hit collider belongs to a
                            // child of the block.
                            nowCatchingSquare = rayHit.collider.GetComponentInParent<Square>();
                            nowCatchingSquare.Catch();
                            isCatchObj = true;
                        }
                    }
                }

                // move
                else if (touch.phase == TouchPhase.Moved)
                {
                    if (touch.fingerId == touchID)
                    {
                        if (isCatchObj)
                        {
                            // Layer 10 holds the surface the finger is projected onto. The hit
                            // point plus 2 units on x and z becomes the block's target.
                            if (Physics.Raycast(
                                gameCamera.ScreenPointToRay(touch.position),
                                out rayHit, 1000, 1 << 10))
                            {
                                nowCatchingSquare.Move(rayHit.point, 2, 2);
                            }
                        }
                    }
                }

                // end
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    if (touch.fingerId == touchID)
                    {
                        if (nowCatchingSquare)
                        {
                            // Release settles the block, and PutDown has already spawned its
                            // replacement before the record and the vacancy check below run.
                            if (nowCatchingSquare.Release())
                            {
                                // The floor number is one-based. The block is already parented to
                                // the floor, so its stored position is relative to the floor.
                                squareRecorder.Recore(GameManager.nowFloor + 1, nowCatchingSquare.gameObject);

                                // The empty branch means play continues on the same floor while
                                // some offered block still fits.
                                if (CheckGrids())
                                {

                                }
                                else
                                {
                                    // None of the three blocks has room, so the game moves on to a
                                    // new floor.
                                    gameManager.NewNextFloor();
                                }
                            }

                            nowCatchingSquare = null;
                            lastTouchGrid = null;
                            isCatchObj = false;
                        }

                        // Cleared even when nothing was grabbed, so the next touch can start a
                        // grab.
                        touchID = 99;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Asks GridsManager whether any of the three current blocks has room.
    /// </summary>
    public bool CheckGrids()
    {
        return gridsManager.FindVacancyGrid(new[]{
            squareBuilder.square1,
            squareBuilder.square2,
            squareBuilder.square3
        });
    }

    public void ClosePlayerController()
    {
        canControl = false;
    }
    public void OpenPlayerController()
    {
        canControl = true;
    }
}
