/*
 * Moves targetCamera in one of two modes. In follow mode the camera copies this object's transform
 * every frame while an Animation on this object moves it. In smooth-track mode the camera eases
 * from its current pose to a target pose over a fixed time. Scripts start a move with
 * StartTrackingAnimation or SetSmoothTrack and poll IsTrackingFinished to learn when it ends.
 * Awake registers the instance as Global.mainCameraControl.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public enum eCamMode { ECAMMODE_FOLLOW_ANIM=0, ECAMMODE_SMOOTH_TRACK=1 };
    public Camera targetCamera;
    public string startCamAnim;
    eCamMode camMode;

    float currTime;
    float smoothTime;
    Vector3[] smoothPointPos = new Vector3[2];
    Quaternion[] smoothPointRot = new Quaternion[2];

    void Awake()
    {
        Global.mainCameraControl = this;
    }

    void Start()
    {
        Reset();
    }

	public void Reset()
	{
	}

    public Camera GetCamera()
    {
        return targetCamera;
    }

    public void SetCameraPosition(string animName)
    {
        StartTrackingAnimation(animName);

        // Sampling right after Play applies the clip's first frame, and Stop holds it, so the
        // camera snaps to the start pose on the next Update.
        animation.Sample();
        animation.Stop();
    }

    public bool StartTrackingAnimation(string animName)
    {
        return StartTrackingAnimation(animName, 1);
    }
    public bool StartTrackingAnimation(string animName, float speed)
    {
        // The mode switches even if Play fails; then false is returned and no speed is set.
        camMode = eCamMode.ECAMMODE_FOLLOW_ANIM;

        if (animation.Play(animName))
        {
            animation[animName].speed = speed;

            return true;
        }

        return false;
    }

    void Update()
    {
        switch (camMode)
        {
            case eCamMode.ECAMMODE_FOLLOW_ANIM:
            {
                targetCamera.transform.position = transform.position;
                targetCamera.transform.rotation = transform.rotation;
            } 
            break;

            case eCamMode.ECAMMODE_SMOOTH_TRACK:
            {
                // Once currTime reaches smoothTime the camera is no longer written, so it rests on
                // the target pose.
                if (currTime < smoothTime)
                {
                    currTime += Time.deltaTime;
                    // Clamping makes the last step land exactly on the target. For example, with
                    // smoothTime 1, currTime 0.98 plus 0.05 becomes 1, and SmoothStep gives 1.
                    if (currTime > smoothTime)
                        currTime = smoothTime;

                    // SmoothStep eases in and out on the normalised time: 0.25 maps to about 0.16
                    // and 0.5 maps to 0.5.
                    targetCamera.transform.position = Vector3.Lerp(smoothPointPos[0], smoothPointPos[1], Mathf.SmoothStep(0, 1, currTime / smoothTime));
                    targetCamera.transform.rotation = Quaternion.Slerp(smoothPointRot[0], smoothPointRot[1], Mathf.SmoothStep(0, 1, currTime / smoothTime));
                }
            }
            break;
        }
    }

    ///////////////////////////////////////////
    // Called from Scripts

    public bool IsTrackingFinished()
    {
        switch (camMode)
        {
            case eCamMode.ECAMMODE_FOLLOW_ANIM:
                // Finished once no clip is playing on this object.
                return !animation.isPlaying;

            case eCamMode.ECAMMODE_SMOOTH_TRACK:
                return currTime >= smoothTime;

            default:
                return true;
        }
    }

    public void SetSmoothTrack(string targetStartAnim, float time)
    {
        // The clip is played only to pose this object at its first frame; that pose becomes the
        // smooth target, and this object stays there.
        animation.Play(targetStartAnim);
        animation.Sample();
        animation.Stop();

        SetSmoothTrack(transform.position, transform.rotation, time);
    }

    public void SetSmoothTrack(Transform targetTrans, float time)
    {
        Debug.Log("SetSmoothTrack");

        SetSmoothTrack(targetTrans.position, targetTrans.rotation, time);
    }

    public void SetSmoothTrack(Vector3 targetPos, Quaternion targetRot, float time)
    {
        camMode = eCamMode.ECAMMODE_SMOOTH_TRACK;

        // The start pose is the camera's current pose, so a call made mid-move continues from
        // where the camera is.
        smoothPointPos[0] = targetCamera.transform.position;
        smoothPointRot[0] = targetCamera.transform.rotation;

        smoothPointPos[1] = targetPos;
        smoothPointRot[1] = targetRot;

        smoothTime = time;
        // With a time of zero, currTime is not below smoothTime, so the camera never moves and
        // IsTrackingFinished is true at once.
        currTime = 0;
    }
}
