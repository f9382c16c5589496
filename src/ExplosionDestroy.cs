/*
 * A short-lived body that deletes BuildingWall objects it touches while Destroyer is set, then
 * removes itself once DetonateTime runs out.
 */
using UnityEngine;

public class ExplosionDestroy : MonoBehaviour
{
    public bool Destroyer = true;
    public float DetonateTime = 0.3f;
    private void OnCollisionEnter(Collision TheContact)
    {
        if (TheContact.gameObject.CompareTag("BuildingWall") && Destroyer == true)
        {
            Destroy(TheContact.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (DetonateTime >0)
        {
            // Counts down in seconds, so the default 0.3 gives about 0.3 s of life.
            DetonateTime -= Time.deltaTime; 
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
