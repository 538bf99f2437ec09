/*
 * Turns a one-axis touch drag on a raycast-hit collider into movement of movementTarget, with
 * optional coasting, edge rebound and snapping to evenly spaced index slots. Update reads input
 * for the configured axis and then recomputes nowIndex from the target's local position.
 * LateUpdate then moves the target using the state that Update left behind: the last raycast hit,
 * the velocity-like slideTensionL, and the fingerExit and touchMoving flags. A drag starts only
 * once the finger has travelled slideTriggerDistance and the shared LDragController grants the
 * axis, and the controller flag is cleared on release. On release, FastMove picks a slot to glide
 * to, while the inertia modes let slideTensionL decay; SetNowIndex, DragTips and
 * PlayDragTipsAnimation place the target or replay a hint swipe from outside.
 */
using UnityEngine;
using System.Collections;

public class LDrag : MonoBehaviour
{
    /// <summary>
    /// Selects the axis: Horizontal reads and moves x, Vertical reads and moves y, and
    /// CalculateNowIndex and the slot placement methods follow the same choice.
    /// </summary>
    [SerializeField]
    private DragDirection dragDirection;
    /// <summary>
    /// Release behaviour: FastMove glides to a slot chosen by FastMove(), and the inertia modes
    /// coast on slideTensionL. PlayDragTipsAnimation changes this temporarily, and Restore puts
    /// back the value saved in Awake.
    /// </summary>
    [SerializeField]
    private DragEffect dragEffect;
    /// <summary>
    /// Must be assigned for any drag to begin, because the start condition tests it before asking
    /// it for the axis.
    /// </summary>
    [SerializeField]
    private LDragController lDragController;
    [SerializeField]
    private bool dontRebound;
    [SerializeField]
    private bool dontOverStep;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Only colliders on these layers within 1000 units of the camera are hit. A touch that misses
    /// claims nothing, and a move that misses updates nothing that frame.
    /// </summary>
    [SerializeField]
    private LayerMask layer;
    [SerializeField]
    private Camera cam;
    /// <summary>
    /// Velocity-like value computed from finger motion times slideMultiplier; positive means the
    /// finger moved toward smaller coordinates. After release, SlideX subtracts it, scaled by 15
    /// per second and by reverse, from the target position.
    /// </summary>
    [SerializeField]
    private float slideTensionL;
    /// <summary>
    /// The transform that is actually moved. Following the finger works in world position, while
    /// bounds, slots and snapping use localPosition.
    /// </summary>
    [SerializeField]
    private Transform movementTarget;
    private Vector3 movementTargetPosition;
    /// <summary>
    /// Offset between the target and the scaled hit point, captured when a drag begins so the
    /// target keeps its distance from the finger instead of jumping onto it.
    /// </summary>
    private float slideDif;
    /// <summary>
    /// True when no finger holds this drag; SlideX then coasts, rebounds or glides to a slot
    /// instead of following the finger.
    /// </summary>
    private bool fingerExit;
    /// <summary>
    /// Direction of the previous tension sample, where true means toward smaller coordinates; a
    /// change of direction zeroes slideTensionL.
    /// </summary>
    private bool slideDirection;
    /// <summary>
    /// Hit points from one and two samples back, used by TensionX/TensionY for a three-sample
    /// average; both are reset to zero on release.
    /// </summary>
    private Vector3 oldPosition;
    private Vector3 ooldPosition;
    [SerializeField]
    private int reverse = 1;

    //当滑动的距离超过最小距离,才会触发
    [SerializeField]
    private float slideTriggerDistance = 0.05f;
    //惯性滑行衰减速度，越大位移越小
    [SerializeField]
    private float inertiaAttenuationSpeed = 0.7f;
    //移动范围
    [SerializeField]
    public float min;
    /// <summary>
    /// Both bounds are compared with movementTarget.localPosition on the drag axis, so they are in
    /// the parent's space.
    /// </summary>
    [SerializeField]
    public float max;

    /// <summary>
    /// Set once a touch has passed slideTriggerDistance and the controller has granted the axis;
    /// until then the target does not follow and no tension is sampled.
    /// </summary>
    private bool touchMoving;
    private bool nowSlideDirection;
    /// <summary>
    /// Divisor for the position average in TensionX/TensionY: 3, minus one for each empty history
    /// slot.
    /// </summary>
    private int mulriple;
    /// <summary>
    /// Id of the finger that owns the drag, or 99 for none. Only one finger drives the drag, and
    /// other fingers are ignored until it lifts.
    /// </summary>
    private int slideTouchIDMark = 99;
    //移动倍数，使手指移动多少，物体移动多少
    [SerializeField]
    private float slideMultiplier = 1;

    private Vector3 startSlideTouchPosition;
    private Vector3 nowSlideTouchPosition;
    [SerializeField]
    private LDragFastMove lDragFastMove;
    [SerializeField]
    private AudioClip sound;
    /// <summary>
    /// Inclusive range for nowIndex. Slot i sits at local coordinate -i * separationDistance, so
    /// slot 2 with spacing 5 is at -10.
    /// </summary>
    public int indexMin;
    public int indexMax;
    public int separationDistance;
    /// <summary>
    /// Swipe result inside FastMove: 0 for none, 1 and 2 horizontal, 3 and 4 vertical.
    /// </summary>
    int draggingDirection;
    /// <summary>
    /// Local position that LerpToFastMovePosition eases toward in FastMove mode. It starts at the
    /// target's Awake position, and only its drag-axis coordinate is rewritten later.
    /// </summary>
    Vector3 fastMovePosition;
    /// <summary>
    /// Slot nearest the target, recomputed in every Update by CalculateNowIndex after input
    /// handling.
    /// </summary>
    public int nowIndex;
    /// <summary>
    /// Slot at touch start; FastMove compares it with the slot at release to tell a short flick
    /// from a drag across slots.
    /// </summary>
    int startTouchIndex;
    private float fastMoveTriggerDistance = 0.05f;
    /// <summary>
    /// Last slot for which the change sound played.
    /// </summary>
    int oldIndex;
    [SerializeField]
    float lerpToCenterMinSlideTensionL = 0.05f;

    /// <summary>
    /// Starting slideTensionL that PlayDragTipsAnimation applies after its delay to imitate a
    /// swipe.
    /// </summary>
    public float tension;
    /// <summary>
    /// dragEffect as configured, saved in Awake so Restore can undo the switch made by
    /// PlayDragTipsAnimation.
    /// </summary>
    DragEffect originDragEffect;
    [SerializeField]
    float restoreTime;

    /// <summary>
    /// fingerExit starts true so an untouched target counts as released. fastMovePosition starts at
    /// the current local position so FastMove mode holds still until a release picks a slot.
    /// </summary>
    void Awake()
    {
        fingerExit = true;
        fastMovePosition = movementTarget.localPosition;
        originDragEffect = dragEffect;
    }
    /// <summary>
    /// Input handling runs before LateUpdate moves the target, so the movement uses this frame's
    /// hit point and flags, while nowIndex reflects where the target was left last frame.
    /// </summary>
    void Update()
    {
        if (dragDirection == DragDirection.Horizontal)
            Drag_Horizontal();
        else if (dragDirection == DragDirection.Vertical)
            Drag_Vertical();

        CalculateNowIndex();
    }

    /// <summary>
    /// 统一移动逻辑
    /// </summary>
    void LateUpdate()
    {
        if (dragDirection == DragDirection.Horizontal)
            SlideX();
        else if (dragDirection == DragDirection.Vertical)
            SlideY();
    }

    //横向拖拽逻辑
    void Drag_Horizontal()
    {
        // Every touch is examined, but only the finger recorded in slideTouchIDMark affects the
        // Moved and Ended handling.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.touches[i].phase == TouchPhase.Began)
            {
                // A new touch is claimed only while no finger owns the drag.
                if (slideTouchIDMark == 99)
                {
                    ray = cam.ScreenPointToRay(Input.touches[i].position);

                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        //记住第一个触摸此物体的手指ID
                        slideTouchIDMark = Input.touches[i].fingerId;
                        // Records the slot and point at touch start for FastMove. Clearing the
                        // tension and lowering fingerExit stops any coasting or gliding at once.
                        startTouchIndex = nowIndex;
                        startSlideTouchPosition = hit.point;
                        nowSlideTouchPosition = hit.point;
                        slideTensionL = 0;
                        fingerExit = false;
                        movementTargetPosition = movementTarget.position;
                        // Example: target x 3, hit x 1, reverse and multiplier 1 gives 2, so when
                        // the finger reaches 1.5 the target aims at 3.5.
                        slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
                    }
                }
            }
            else if (Input.touches[i].phase == TouchPhase.Moved)
            {
                if (Input.touches[i].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[i].position);

                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        if (!touchMoving)
                        {
                            // nowSlideTouchPosition is still the touch-down point here, so this
                            // measures total travel. A refusal by the controller is retried on
                            // later moves.
                            if (Mathf.Abs(nowSlideTouchPosition.x - hit.point.x) > slideTriggerDistance && lDragController && lDragController.RequestHorizontalDragging())
                            {
                                touchMoving = true;
                                movementTargetPosition = movementTarget.position;
                                // Recomputed at the moment following starts so the target does not
                                // jump by the distance the finger has already travelled.
                                slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
                            }
                        }

                        if (touchMoving)
                        {
                            // Tension is sampled before the history shifts, so TensionX gets the
                            // previous point as oldPos and the two points before it as history.
                            TensionX(nowSlideTouchPosition.x, hit.point.x);
                            ooldPosition = oldPosition;
                            oldPosition = nowSlideTouchPosition;
                            nowSlideTouchPosition = hit.point;
                        }
                    }
                }
            }
            else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
            {
                if (Input.touches[i].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[i].position);

                    // A final tension sample is taken at the release point when the ray still
                    // hits, so a flick keeps its speed for coasting.
                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        if (touchMoving)
                        {
                            TensionX(nowSlideTouchPosition.x, hit.point.x);
                        }
                    }
                    // Freeing the finger id and the controller flag lets a new touch, or the other
                    // axis, take over.
                    slideTouchIDMark = 99;
                    if (lDragController)
                        lDragController.isHorizontalDragging = false;
                    if (dragEffect == DragEffect.FastMove)
                    {
                        // Release does not update nowSlideTouchPosition, so the last Moved point
                        // serves as the end of the swipe.
                        FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
                    }

                    fingerExit = true;
                    touchMoving = false;
                    // With the history cleared, the next drag's first samples average over fewer
                    // points.
                    oldPosition = Vector3.zero;
                    ooldPosition = Vector3.zero;
                }
            }
        }
    }

    //计算移动方向和移动速率
    //横向滑动的力度计算方法，就是过去3帧的位置取平均值，然后减去这一帧的位置
    void TensionX(float oldPos, float newPosition)
    {
        // Equal old and new positions leave the direction false, the same as motion toward larger
        // values.
        nowSlideDirection = false;
        mulriple = 3;

        if (oldPos - newPosition < 0)
            nowSlideDirection = false;
        else if (oldPos - newPosition > 0)
            nowSlideDirection = true;

        // A reversal discards the built-up speed instead of averaging across the turn.
        if (nowSlideDirection != slideDirection)
        {
            slideDirection = nowSlideDirection;
            slideTensionL = 0;
        }
        //如果方向不变，则计算移动速率
        else
        {
            //多计算前几次的位置来取平均值
            if (ooldPosition.x == 0)
                mulriple--;
            if (oldPosition.x == 0)
                mulriple--;
            // Example: history 2.4 and 2.2, oldPos 2.0, new 1.7, multiplier 1 gives
            // (2.4+2.2+2.0)/3 − 1.7 = 0.5. With both history slots zero, the divisor is 1 and the
            // result is just oldPos − new.
            slideTensionL = ((ooldPosition.x + oldPosition.x + oldPos) / mulriple - newPosition) * slideMultiplier;
        }
    }

    //移动逻辑
    void SlideX()
    {
        //当手指离开屏幕
        if (fingerExit)
        {
            //是否为快速滑动模式
            if (dragEffect == DragEffect.FastMove)
            {
                //快速向当前位置滑
                LerpToFastMovePosition();
            }
            else
            {
                Vector3 _position = movementTarget.position;
                // Coasting step: tension 0.5, dt 0.02 and reverse 1 move the target 0.15 toward
                // smaller x this frame.
                _position.x -= slideTensionL * Time.deltaTime * 15 * reverse;
                movementTarget.position = _position;

                //保证不超出滑动条
                if (movementTarget.localPosition.x < min || movementTarget.localPosition.x > max)
                {
                    // Past a bound, the coast stops and the local coordinate covers 10×dt of the
                    // way back to the nearest bound each frame, which produces the rebound.
                    slideTensionL = 0;
                    _position = movementTarget.localPosition;
                    _position.x = Mathf.Lerp(_position.x, _position.x < min ? min : _position.x > max ? max : _position.x, Time.deltaTime * 10);
                    movementTarget.localPosition = _position;
                }
            }
        }
        //当手指没有离开屏幕时,且已经触发滑动,移动滑条
        else if (touchMoving)
        {
            //绑定手指位置的滑动
            if (dontOverStep)
            {
                Vector3 _position = movementTarget.position;
                // Follows the finger with a 10×dt lerp toward the scaled hit x plus slideDif; hit
                // is the point from this frame's last raycast in Update.
                _position.x = Mathf.Lerp(_position.x, hit.point.x * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = _position;

                _position = movementTarget.localPosition;
                // Clamping straight onto [min, max] means the held target never passes a bound.
                _position.x = _position.x < min ? min : _position.x > max ? max : _position.x;
                movementTarget.localPosition = _position;
            }
            else
            {
                Vector3 _position = movementTarget.position;
                // Here the held target may pass the bounds; it rebounds only after release,
                // through the fingerExit branch.
                _position.x = Mathf.Lerp(_position.x, hit.point.x * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = _position;
            }

        }


        //滑动模式为不带惯性模式，一松手即顿停,但超出边界会有弹回
        if (dragEffect == DragEffect.NoInertia)
        {
            // Runs whether or not a finger is down. At or past a bound, the tension is zeroed and
            // the coordinate is clamped hard. Otherwise the decay below applies: Mathf.Lerp with
            // fraction k·dt/|tension|, clamped to 1, removes k·dt of magnitude per frame. For
            // example, with k 0.7 and dt 0.02, a tension of 0.5 becomes 0.486 and reaches zero in
            // about 0.7 s.
            if (movementTarget.localPosition.x <= min || movementTarget.localPosition.x >= max)
            {
                slideTensionL = 0;
                Vector3 _position = movementTarget.localPosition;
                _position.x = _position.x < min ? min : _position.x > max ? max : _position.x;
                movementTarget.localPosition = _position;
            }
            else
            {
                //使惯性力逐渐变为零
                slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / (0 + Mathf.Abs(slideTensionL)));
            }
        }
        //滑动模式为带惯性模式
        else if (dragEffect == DragEffect.InertiaAndSpring)
        {
            //使惯性力逐渐变为零
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / (0 + Mathf.Abs(slideTensionL)));
        }
        //滑动模式为带惯性模式和回弹到中心模式
        else if (dragEffect == DragEffect.InertiaAndSpringAndCenter)
        {
            //使惯性力逐渐变为零
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / (0 + Mathf.Abs(slideTensionL)));

            // Once the finger is released and the speed is low, the tension is held at zero, so
            // LerpToCenter runs every frame and eases the target into the nowIndex slot.
            if (fingerExit && Mathf.Abs(slideTensionL) < lerpToCenterMinSlideTensionL)
            {
                slideTensionL = 0;
                LerpToCenter();
            }
        }
    }

    //纵向拖拽逻辑
    void Drag_Vertical()
    {
        // Same flow as Drag_Horizontal on the y coordinate, using the controller's vertical flag
        // and TensionY.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.touches[i].phase == TouchPhase.Began)
            {
                if (slideTouchIDMark == 99)
                {
                    ray = cam.ScreenPointToRay(Input.touches[i].position);

                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        //记住第一个触摸此物体的手指ID
                        slideTouchIDMark = Input.touches[i].fingerId;
                        startTouchIndex = nowIndex;
                        startSlideTouchPosition = hit.point;
                        nowSlideTouchPosition = hit.point;
                        slideTensionL = 0;
                        fingerExit = false;
                        movementTargetPosition = movementTarget.position;
                        slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
                    }
                }
            }
            else if (Input.touches[i].phase == TouchPhase.Moved)
            {
                if (Input.touches[i].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[i].position);

                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        if (!touchMoving)
                        {
                            if (Mathf.Abs(nowSlideTouchPosition.y - hit.point.y) > slideTriggerDistance && lDragController && lDragController.RequestVerticalDragging())
                            {
                                touchMoving = true;
                                movementTargetPosition = movementTarget.position;
                                slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
                            }
                        }

                        if (touchMoving)
                        {
                            TensionY(nowSlideTouchPosition.y, hit.point.y);
                            ooldPosition = oldPosition;
                            oldPosition = nowSlideTouchPosition;
                            nowSlideTouchPosition = hit.point;
                        }
                    }
                }
            }
            else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
            {
                if (Input.touches[i].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[i].position);

                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        if (touchMoving)
                        {
                            TensionY(nowSlideTouchPosition.y, hit.point.y);
                        }
                    }
                    // Releasing clears only the vertical controller flag.
                    slideTouchIDMark = 99;
                    if (lDragController)
                        lDragController.isVerticalDragging = false;
                    if (dragEffect == DragEffect.FastMove)
                    {
                        FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
                    }

                    fingerExit = true;
                    touchMoving = false;
                    oldPosition = Vector3.zero;
                    ooldPosition = Vector3.zero;
                }
            }
        }
    }

    //计算移动方向和移动速率
    //纵向滑动的力度计算方法，就是过去3帧的位置取平均值，然后减去这一帧的位置
    void TensionY(float oldPos,float newPosition)
    {
            // Mirror of TensionX on y, with the same averaging and the same reset on reversal.
            nowSlideDirection = false;
            mulriple = 3;

            if (oldPos - newPosition < 0)
                nowSlideDirection = false;
            else if (oldPos - newPosition > 0)
                nowSlideDirection = true;

            if (nowSlideDirection != slideDirection)
            {
                slideDirection = nowSlideDirection;
                slideTensionL = 0;
            }
            //如果方向不变，则计算移动速率
            else
            {
                //多计算前几次的位置来取平均值
                if (ooldPosition.y == 0)
                    mulriple--;
                if (oldPosition.y == 0)
                    mulriple--;
            slideTensionL = ((ooldPosition.y + oldPosition.y + oldPos) / mulriple - newPosition) * slideMultiplier;
            }
    }
    //移动逻辑
    void SlideY()
    {
        // Mirror of SlideX on y; the same mode rules and bounds apply to localPosition.y.
        if (fingerExit)
        {
            if (dragEffect == DragEffect.FastMove)
            {
                //快速向当前位置滑
                LerpToFastMovePosition();
            }
            else
            {
                Vector3 _position = movementTarget.position;
                _position.y -= slideTensionL * Time.deltaTime * 15 * reverse;
                movementTarget.position = _position;

                //保证不超出滑动条
                if (movementTarget.localPosition.y < min || movementTarget.localPosition.y > max)
                {
                    slideTensionL = 0;
                    _position = movementTarget.localPosition;
                    _position.y = Mathf.Lerp(_position.y, _position.y < min ? min : _position.y > max ? max : _position.y, Time.deltaTime * 10);
                    movementTarget.localPosition = _position;
                }
            }
        }
        //当手指没有离开屏幕时,且已经触发滑动,移动滑条
        else if (touchMoving)
        {
            //绑定手指位置的滑动
            if (dontOverStep)
            {
                Vector3 _position = movementTarget.position;
                _position.y = Mathf.Lerp(_position.y, hit.point.y * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = _position;

                _position = movementTarget.localPosition;
                _position.y = _position.y < min ? min : _position.y > max ? max : _position.y;
                movementTarget.localPosition = _position;
            }
            else
            {
                Vector3 _position = movementTarget.position;
                _position.y = Mathf.Lerp(_position.y, hit.point.y * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = _position;
            }

        }


        //滑动模式为不带惯性模式，一松手即顿停,但超出边界会有弹回
        if (dragEffect == DragEffect.NoInertia)
        {
            if (movementTarget.localPosition.y <= min || movementTarget.localPosition.y >= max)
            {
                slideTensionL = 0;
                Vector3 _position = movementTarget.localPosition;

                _position.y = _position.y < min ? min : _position.y > max ? max : _position.y;
                movementTarget.localPosition = _position;
            }
            else
            {
                //使惯性力逐渐变为零
                slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / (0 + Mathf.Abs(slideTensionL)));
            }
        }
        //滑动模式为带惯性模式
        else if (dragEffect == DragEffect.InertiaAndSpring)
        {
            //使惯性力逐渐变为零
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / (0 + Mathf.Abs(slideTensionL)));
        }
        //滑动模式为带惯性模式和回弹到中心模式
        else if (dragEffect == DragEffect.InertiaAndSpringAndCenter)
        {
            //使惯性力逐渐变为零
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / (0 + Mathf.Abs(slideTensionL)));

            if (fingerExit && Mathf.Abs(slideTensionL) < lerpToCenterMinSlideTensionL)
            {
                slideTensionL = 0;
                LerpToCenter();
            }
        }


    }

    /// <summary>
    /// Sets fastMovePosition on release. If the slot did not change during the touch and the swipe
    /// exceeded fastMoveTriggerDistance, it steps one slot in the swipe direction within
    /// indexMin..indexMax. Otherwise it targets the slot the target is nearest to. Only the
    /// drag-axis coordinate is rewritten.
    /// </summary>
    public void FastMove(int startIndex, int endIndex, Vector3 startTouchPosition, Vector3 endTouchPosition)
    {
        draggingDirection = 0;

        //快速滑动模式
        if (startIndex == endIndex)
        {
            //判断水平快速滑动
            if (dragDirection == DragDirection.Horizontal)
            {
                //快速滑动距离够长
                if (Mathf.Abs(startTouchPosition.x - endTouchPosition.x) > fastMoveTriggerDistance)
                {
                    //向左
                    if (nowSlideTouchPosition.x < startTouchPosition.x)
                        draggingDirection = 1;
                    //向右
                    else if (nowSlideTouchPosition.x > startTouchPosition.x)
                        draggingDirection = 2;
                }
            }
            //判断垂直
            else if (dragDirection == DragDirection.Vertical)
            {
                //快速滑动距离够长
                if (Mathf.Abs(startTouchPosition.y - endTouchPosition.y) > fastMoveTriggerDistance)
                {
                    //向下
                    if (nowSlideTouchPosition.y < startTouchPosition.y)
                        draggingDirection = 3;
                    //向上
                    else if (nowSlideTouchPosition.y > startTouchPosition.y)
                        draggingDirection = 4;
                }
            }


            if (draggingDirection == 1)
            {
                // A swipe toward smaller coordinates advances the index, because slots lie at
                // -index * separationDistance, and the index stays put at indexMax. Example: index
                // 1 with spacing 5 becomes index 2 with target x -10.
                nowIndex = nowIndex >= indexMax ? nowIndex : ++nowIndex;
                fastMovePosition.x = -nowIndex * separationDistance;
            }
            else if (draggingDirection == 2)
            {
                // A swipe toward larger coordinates steps back one slot, held at indexMin.
                nowIndex = nowIndex <= indexMin ? nowIndex : --nowIndex;
                fastMovePosition.x = -nowIndex * separationDistance;
            }
            else if (draggingDirection == 3)
            {
                nowIndex = nowIndex >= indexMax ? nowIndex : ++nowIndex;
                fastMovePosition.y = -nowIndex * separationDistance;
            }
            else if (draggingDirection == 4)
            {
                nowIndex = nowIndex <= indexMin ? nowIndex : --nowIndex;
                fastMovePosition.y = -nowIndex * separationDistance;
            }
        }
        //否则判断为随意起始位置
        else
        {
            if (dragDirection == DragDirection.Horizontal)
            {
                // The drag already crossed into another slot, so no extra step is taken.
                fastMovePosition.x = -nowIndex * separationDistance;
            }
            else if (dragDirection == DragDirection.Vertical)
            {
                fastMovePosition.y = -nowIndex * separationDistance;
            }
        }
    }

    public void LerpToFastMovePosition()
    {
        // Covers 10×dt of the remaining distance on all three local axes each frame, so the glide
        // slows as it nears the slot.
        movementTarget.localPosition = Vector3.Lerp(movementTarget.localPosition, fastMovePosition , Time.deltaTime * 10);
    }

    public void CalculateNowIndex()
    {
        // Example: local x -7.3 and spacing 5 give -7.3 / -5 = 1.46, which rounds to 1 and is then
        // clamped into indexMin..indexMax. The sound plays once per slot change, including changes
        // caused by SetNowIndex.
        nowIndex = Mathf.RoundToInt((dragDirection == DragDirection.Vertical ? movementTarget.localPosition.y : movementTarget.localPosition.x) / -separationDistance);
        nowIndex = nowIndex < indexMin ? indexMin : nowIndex > indexMax ? indexMax : nowIndex;

        if (nowIndex != oldIndex)
        {
            oldIndex = nowIndex;
            if (sound)
            {
                AudioSource.PlayClipAtPoint(sound, transform.position);
            }
        }
    }
    public void LerpToCenter()
    {
        // Eases only the drag axis toward the nowIndex slot at 5×dt per frame and keeps the other
        // two local coordinates.
        Vector3 _position = new Vector3(nowIndex * -separationDistance, movementTarget.localPosition.y, movementTarget.localPosition.z);
        if (dragDirection == DragDirection.Vertical)
            _position = new Vector3(movementTarget.localPosition.x, nowIndex * -separationDistance, movementTarget.localPosition.z);
        movementTarget.localPosition = Vector3.Lerp(movementTarget.localPosition, _position, Time.deltaTime * 5);
    }
    /// <summary>
    /// Mouse-button-0 version of the horizontal touch flow; with no finger ids, it responds to any
    /// press that hits the layer.
    /// </summary>
    void MouseDraw_Horizontal()
    {
        if (Input.GetMouseButtonDown(0))
        {

            ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                startTouchIndex = nowIndex;
                startSlideTouchPosition = hit.point;
                nowSlideTouchPosition = hit.point;

                slideTensionL = 0;
                fingerExit = false;
                movementTargetPosition = movementTarget.position;
                slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
            }
        }
        else if (Input.GetMouseButton(0))
        {

            ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (!touchMoving)
                {
                    if (Mathf.Abs(nowSlideTouchPosition.x - hit.point.x) > slideTriggerDistance && lDragController && lDragController.RequestHorizontalDragging())
                    {
                        touchMoving = true;
                        movementTargetPosition = movementTarget.position;
                        slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
                    }
                }

                if (touchMoving)
                {
                    TensionX(nowSlideTouchPosition.x, hit.point.x);
                    ooldPosition = oldPosition;
                    oldPosition = nowSlideTouchPosition;
                    nowSlideTouchPosition = hit.point;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (touchMoving)
                {
                    TensionX(nowSlideTouchPosition.x, hit.point.x);
                }
                if (lDragController)
                    lDragController.isHorizontalDragging = false;
            }
            if (dragEffect == DragEffect.FastMove)
            {
                FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
            }
            fingerExit = true;
            touchMoving = false;
            oldPosition = Vector3.zero;
            ooldPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Mouse-button-0 version of the vertical touch flow.
    /// </summary>
    void MouseDraw_Vertical()
    {
        if (Input.GetMouseButtonDown(0))
        {

            ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                startTouchIndex = nowIndex;
                startSlideTouchPosition = hit.point;
                nowSlideTouchPosition = hit.point;

                slideTensionL = 0;
                fingerExit = false;
                movementTargetPosition = movementTarget.position;
                slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
            }
        }
        else if (Input.GetMouseButton(0))
        {

            ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (!touchMoving)
                {
                    if (Mathf.Abs(nowSlideTouchPosition.y - hit.point.y) > slideTriggerDistance && lDragController && lDragController.RequestVerticalDragging())
                    {
                        touchMoving = true;
                        movementTargetPosition = movementTarget.position;
                        slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
                    }
                }

                if (touchMoving)
                {
                    TensionY(nowSlideTouchPosition.y, hit.point.y);
                    ooldPosition = oldPosition;
                    oldPosition = nowSlideTouchPosition;
                    nowSlideTouchPosition = hit.point;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (touchMoving)
                {
                    TensionY(nowSlideTouchPosition.y, hit.point.y);
                }

                slideTouchIDMark = 99;
                if (lDragController)
                    lDragController.isVerticalDragging = false;


            }
            if (dragEffect == DragEffect.FastMove)
            {
                FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
            }
            fingerExit = true;
            touchMoving = false;
            oldPosition = Vector3.zero;
            ooldPosition = Vector3.zero;
        }
    }


    /// <summary>
    /// Places the target exactly in a slot without easing and zeroes the other two local
    /// coordinates. fastMovePosition is moved too, so FastMove mode does not glide back. Example:
    /// index 3, spacing 5, horizontal gives (-15, 0, 0).
    /// </summary>
    public void SetNowIndex(int index)
    {
        switch (dragDirection)
        {
            case DragDirection.Horizontal:
                movementTarget.localPosition = new Vector3(index * -separationDistance, 0, 0);
                fastMovePosition.x = -index * separationDistance;
                break;

            case DragDirection.Vertical:
                movementTarget.localPosition = new Vector3(0, index * -separationDistance, 0);
                fastMovePosition.y = -index * separationDistance;
                break;
        }

        nowIndex = index;
    }

    /// <summary>
    /// Offsets the target by 0.49 of a slot spacing: for spacing 5 that is -2.45, which
    /// CalculateNowIndex rounds (0.49) back to slot 0.
    /// </summary>
    public void DragTips()
    {
        if (dragDirection == DragDirection.Horizontal)
        {
            movementTarget.localPosition = new Vector3(-separationDistance * 0.49f, 0, 0);
        }
        else if (dragDirection == DragDirection.Vertical)
        {
            movementTarget.localPosition = new Vector3(0, -separationDistance * 0.49f, 0);
        }
    }

    /// <summary>
    /// Coroutine to run with StartCoroutine. It puts the target in slot 0 under center-snapping
    /// mode, waits delay seconds, then gives slideTensionL the tension value, so SlideX coasts the
    /// target and eases it back to slot 0 once it slows. Restore is rescheduled, not stacked, on
    /// repeated calls.
    /// </summary>
    public IEnumerator PlayDragTipsAnimation(float delay)
    {
        dragEffect = DragEffect.InertiaAndSpringAndCenter;
        SetNowIndex(0);

        yield return new WaitForSeconds(delay);

        slideTensionL = tension;

        CancelInvoke("Restore");
        Invoke("Restore", restoreTime);
    }

    /// <summary>
    /// Brings back the configured dragEffect and stops any remaining coast.
    /// </summary>
    void Restore()
    {
        dragEffect = originDragEffect;
        slideTensionL = 0;
    }
}
