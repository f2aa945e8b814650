/*
 * Moves and rotates this object to the target local position and angles over one second with
 * linear easing, then enables its SmoothFollow component so following takes over once the intro
 * motion ends.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

    public Vector3 targetPos;
    public Vector3 targetAngles;
    private bool isAnimDone;
	
	void Start () {
	    isAnimDone = false;
        iTween.MoveTo(gameObject, iTween.Hash("time", 1.0f, "islocal", true, "x", targetPos.x, "y", targetPos.y, "z", targetPos.z, "easetype", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "MovementComplete"));
        iTween.RotateTo(gameObject, iTween.Hash("time", 1.0f, "islocal", true, "x", targetAngles.x, "y", targetAngles.y, "z", targetAngles.z, "easetype", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "MovementComplete"));
	}

    /// <summary>
    /// Both tweens call this when they finish; since they share the same one-second time, it
    /// normally runs twice, and the second call only repeats the same settings.
    /// </summary>
    void MovementComplete()
    {
        isAnimDone = true;
        gameObject.GetComponent<SmoothFollow>().enabled = true;
    }

    public bool IsAnimDone
    {
        get { return isAnimDone; }
    }
}
