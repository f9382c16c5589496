/*
 * Launches a projectile along its facing when enabled. On hitting a BuildingWall it spawns the two
 * explosion objects and removes itself.
 */
using UnityEngine;

public class ProjectileCont : MonoBehaviour
{
    public float FirePower = 1000f;
    public float FuelLevel = 100f;
    public GameObject ExplosionObj;
    public GameObject ExplosionForce;
    bool Detonate;



    private void OnEnable()
    {
        GetComponent<Rigidbody>().AddForce(transform.rotation * Vector3.forward * FirePower, ForceMode.Impulse);
    }
    void OnCollisionEnter(Collision TheContact)
    {

        if (TheContact.gameObject.CompareTag("BuildingWall") && Detonate == false)
        {
            // Detonate stops a second contact in the same step from spawning more explosions
            // before Destroy takes effect.
            Detonate = true;
            Instantiate(ExplosionObj, transform.position, transform.rotation);
            Instantiate(ExplosionForce, transform.position, transform.rotation);
            Destroy(gameObject);
        }         
        
      
    }
    // Update is called once per frame
    void Update()
    {
        if (FuelLevel > 0)
        {
            // Fuel drops by 1 per frame, not per second, so the default 100 lasts 100 frames.
            FuelLevel -= 1f;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
