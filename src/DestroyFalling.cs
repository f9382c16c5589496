/*
 * Removes any object tagged BuildingWall that collides with this object.
 */
using UnityEngine;


public class DestroyFalling : MonoBehaviour
{
    private void OnCollisionEnter(Collision TheContact)
    {
        if (TheContact.gameObject.CompareTag("BuildingWall"))
        {
            Destroy(TheContact.gameObject);
        }
    }
}
