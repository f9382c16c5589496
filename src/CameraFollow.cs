/*
 * Makes this object trail CamTarget at the offset it had at start, easing toward that spot each
 * physics step.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform CamTarget;
    private Vector3 CamOffset;
    public float SmoothCam = 1;

    void Start()
    {
        CamOffset = transform.position - CamTarget.position;
    }
    void FixedUpdate()
    {
        Vector3 TargetCamPosition = CamTarget.position + CamOffset;
        // With SmoothCam 1 and a 0.02 s step, this closes 2% of the remaining gap per step.
        transform.position = Vector3.Lerp(transform.position, TargetCamPosition, SmoothCam * Time.deltaTime);
    }
}
