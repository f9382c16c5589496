/*
 * Drives the player's Rigidbody from the Horizontal and Vertical axes each physics step, and
 * destroys BuildingWall objects it runs into.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float PlayerSpeed = 4.0f;
    public float RotationSpeed = 4.0f;
    private float FrameIndependent;
    private Quaternion PlayerRotation;
    private Rigidbody PlayerRigid;

  
    void Start()
    {
        PlayerRigid = GetComponent<Rigidbody>();
    }
    void FixedUpdate()
    {
        float H = Input.GetAxis("Horizontal");
        float V = Input.GetAxis("Vertical");
        MovePlayer(H,V);
    }

    void MovePlayer(float InH,float InV)
    {
        // Turning is applied only while Vertical input is non-zero.
        if(InV != 0)
        {
            FrameIndependent = InH * RotationSpeed * Time.deltaTime;
            // With Horizontal 1, RotationSpeed 4 and a 0.02 s step, the player turns 0.08 degrees.
            PlayerRotation = Quaternion.Euler(0.0f, FrameIndependent, 0.0f);
            PlayerRigid.MoveRotation(PlayerRigid.rotation * PlayerRotation);

            FrameIndependent = InV * PlayerSpeed * Time.deltaTime;
            // With Vertical 1, PlayerSpeed 4 and a 0.02 s step, this adds an acceleration of 80
            // along the facing direction.
            PlayerRigid.AddForce(transform.forward * (1000 * FrameIndependent), ForceMode.Acceleration);
        }
        

    }
    void OnCollisionEnter(Collision TheContact)
    {
        if (TheContact.gameObject.CompareTag("BuildingWall"))
        {
            Destroy(TheContact.gameObject);
        }
    }
}
