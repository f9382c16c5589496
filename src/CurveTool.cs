using UnityEngine;

/// <summary>
/// Only stores two points; it has no behaviour of its own.
/// </summary>
public class CurveTool : MonoBehaviour
{
    public Vector3 p0;
    public Vector3 p1;
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }
}
