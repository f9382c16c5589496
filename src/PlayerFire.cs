/*
 * Aims and fires the main gun from mouse input each physics step. While Fire1 is held, a ray from
 * the cursor against the Shootable layer draws an aiming line and turns the object toward the hit.
 * Releasing after a hit spawns one MainGunProj.
 */
using UnityEngine;

public class PlayerFire : MonoBehaviour
{
    public float CamRayLength = 100f;
    public Vector3 StartP;
    public GameObject MainGunProj;
    private int HitMask;
    private Vector3 EndP;
    private Vector3 HoldStart;
    private Vector3 HoldEnd;
    private int MainGunPhase;


    private void Awake()
    {
        HitMask = LayerMask.GetMask("Shootable");
        HoldStart = StartP;
        HoldEnd = EndP;
    }
    void FireMainGun(float InFired)
    {

        // Only a Fire1 reading of exactly 1 counts as held.
        if (InFired == 1)
        {
            Ray CamRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit RayHit;
            if (Physics.Raycast(CamRay, out RayHit, CamRayLength, HitMask))
            {
                GetComponent<LineRenderer>().enabled = true;
                EndP = RayHit.point - transform.position;
                HoldEnd = RayHit.point - transform.position;
                // Rotates the hit offset into the object's local frame to use as the line's end
                // point.
                EndP = Quaternion.Inverse(transform.rotation) * EndP;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(HoldEnd), 10 * Time.deltaTime);
                GetComponent<LineRenderer>().SetPosition(0, HoldStart);
                GetComponent<LineRenderer>().SetPosition(1, EndP);
                MainGunPhase = 1;
            }

        }
        else
        {
            GetComponent<LineRenderer>().enabled = false;
            if (MainGunPhase == 1)
            {
                MainGunPhase = 0;
                // MainGunPhase 1 means a hit was aimed since the last shot, so each press fires at
                // most once, from the first child's position.
                Instantiate(MainGunProj, transform.GetChild(0).position, transform.rotation);
            }
        }
    }
    void FixedUpdate()
    {
        float Fired = Input.GetAxis("Fire1");

        FireMainGun(Fired);


    }
}
