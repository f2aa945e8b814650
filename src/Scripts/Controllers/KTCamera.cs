/*
 * A Unity camera controller that runs a small state machine in LateUpdate. On start it eases from
 * its scene pose toward targetPos and targetRotation, turning fog on once within 25 units. On
 * arrival it records its offset from target, tells the player the move is complete and enters the
 * back view. SwitchCamera blends between the back and top presets. In a settled view, a mouse drag
 * or a one-finger swipe orbits the camera, and it eases back to the recorded offset afterwards.
 * SetupForRagdoll and RotateEndCamera turn on ragdoll following and a constant orbit, which run
 * alongside these modes.
 */
using UnityEngine;

public class KTCamera : MonoBehaviour
{
    public Transform target;
    public float speed;
    public bool changeZPos;
    [HideInInspector]public bool startingRotation;
    public Vector3 targetPos;
    public Vector3 targetRotation;
    public Vector3 topTargetPos;
    public Vector3 topTargetRotation;
    public Transform targetTransform;

    /// <summary>
    /// Offset of the camera from target in parent-local space, captured by SetUpDiffs; RevertCamera
    /// treats target plus these values as the rest pose.
    /// </summary>
    private Vector3 posDiff = Vector3.zero;
    private Vector3 angleDiff = Vector3.zero;
    /// <summary>
    /// World-space offset from the ragdoll, captured in SetupForRagdoll and reapplied each frame
    /// while isIndependent is set.
    /// </summary>
    private Vector3 rPosDiff = Vector3.zero;
    private Vector3 rAngleDiff = Vector3.zero;
    /// <summary>
    /// Set by RotateCamera after any orbit step; cleared by RevertCamera once the camera is within
    /// 0.05 of its rest position.
    /// </summary>
    private bool shouldRevert;
    /// <summary>
    /// Height band from 0.9 below to 0.6 above the local height at the moment SetMinMaxPositions
    /// runs.
    /// </summary>
    private float minYPos;
    private float maxYPos;
    private bool isIndependent;
    private bool shouldChangeZPos;
    private bool rotateEndCamera;
    private Constants.CameraState state;
    private Constants.CameraState targetState;
    private Transform ragdoll;
    private Transform myTransform;

    /// <summary>
    /// target must be assigned before Start, because SetUpDiffs dereferences it; the offsets taken
    /// here are replaced when the starting move finishes.
    /// </summary>
    private void Start()
    {
        state = Constants.CameraState.kCameraStarting;
        startingRotation = true;
        myTransform = transform;
        SetUpDiffs();
        SetMinMaxPositions();
    }

    private void SetUpDiffs()
    {
        // Component-wise subtraction, e.g. camera (0,5,-10) and target (0,1,0) give posDiff
        // (0,4,-10).
        posDiff = new Vector3(myTransform.localPosition.x - target.localPosition.x, 
            myTransform.localPosition.y - target.localPosition.y, 
            myTransform.localPosition.z -  target.localPosition.z);
        // Euler differences can wrap, e.g. camera y 10 and target y 350 give -340. Adding it back
        // yields 10, so Quaternion.Euler still rebuilds the same orientation.
        angleDiff = new Vector3(myTransform.localEulerAngles.x - target.localEulerAngles.x, 
            myTransform.localEulerAngles.y - target.localEulerAngles.y, 
            myTransform.localEulerAngles.z - target.localEulerAngles.z);
    }
        
    private void LateUpdate()
    {
        // A missing target stops every mode, including ragdoll following and the end orbit.
        if(target == null)
        {
            return;
        }

        bool isStartingRotationDone = GetToRotate();
        if(!isStartingRotationDone)
        {
            if(state == Constants.CameraState.kCameraBack || state == Constants.CameraState.kCameraTop)
            {
                CheckForLiveRotation();
            }
        }

        if(state == Constants.CameraState.kCameraRotating)
        {
            ChangeCameraAngles();
        }

        // Runs after orbiting and blending, so its absolute placement overrides them; the end
        // orbit below is then applied on top.
        if(isIndependent)
        {
            CheckForRagdollMovement();
        }

        if(rotateEndCamera)
        {
            CheckForPreDefinedRotation();
        }
    }

    private bool GetToRotate()
    {
        bool isStartingRotationDone = false;
        if(startingRotation)
        {
            // Lerp with t = deltaTime approaches exponentially: at 60 fps each frame covers about
            // 1/60 of the remaining distance, so the move slows near the end.
            myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, targetPos, Time.deltaTime * 1);
            float dis = Vector3.Distance(targetPos, myTransform.localPosition);

            // Rotation and fog only begin within 25 units, so the early part of the move is
            // position only.
            if(dis <= 25 )
            {
                if(!RenderSettings.fog)
                {
                    RenderSettings.fog = true;
                }
                myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, Quaternion.Euler(targetRotation), Time.deltaTime * 1);
                // The snap below removes the endless Lerp tail. Offsets and the height band are
                // then retaken from this final pose, so reverting returns here rather than to the
                // scene's starting pose.
                if(dis < 0.5f)
                {
                    myTransform.localEulerAngles = targetRotation;
                    myTransform.localPosition = targetPos;
                    isStartingRotationDone = false;
                    startingRotation = false;
                    SetUpDiffs();
                    SetMinMaxPositions();
                    GameController.SharedController().player.CameraRotationComplete();
                    // Entering the back view is what allows live orbiting in LateUpdate.
                    state = Constants.CameraState.kCameraBack;
                }
                else
                {
                    isStartingRotationDone = false;
                }
            }
            else
            {
                isStartingRotationDone = false;
            }
        }
        return isStartingRotationDone;
    }
    
    private void CheckForPreDefinedRotation()
    {
       
        // Fixed degrees per frame, so the orbit speed depends on frame rate: 2.5 per frame on
        // mobile and 1 on desktop.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            myTransform.RotateAround(target.position, Vector3.down, 2.5f);
        }
        else
        {
            myTransform.RotateAround(target.position, Vector3.down, 1f);
        }
    }
    
    private void CheckForLiveRotation()
    {
        if(startingRotation)
        {
            return;
        }
        // Desktop: orbit while the left button is held; otherwise ease back if an orbit has
        // happened.
        if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            if(Input.GetMouseButton(0) && !GameController.SharedController().UsingControls)
            {
                RotateCamera(Input.GetAxis("Mouse X"), false);
            }
            else if(posDiff != Vector3.zero && !GameController.SharedController().UsingControls && shouldRevert)
            {
                RevertCamera();
            }
        }
        else if(!GameController.SharedController().UsingControls && Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if(touch.phase == TouchPhase.Moved)
            {
                RotateCamera(-touch.deltaPosition.x * 0.1f, true);
            }
        }
        else if(posDiff != Vector3.zero && !GameController.SharedController().UsingControls && shouldRevert)
        {
            RevertCamera();
        }
    }

    private void CheckForRagdollMovement()
    {
        if(isIndependent)
        {
            // The world offset stays fixed and does not turn with the ragdoll; LookAt then aims
            // the camera at it.
            Vector3 ragPos = new Vector3(ragdoll.position.x + rPosDiff.x, ragdoll.position.y + rPosDiff.y, 
                ragdoll.position.z + rPosDiff.z);
            myTransform.position = ragPos;
            myTransform.LookAt(ragdoll.position);
        }
    }
    
    private void DeAttachCamera()
    {
        // Both the camera's parent and target change, so the local-space offsets must be
        // recaptured.
        myTransform.parent = GameController.SharedController().player.transform.parent;
        target = target.parent;
        SetUpDiffs();
    }
    
    private void RotateCamera(float val, bool touch)
    {
        // Input is ignored until play has started and interaction is allowed; shouldRevert stays
        // unchanged.
        if(!GameController.SharedController().CanInteract || !GameController.SharedController().HasGameStarted)
        {
           return;
        }
        // The height band is recaptured only at the start of a drag, not while one is continuing.
        if(!shouldRevert) SetMinMaxPositions();
        
        Vector3 axis = Vector3.zero;
        Vector3 rotateTarget = target.position;
        if(touch)
        {
            axis = Vector3.down;
        }
        else
        {
            axis = Vector3.up;
        }

        if(changeZPos)
        {
            // With changeZPos set, the orbit pivots on targetTransform instead of target.
            rotateTarget = targetTransform.position;
        }
        
        myTransform.RotateAround(rotateTarget, axis, val * speed);
        shouldRevert = true;
    }
    
    private void RevertCamera()
    {
        // The current y is kept, so only x and z ease back, and the 0.05 completion check
        // effectively measures horizontal distance.
        Vector3 posTarget = new Vector3(target.localPosition.x + posDiff.x, transform.localPosition.y, 
            target.localPosition.z + posDiff.z);
        transform.localPosition = Vector3.Lerp(transform.localPosition, posTarget, Time.deltaTime * 3);
        Vector3 rotationTarget = new Vector3(target.localEulerAngles.x + angleDiff.x, target.localEulerAngles.y + angleDiff.y,
            target.localEulerAngles.z + angleDiff.z);
        myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, Quaternion.Euler(rotationTarget), Time.deltaTime * 3);
        float dis = Vector3.Distance(myTransform.localPosition, posTarget);
        if(dis < 0.05f)
        {
            shouldRevert = false;
        }
    }
    
    private void SetMinMaxPositions()
    {
        minYPos = myTransform.localPosition.y - 0.9f;
        maxYPos = myTransform.localPosition.y + 0.6f;
    }

    private void ChangeCameraAngles()
    {
        Vector3 posTarget = Vector3.zero;
        Vector3 rotationTarget = Vector3.zero;
        if(targetState == Constants.CameraState.kCameraBack)
        {
            posTarget = targetPos;
            rotationTarget = targetRotation;
        }
        else if(targetState == Constants.CameraState.kCameraTop)
        {
            posTarget = topTargetPos;
            rotationTarget = topTargetRotation;
        }

        // A rate of 5 makes preset switching faster than the start move (1) or a revert (3).
        myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, posTarget, Time.deltaTime * 5);
        myTransform.localRotation = Quaternion.Lerp(myTransform.localRotation, Quaternion.Euler(rotationTarget), Time.deltaTime * 5);
        float dis = Vector3.Distance(myTransform.localPosition, posTarget);
        print("distance= "+dis);
        // Within 0.5 the camera snaps, takes the target state and recaptures offsets, so later
        // reverts return to the new preset.
        if(dis <= 0.5f)
        {
            state = targetState;
            myTransform.localPosition = posTarget;
            myTransform.localEulerAngles = rotationTarget;
            SetUpDiffs();
            SetMinMaxPositions();
        }
    }

    /// <summary>
    /// Only works from a settled back or top view; calls during the start move or a blend are
    /// ignored.
    /// </summary>
    public void SwitchCamera()
    {
        if(state == Constants.CameraState.kCameraBack)
        {
            state = Constants.CameraState.kCameraRotating;
            targetState = Constants.CameraState.kCameraTop;
        }
        else if(state == Constants.CameraState.kCameraTop)
        {
            state = Constants.CameraState.kCameraRotating;
            targetState = Constants.CameraState.kCameraBack;
        }
    }

    public void SetupForRagdoll(Transform trg)
    {
        ragdoll = trg;
        // Captured from world positions, unlike the local offsets used by SetUpDiffs.
        rPosDiff = new Vector3(this.transform.position.x - trg.position.x, this.transform.position.y - trg.position.y, 
            this.transform.position.z - trg.position.z);
        rAngleDiff = new Vector3(this.transform.eulerAngles.x - trg.eulerAngles.x, this.transform.eulerAngles.y - trg.eulerAngles.y, 
            this.transform.eulerAngles.z - trg.eulerAngles.z);
        isIndependent = true;
    }

    public void RotateEndCamera()
    {
        rotateEndCamera = true;
    }
}
