/*
 * Pans a menu camera sideways in one of two modes chosen by moveSmoothly. The first is a free
 * finger drag with an inertial glide, clamped between cameraOffsetLEFT and cameraOffsetRIGHT at
 * the fixed height camYPos. The second steps between slots placed at camPosPoint × cameraStep,
 * driven by swipes or by calls from other code. Update runs the chosen mode only when no shake is
 * active, the intro is off and the skin panel is closed. Shake offsets are chosen in Update and
 * applied in LateUpdate, which keeps the unshaken point in cameraPreShake so that offsets never
 * pile up. A press that starts over UI sets uitouched, which blocks camera input until that touch
 * or click ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using System;

public class CameraMovementMenu : MonoBehaviour
{
    Idle_UI idle_UI;
    private Vector3 cameraStartPoint, cameraEndPoint;
    public float cameraOffsetLEFT, cameraOffsetRIGHT; // ограничения для прокрутки камеры влево вправо
    private float cameraDistance; // дистанция положения камеры
    private bool cameraMoving;
    private bool touchMoved;
    private bool canTouch;
    /// <summary>
    /// Set when a press starts over UI. It blocks camera input for that gesture and is cleared only
    /// when a single touch ends or the mouse button is released.
    /// </summary>
    private bool uitouched;
    private Vector2 lastWorldPosition, lastCameraPosition, lastTouchPosition;

    private Vector3 worldPoint;
    private Vector2 touchPosition, newTouchPosition;
    private Collider2D hit;


    public delegate void ClickDetection(Collider2D hit, bool canTouch);
    public static event ClickDetection OnClick; // событие для обработки нажатий на объекты

    public delegate void TouchDetection(Touch touch, Collider2D hit, bool touchMoved, bool canTouch);
    public static event TouchDetection OnTouch;

    /// <summary>
    /// instantMove makes Update slide the camera to instantPos at instantSpeed units per second,
    /// and it clears itself on arrival. introActive pauses movement and shake output.
    /// skinPanelOpened pauses Update and cancels any glide.
    /// </summary>
    public bool instantMove, introActive, skinPanelOpened;
    public Vector2 instantPos;
    [SerializeField]
    private float instantSpeed;

    public float camYPos;


    /// <summary>
    /// Set in Awake, so Instance reads null before any Awake, and with several instances the last
    /// one to wake wins.
    /// </summary>
    private static CameraMovementMenu instance = null;
    public static CameraMovementMenu Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        idle_UI = Idle_UI.Instance;

        // Seeds the rest point so that the first Update, which copies it into Position, does not
        // start from the origin.
        cameraPreShake = transform.position;
        // Integer division: a 1080-pixel-wide screen gives 21, not 21.6.
        minMoveDistance = Screen.width / 50;

        // Snaps to the bunny only when one is assigned; otherwise the camera keeps its scene
        // position.
        if (bunny != null)
        {
            CameraMovementInstant();
        }
    }

    float lastBackButton = 0;
    /// <summary>
    /// Quits on a second Escape press (the Android back key in Unity) within 2 seconds of the
    /// first; a lone press only records its time.
    /// </summary>
    private void CheckBackExit()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Time.time - lastBackButton < 2)
            {
                Application.Quit();
            }
            else
            {
                lastBackButton = Time.time;
            }
        }
    }

    bool _underInertia = false;

    bool moveByButton;

    float _time = 0f;
    public float SmoothTime;
    public float swipeSpeed;

    private Vector3 cam_startPos, cam_endPos, cam_offset;
    private Vector3 cam_velocity;

    Vector2 endPos_button;

    public GameObject bunny;
    public int camPosPoint;

    private void Update()
    {
        // While the skin panel is open nothing moves, and the else branch drops any glide, so
        // closing the panel does not resume an old fling.
        if (!skinPanelOpened)
        {
            // Undoes last frame's shake offset on the working position before a new offset is
            // picked; LateUpdate adds the offset to this value.
            Position = cameraPreShake;

            if (shakeTimer > 0)
            {
                // Picks a new offset only on frames that cross a 0.01 s boundary, so at 200 fps
                // about every other frame reuses the previous offset.
                if (OnInterval(0.01f))
                {
                    int shakeAmplitude = 2;
                    if (shakeDirection == Vector2.zero)
                    {
                        // Range(0, 5) gives 0..4, so each axis gets a whole offset from -2 to 2.
                        shakeVector.x = -shakeAmplitude + UnityEngine.Random.Range(0, shakeAmplitude * 2 + 1);
                        shakeVector.y = -shakeAmplitude + UnityEngine.Random.Range(0, shakeAmplitude * 2 + 1);
                    }
                    else
                    {
                        // Flips between 1 and -1 on each tick, starting at 1.
                        if (lastDirectionalShake == 0)
                        {
                            lastDirectionalShake = 1;
                        }
                        else
                        {
                            lastDirectionalShake *= -1;
                        }
                    }
                }
                shakeTimer -= Time.deltaTime;
            }
            else
            {
                shakeVector = Vector2.zero;
            }


            // Input movement is held off during a shake, so drag steps never mix with the shaken
            // position that LateUpdate writes.
            if (shakeTimer <= 0 && !introActive)
            {
                if (moveSmoothly)
                {
                    CameraMovementTouch();

                    if (instantMove)
                    {
                        MoveCameraInstantlyToPoint();
                        // An exact comparison works here because MoveTowards lands on the target
                        // instead of only approaching it.
                        if ((Vector2)transform.position == instantPos)
                        {
                            instantMove = false;
                        }
                    }
                }
                else
                {
                    if (moveByButton)
                    {
                        CameraMoveToPoint();
                        // Lerp only approaches the target, so the move is ended within 0.1 units
                        // rather than on exact equality.
                        if (Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(endPos_button.x, endPos_button.y)) < 0.1f)
                        {
                            moveByButton = false;
                        }
                    }

                    CameraMovementTouchWithStick();
                }
            }
        }
        else
        {
            _underInertia = false;
            _time = 0;
        }

    }



    Vector2 Position;
    Vector2 cameraPreShake;


    Vector2 shakeDirection, shakeVector;

    int lastDirectionalShake;
    float shakeTimer;
    /// <summary>
    /// Extends a running shake but never shortens it: with 0.3 s left, Shake(0.2) keeps 0.3. It
    /// also switches back to random, non-directional offsets.
    /// </summary>
    public void Shake(float time)
    {
        shakeDirection = Vector2.zero;
        shakeTimer = Mathf.Max(shakeTimer, time);
    }
    public void StopShake()
    {
        shakeTimer = 0;
    }
    /// <summary>
    /// True on the frame when time crosses a multiple of interval. With interval 0.01, a frame from
    /// 1.004 to 1.012 gives 100 &lt; 101, so true; a frame from 1.012 to 1.018 gives 101 &lt; 101,
    /// so false.
    /// </summary>
    public bool OnInterval(float interval)
    {
        return (int)((Time.time - Time.deltaTime) / interval) < (int)(Time.time / interval);
    }

    private void LateUpdate()
    {

        if (!introActive)
        {
            // Stores the position before the offset is added, so Update can restore it next frame.
            // Without a shake the movement methods have set the transform, so it is the rest point.
            if (shakeTimer <= 0)
            {
                Position = transform.position;
            }
            cameraPreShake = Position;

            // The offset holds whole units from -2 to 2, and flooring snaps the result down: 10.7
            // + 2 = 12.7 becomes 12.
            Position += shakeVector;

            Position = new Vector2(Mathf.Floor(Position.x), Mathf.Floor(Position.y));

            // Written only while shaking. Otherwise the movement methods have already placed the
            // camera, and writing the floored value would drop their fractional steps.
            if (shakeTimer > 0)
            {
                transform.position = new Vector3(Position.x, Position.y, -10);
            }
        }

    }



    void CameraMovementInstant()
    {
        // The clamp means a bunny beyond the scroll limits leaves the camera at the nearest limit.
        this.transform.position = new Vector3(Mathf.Clamp(bunny.transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT), camYPos, -10f);
    }

    int temp_M_XOffset;

    private Vector3 touchOnePrev, touchOne, touchTwoPrev, touchTwo;
    private bool zooming;
    private int touches;
    public bool moveSmoothly = true;
    private float minMoveDistance;
    public float orthoZoomSpeed = 1f;
    public float cameraMinSize = 274f;
    public float cameraMaxSize = 640.16f;

    void CameraMoveToPoint()
    {
        // Closes a fixed share of the remaining gap each frame. With swipeSpeed 5 and a 0.02 s
        // frame, 10% of the distance is covered, so the move slows as it nears the target.
        transform.position = Vector3.Lerp(transform.position, new Vector3(endPos_button.x, endPos_button.y, -10), Time.deltaTime * swipeSpeed);
    }

    public float cameraStep = 150;
    /// <summary>
    /// Moves one slot left or right, kept within -3..3. With cameraStep 150 and camPosPoint 2, a
    /// right step targets x 450, and further right steps are ignored. The y is taken from the main
    /// camera, so height is kept.
    /// </summary>
    public void StartMoveToPoint(bool _left)
    {
        if (_left && camPosPoint > -3)
        {
            camPosPoint--;
            endPos_button = new Vector2(camPosPoint * cameraStep, Camera.main.transform.position.y);
            moveByButton = true;
        }
        if (!_left && camPosPoint < 3)
        {
            camPosPoint++;
            endPos_button = new Vector2(camPosPoint * cameraStep, Camera.main.transform.position.y);
            moveByButton = true;
        }
    }

    /// <summary>
    /// Takes the slot as given, without the -3..3 bounds that StartMoveToPoint keeps.
    /// </summary>
    public void StartMoveToExactPoint(int point)
    {
        camPosPoint = point;
        endPos_button = new Vector2(camPosPoint * cameraStep, Camera.main.transform.position.y);
        moveByButton = true;
    }

    private void CameraMovementTouch()
    {
        // Glide phase: repeats the last drag step and shrinks it by a Lerp factor that grows with
        // _time, until _time passes SmoothTime. At _time 0.25 the step keeps 75% of its size for
        // the next frame.
        if (_underInertia && _time <= SmoothTime)
        {
            transform.position += new Vector3(cam_velocity.x, 0, 0);
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT), camYPos, -10f);
            cam_velocity = Vector3.Lerp(cam_velocity, Vector3.zero, _time);
            _time += Time.smoothDeltaTime;
        }
        else
        {
            _underInertia = false;
            _time = 0;
        }


        Touch[] touches = Input.touches;
        // Any finger over UI marks the whole gesture as UI, even when several fingers are down.
        foreach (Touch t in touches)
        {
            int id = t.fingerId;
            if (EventSystem.current.IsPointerOverGameObject(id))
            {
                uitouched = true;
            }
        }

        // Drags only with exactly one finger; two or more leave the camera still.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (!uitouched)
            {
                if (touch.phase == TouchPhase.Began)
                {
                    // On touch screens Input.mousePosition follows the first touch. The start
                    // point is kept for the whole drag.
                    cam_startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    _underInertia = false;
                }
                if (touch.phase == TouchPhase.Moved)
                {
                    cam_endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // The end point is converted through a camera that has already moved. So if
                    // the finger stays still, end equals start on the next frame, and the grabbed
                    // world point stays under the finger.
                    cam_velocity = (cam_startPos - cam_endPos);
                    if (Vector2.Distance(cam_startPos, cam_endPos) >= 1f)
                    {
                        transform.position += new Vector3(cam_velocity.x, 0, 0);
                        transform.position = new Vector3(Mathf.Clamp(transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT), camYPos, -10f);
                    }
                }
                if (touch.phase == TouchPhase.Ended)
                {
                    // A drag of at least 1 unit hands its last step to the glide phase above.
                    if (Vector2.Distance(cam_startPos, cam_endPos) >= 1f)
                    {
                        _underInertia = true;
                    }
                }
            }

            // Cleared on release even for a UI gesture, so the next touch is judged afresh.
            if (touch.phase == TouchPhase.Ended)
                uitouched = false;
        }
    }


    /// <summary>
    /// Mouse version of the touch drag, with the same glide, grab and 1-unit rules; the left button
    /// stands in for the single touch.
    /// </summary>
    private void CameraMovementMouse()
    {
        if (_underInertia && _time <= SmoothTime)
        {
            transform.position += new Vector3(cam_velocity.x, 0, 0);
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT), camYPos, -10f);
            cam_velocity = Vector3.Lerp(cam_velocity, Vector3.zero, _time);
            _time += Time.smoothDeltaTime;
        }
        else
        {
            _underInertia = false;
            _time = 0;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                uitouched = true;
            }
        }

        if (!uitouched)
        {
            if (Input.GetMouseButtonDown(0))
            {
                cam_startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                _underInertia = false;
            }
            if (Input.GetMouseButton(0))
            {
                cam_endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                cam_velocity = (cam_startPos - cam_endPos);
                if (Vector2.Distance(cam_startPos, cam_endPos) >= 1f)
                {
                    transform.position += new Vector3(cam_velocity.x, 0, 0);
                    transform.position = new Vector3(Mathf.Clamp(transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT), camYPos, -10f);
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (Vector2.Distance(cam_startPos, cam_endPos) >= 1f)
                {
                    _underInertia = true;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
            uitouched = false;
    }

    private void MoveCameraInstantlyToPoint()
    {
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(instantPos.x, instantPos.y, -10f), instantSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Turns a single-finger swipe into one slot step. Horizontal travel over 15 world units
    /// between press and release moves the camera one slot. Dragging right (start.x below end.x)
    /// steps left, as if pulling the scene.
    /// </summary>
    private void CameraMovementTouchWithStick()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                if (IsPointerOverUIObject())
                {
                    uitouched = true;
                }
                if (!uitouched)
                {
                    cam_startPos = Camera.main.ScreenToWorldPoint(touch.position);
                }
            }

            if (touch.phase == TouchPhase.Ended)
            {
                if (!uitouched)
                {
                    cam_endPos = Camera.main.ScreenToWorldPoint(touch.position);

                    if (Vector2.Distance(new Vector2(cam_startPos.x, 0), new Vector2(cam_endPos.x, 0)) > 15)
                    {
                        if (cam_startPos.x < cam_endPos.x)
                        {
                            StartMoveToPoint(true);
                        }
                        else
                        {
                            StartMoveToPoint(false);
                        }
                    }
                }
                // Cleared at every release, so a press on UI never blocks the next swipe.
                uitouched = false;
            }


        }

    }

    /// <summary>
    /// Mouse version of the swipe step; the threshold here is 5 world units instead of 15.
    /// </summary>
    private void CameraMovementMouseWithStick()
    {

        if (Input.GetMouseButtonDown(0))
        {
            if (IsPointerOverUIObject())
            {
                uitouched = true;
            }
        }

        if (!uitouched)
        {
            if (Input.GetMouseButtonDown(0))
            {
                cam_startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0))
            {
                cam_endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (Vector2.Distance(new Vector2(cam_startPos.x, 0), new Vector2(cam_endPos.x, 0)) > 5)
                {
                    if (cam_startPos.x < cam_endPos.x)
                    {
                        StartMoveToPoint(true);
                    }
                    else
                    {
                        StartMoveToPoint(false);
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
            uitouched = false;
    }

    /// <summary>
    /// True when any registered raycaster hits something at the pointer position; on touch screens
    /// this position follows the first touch.
    /// </summary>
    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }


}
