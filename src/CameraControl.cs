/*
 * Orbits and zooms the main camera around its parent object, and turns taps or clicks into planet
 * selection and move orders for a player. Start runs one input loop, for touch or mouse depending
 * on platform. That loop starts gesture coroutines that set doinGesture while they run, so the
 * loop ignores new input until they finish. Swipe and Pinch only write the targets nextRot and
 * nextPos, and LateUpdate eases the parent's rotation and the camera's local position toward them
 * each frame. The four can* flags gate each action; Awake clears them all, and while all four are
 * off the view spins slowly until TurnOnControl runs.
 */
using System.Collections;
using UnityEngine;

public class CameraControl : MonoBehaviour {
    /// <summary>
    /// Multiplies each swipe delta before it becomes degrees of rotation.
    /// </summary>
    public float speedMod = 2.0f;
    public float smoothSpeed = 5.0f;
    /// <summary>
    /// Seconds a single press may last and still count as a tap; a longer hold becomes a pan.
    /// </summary>
    public float panTime = 0.5f;
    /// <summary>
    /// Touch travel in pixels, given for a 640-pixel-wide screen, past which a one-finger touch
    /// counts as a swipe; SetVariables rescales it to the real width.
    /// </summary>
    public float deltaMove = 3.0f;
	/// <summary>
	/// Largest pitch in degrees, on either side of level, that Swipe lets the parent reach.
	/// </summary>
	public float maxAngle = 25.0f;
    /// <summary>
    /// The camera sits on the negative local z axis, so Pinch keeps z between -maxZoom and
    /// -minZoom.
    /// </summary>
    public float minZoom = 20.0f;
    public float maxZoom = 100.0f;
    public float zoomValue = 8.0f;
    /// <summary>
    /// Extra distance SetCameraLook adds beyond the looked-at point.
    /// </summary>
    public float syncZoom = 20.0f;
    /// <summary>
    /// Degrees per second of the idle spin while every control is off.
    /// </summary>
    public float rotateSpeed = 10.0f;
    /// <summary>
    /// Seconds after a tap during which a second press counts as a double click.
    /// </summary>
    public float doubleClickT = 0.2f;

    /// <summary>
    /// Positions shared by the input loops: curPos and prevPos give per-frame deltas, and startPos
    /// anchors the swipe threshold test.
    /// </summary>
    Vector2 startPos = Vector2.zero;
    Vector2 prevPos = Vector2.zero;
    Vector2 curPos = Vector2.zero;
    Vector2 deltaPos = Vector2.zero;
    /// <summary>
    /// Target local position and rotation that LateUpdate eases toward.
    /// </summary>
    Vector3 nextPos = Vector3.zero;
    float setMaxAngle;
    Quaternion nextRot;
    /// <summary>
    /// Set when a drag begins so its first delta is measured from the current point; shared by
    /// MouseControl, MobileControl and SwipeControl.
    /// </summary>
    bool firstRun = true;
    public Player myPlayer;

    public bool canSwipe = true;
    public bool canPinch = true;
    public bool canSelect = true;
    public bool canSend = true;

    /// <summary>
    /// Screen width divided by 640, set once in SetVariables.
    /// </summary>
    float scale;

    Camera SelectedCamera;
    GameObject CamParent;
    /// <summary>
    /// True while a gesture coroutine owns input; both input loops skip their checks while it is
    /// set.
    /// </summary>
    bool doinGesture;
    private void Awake()
    {
        // LoadElements must run first because SetVariables reads the camera and its parent;
        // controls start disabled.
        LoadElements();
        SetVariables();
        TurnOffControl();
    }
    // Use this for initialization
    void Start () {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.WP8Player ||
            Application.platform == RuntimePlatform.BB10Player)
        {
            StartCoroutine(MobileControl());
        }
        else
        {
            StartCoroutine(MouseControl());
        }
    }

    //Aktualizacja wartości w klatce
    void LateUpdate()
    {
        // Roll is forced to zero so the slerp never tilts the horizon.
        if (nextRot.eulerAngles.z != 0)
        {
            nextRot = Quaternion.Euler(nextRot.eulerAngles.x, nextRot.eulerAngles.y, 0);
        }
        // Each frame covers deltaTime*smoothSpeed of the remaining gap, e.g. at 60 fps with
        // smoothSpeed 5 about 8% of it.
        CamParent.transform.rotation = Quaternion.Slerp(CamParent.transform.rotation, nextRot, Time.deltaTime * smoothSpeed);
        SelectedCamera.transform.localPosition = Vector3.Lerp(SelectedCamera.transform.localPosition, nextPos, Time.deltaTime * smoothSpeed);
        // With every control off, the view orbits at rotateSpeed degrees per second and is pulled
        // to z -50.
        if (canSwipe == false && canPinch == false && canSelect == false && canSend == false)
        {
            nextRot = Quaternion.Euler(nextRot.eulerAngles.x, nextRot.eulerAngles.y + rotateSpeed * Time.smoothDeltaTime, 0);
            nextPos = new Vector3(nextPos.x, nextPos.y, -50.0f);
        }
    }

    void LoadElements()
    {
        // Requires a main camera that has a parent; the parent rotates, while the camera only
        // moves along its local axes.
        SelectedCamera = Camera.main;
        CamParent = SelectedCamera.transform.parent.gameObject ;

    }

    void SetVariables()
    {
        // With a 640 reference width, a 1280-pixel screen gives scale 2, so deltaMove 3 becomes 6
        // and smoothSpeed 5 becomes 2.5.
        scale = Screen.width / 640.0f;
        deltaMove *= scale;
        smoothSpeed /= scale;

        // Targets start at the current pose, so LateUpdate moves nothing until input arrives.
        nextPos = SelectedCamera.transform.localPosition;
        nextRot = CamParent.transform.rotation;
    }

    void Click()
    {
        if (canSelect == true)
        {
            // Casts up to 1500 units; only a hit tagged as a planet is handed to the player as a
            // selection.
            Ray ray = SelectedCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1500.0f))
            {
                Debug.DrawLine(ray.origin, hit.point);
                if (hit.transform.tag == Helper.TagsEnum.Planet.ToString())
                {
                    myPlayer.AddSelectedPlanet(hit.transform.gameObject);
                }
            }
        }
    }

    void DoubleClick()
    {
        if (canSend == true)
        {
            Ray ray = SelectedCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1500.0f))
            {
                Debug.DrawLine(ray.origin, hit.point);
                // With a selection, a hit on a planet or black hole becomes the move target, while
                // a hit on anything else does nothing.
                if (myPlayer.selectedPlanet.Count > 0)
                {
                    if (hit.transform.tag == Helper.TagsEnum.Planet.ToString()
                        || hit.transform.tag == Helper.TagsEnum.BlackHole.ToString())
                    {
                        myPlayer.planetToMove = hit.transform.gameObject;
                    }
                }
            }
            else
            {
                // A ray that hits nothing clears the selection.
                myPlayer.RemoveSelectionFromPlanets();
            }
        }
    }

    void Swipe(Vector2 pos)
    {
        if (canSwipe == true)
        {
            pos *= speedMod;

            // Starts from the parent's current angles rather than the previous target; screen y
            // drives pitch and negated screen x drives yaw.
            float nextX = CamParent.transform.eulerAngles.x;
            float nextY = CamParent.transform.eulerAngles.y;
            Vector2 nextDelta = new Vector2(pos.y, -pos.x);
            // Pending yaw between the current and target rotation, wrapped to -180..180, narrows
            // this step's range, e.g. 30 pending allows -120..120.
            float currAngle = Clamp360(Mathf.DeltaAngle(nextY, nextRot.eulerAngles.y)); //Aktualny kąt z aktualnej prognozy obrotu
            nextDelta.y = ClampAngle(nextDelta.y, -150 + currAngle, 150 - currAngle);
            //Angle X
            if (nextX + nextDelta.x > maxAngle && nextX < 90)
            {
                if (nextDelta.x >= 0)
                {
                    if (nextX > maxAngle)
                    {
                        // Already past the limit, so further growth stops; a step back toward
                        // level passes unchanged.
                        nextDelta.x = 0;
                    }
                    else
                    {
                        // With maxAngle 25, at x 20 a step of 10 becomes 5 and lands on 25.
                        nextDelta.x = maxAngle - nextX;
                    }
                }

            }
            else if (nextX + nextDelta.x < 360 - maxAngle && nextX >= 270)
            {
                if (nextDelta.x <= 0)
                {
                    if (nextX < 360 - maxAngle)
                    {
                        nextDelta.x = 0;
                    }
                    else
                    {
                        // Mirror case: at x 340 a step of -10 becomes -5 and lands on 335.
                        nextDelta.x = 360 - maxAngle - nextX;
                    }
                } 
            }
            //Angle Y
			
            float pitch = nextX + nextDelta.x;
            float yaw = nextY + nextDelta.y;
            nextRot = Quaternion.Euler(pitch, yaw, 0);
        }
    }

    void Pinch(float zoom)
    {
        if (canPinch == true)
        {
            float nextZ;
            // Positive zoom moves the camera toward the parent and negative moves it away,
            // measured from the current z. For example, with minZoom 20 at z -25, a step of 8
            // stops at -20.
            if (zoom > 0 && SelectedCamera.transform.localPosition.z < (-minZoom))
            {
                if (SelectedCamera.transform.localPosition.z + zoom < (-minZoom))
                {
                    nextZ = SelectedCamera.transform.localPosition.z + zoom;
                }
                else
                {
                    nextZ = -minZoom;
                }
                nextPos = new Vector3(SelectedCamera.transform.localPosition.x, SelectedCamera.transform.localPosition.y, nextZ);
            }
            if (zoom < 0 && SelectedCamera.transform.localPosition.z > -maxZoom)
            {
                if (SelectedCamera.transform.localPosition.z + zoom > -maxZoom)
                {
                    nextZ = SelectedCamera.transform.localPosition.z + zoom;
                }
                else
                {
                    nextZ = -maxZoom;
                }
                nextPos = new Vector3(SelectedCamera.transform.localPosition.x, SelectedCamera.transform.localPosition.y, nextZ);
            }
        }
    }

    /// <summary>
    /// Runs forever. A left press is timed to tell a tap from a pan, a right drag orbits, and the
    /// scroll wheel zooms by zoomValue.
    /// </summary>
    IEnumerator MouseControl()
    {
        while (true)
        {
            if (doinGesture == false)
            {
                if (Input.GetMouseButton(0))
                {
                    float startT = Time.timeSinceLevelLoad;
                    float currT = startT;
                    // Waits frame by frame until the button is released or panTime passes; the
                    // loop does nothing else meanwhile.
                    do
                    {
                        currT = Time.timeSinceLevelLoad;
                        yield return null;
                    } while ((currT - startT) < panTime && Input.GetMouseButton(0));
                    float deltaT = currT - startT;
                    if (deltaT < panTime)
                    {
                        StartCoroutine(DoubleClickControl());
                    }
                    else
                    {
                        StartCoroutine(PanControl());
                    }
                }
                if (Input.GetMouseButton(1))
                {
                    // The first frame of a right drag seeds curPos, so its delta is zero.
                    if (firstRun == true)
                    {
                        curPos = Input.mousePosition;
                        firstRun = false;
                    }
                    prevPos = curPos;
                    curPos = Input.mousePosition;
                    // Moving the mouse 20 pixels right gives x -1, which after speedMod 2 becomes
                    // a yaw change of +2.
                    deltaPos = (prevPos - curPos) * (0.05f);
                    Swipe(deltaPos);
                }
                else
                {
                    firstRun = true;
                }
                if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    Pinch(zoomValue);
                }
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    Pinch(-zoomValue);
                }   
            }
            yield return null;
        }
    }

    IEnumerator MobileControl()
    {
        bool swipe = false;
        while (true)
        {
            if (doinGesture == false)
            {
                // One finger is watched until it moves past deltaMove from where it landed, lifts,
                // or panTime passes; the outcome picks swipe, tap or pan.
                if (Input.touchCount == 1)
                {
                    swipe = false;
                    float startT = Time.timeSinceLevelLoad;
                    float currT = startT;
                    do
                    {
                        if (firstRun == true)
                        {
                            startPos = Input.GetTouch(0).position;
                            firstRun = false;
                        }
                        curPos = Input.GetTouch(0).position;
                        deltaPos = curPos - startPos;
                        // Either axis passing deltaMove counts as a swipe, so a straight
                        // horizontal or vertical drag orbits too.
                        if (Mathf.Abs(deltaPos.x) > deltaMove || Mathf.Abs(deltaPos.y) > deltaMove)
                        {
                            swipe = true;
                        }
                        currT = Time.timeSinceLevelLoad;
                        yield return null;
                    } while ((currT - startT) < panTime && swipe == false && Input.touchCount == 1);
                    float deltaT = currT - startT;
                    if (swipe == false)
                    {
                        if (deltaT < panTime)
                        {
                            StartCoroutine(DoubleClickControl());
                        }
                        else
                        {
                            StartCoroutine(PanControl());
                        }
                    }
                    else
                    {
                        StartCoroutine(SwipeControl());
                    }
                    // Reset so the next one-finger touch re-seeds startPos.
                    firstRun = true;
                }
                if (Input.touchCount == 2)
                {
                    StartCoroutine(PinchControl());
                }
            }
            yield return null;
        }
    }

    IEnumerator PanControl()
    {
        // Holds input while one touch or the left button stays down; each frame only draws the ray
        // hit in the editor, so the camera does not move.
        doinGesture = true;
        while (Input.touchCount == 1 || Input.GetMouseButton(0))
        {
            Ray ray = SelectedCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                Debug.DrawLine(ray.origin, hit.point);
            }
            yield return null;
        }
        doinGesture = false;
    }

    IEnumerator SwipeControl()
    {
        doinGesture = true;
        while (Input.touchCount == 1)
        {
            // Same 0.05 scaling as the right drag, but only on frames reporting Moved; any other
            // phase resets firstRun so the next movement starts fresh.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (firstRun == true)
                {
                    curPos = Input.GetTouch(0).position;
                    firstRun = false;
                }
                prevPos = curPos;
                curPos = Input.GetTouch(0).position;
                deltaPos = (prevPos - curPos) * (0.05f);
                Swipe(deltaPos);
            }
            else
            {
                firstRun = true;
            }
            yield return null;
        }
        doinGesture = false;
    }

    IEnumerator PinchControl()
    {
        float touchDelta = 0.0f;
        Vector2 prevDist = new Vector2(0, 0);
        Vector2 curDist = new Vector2(0, 0);
        doinGesture = true;
        while (Input.touchCount == 2)
        {
            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;
                    // The previous finger gap is rebuilt by subtracting each touch's
                    // deltaPosition, so the change in gap length becomes the zoom step.
                    prevDist = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
                    touchDelta = curDist.magnitude - prevDist.magnitude;
                    // Fingers spreading 10 pixels on a 1280-wide screen give 10 / 2 * 2 = 10 units
                    // toward the parent; a zero change calls nothing.
                    touchDelta /= scale;
                    touchDelta *= 2;
                    if (touchDelta < 0)
                    {
                        Pinch(touchDelta);
                    }
                    if (touchDelta > 0)
                    {
                        Pinch(touchDelta);
                    }
                }
            }
            yield return null;
        }
        doinGesture = false;
    }

    IEnumerator DoubleClickControl()
    {
        // The single click runs at once, and exceptions from either click are logged so
        // doinGesture is still cleared.
        try
        {
            Click();
        }
        catch (System.Exception ex)
        {
            Debug.Log("Click nie zadziałał");
            Debug.Log(ex);
        }
        float startT = Time.timeSinceLevelLoad;
        float currT = startT;
        bool dbclick = false;
        doinGesture = true;
        // A left press within doubleClickT seconds also runs DoubleClick.
        while ((currT - startT) < doubleClickT && dbclick == false)
        {
            currT = Time.timeSinceLevelLoad;
            if (Input.GetMouseButton(0))
            {
                dbclick = true;
            }
            yield return null;
        }
        if (dbclick == true)
        {
            try
            {
                DoubleClick();
            }
            catch (System.Exception ex)
            {
                Debug.Log("DoubleClick nie zadziałał");
                Debug.Log(ex);
            }
        }
        // Input stays blocked for one extra frame after the window closes.
        yield return null;
        doinGesture = false;
    }

    public void SetPlayer(GameObject playerObject)
    {
        myPlayer = playerObject.GetComponent<Player>();
    }

    public void SetCameraLook(Vector3 v3)
    {
        CamParent.transform.LookAt (-v3);
		nextRot = CamParent.transform.rotation;
        // Copying the rotation into nextRot keeps LateUpdate from easing back. Z becomes the
        // distance of v3 from the origin plus syncZoom, e.g. 30 + 20 gives -50.
        nextPos = new Vector3(nextPos.x, nextPos.y, -(Vector3.Distance(Vector3.zero, v3) + syncZoom));
    }

    public Quaternion GetNextCameraRotation()
    {
        return nextRot;
    }

    public Vector3 GetNextCameraPosition()
    {
        return nextPos;
    }

    /// <summary>
    /// Bounds are forced into -170..0 and 0..170 first, so a yaw step never exceeds 170 degrees.
    /// </summary>
    float ClampAngle(float angle, float min, float max)
    {
        min = Mathf.Clamp(min, -170, 0);
        max = Mathf.Clamp(max, 0, 170);
        if (angle < min)
        {
            angle = min;
        }
        else if (angle > max)
        {
            angle = max;
        }
        return angle;
    }

    /// <summary>
    /// Values from 180 up drop by 360, e.g. 200 becomes -160; smaller values pass unchanged.
    /// </summary>
    float Clamp360(float angle)
    {
        if (angle >= 180)
        {
            angle -= 360;
        }
        return angle;
    }

    /// <summary>
    /// Marked as callable over the network, so a peer can freeze or release this camera's input.
    /// </summary>
    [RPC]
    public void TurnOffControl()
    {
        canSwipe = canPinch = canSend = canSelect = false;
    }

    [RPC]
    public void TurnOnControl()
    {
        canSwipe = canPinch = canSend = canSelect = true;
    }
}
