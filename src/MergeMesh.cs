/*
 * Draws a parent's child meshes as one combined mesh and switches back to the separate children
 * when disturbed. ManualBatch bakes the children into the parent's mesh and hides them, and
 * ToggleVisible brings them back. Player or Bullet triggers unbatch. The parent rebatches once
 * more than 70% of the remaining children sleep, either on trigger exit or later from Update
 * through Cleanup. The renderer's enabled state marks which mode is active.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MergeMesh : MonoBehaviour
{
    private GameObject SubMesh;
    private GameObject[] ChildList;
    private Mesh BlankMesh;
    private Matrix4x4 ParentMatrix;
    private bool Cleanup;
   

    void ManualBatch()
    {
        // Multiplying by the parent's world-to-local matrix puts each child's vertices in the
        // parent's space, so they land where the children stood once the parent's own transform is
        // applied.
        ParentMatrix = transform.worldToLocalMatrix;
        GetComponent<MeshRenderer>().enabled = true;
        GetComponent<MeshFilter>().mesh = BlankMesh;
        // The Where filter drops the parent, whose own MeshFilter GetComponentsInChildren also
        // returns.
        MeshFilter[] ChildMesh = GetComponentsInChildren<MeshFilter>().Where(f => f.gameObject != gameObject).ToArray();
        ChildList = new GameObject[ChildMesh.Length];
        CombineInstance[] ParentCombine = new CombineInstance[ChildMesh.Length];

        for (int i = 0; i < ChildMesh.Length; i++)
        {
            ParentCombine[i].mesh = ChildMesh[i].sharedMesh;
            ParentCombine[i].transform = ParentMatrix * ChildMesh[i].transform.localToWorldMatrix;
            ChildList[i] = ChildMesh[i].gameObject;
            ChildMesh[i].gameObject.SetActive(false);
        }

        transform.GetComponent<MeshFilter>().mesh = BlankMesh;
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(ParentCombine);
        transform.gameObject.SetActive(true);
        SubMesh = transform.gameObject;
    }
    void ToggleVisible()
    {
        for (int i = 0; i < ChildList.Length; i++)
        {
            // Skips entries whose objects have been destroyed since batching.
            if (ChildList[i] != null)
            {
                ChildList[i].SetActive(true);
            }
        }

        GetComponent<MeshRenderer>().enabled = false;
    }
    bool CheckIfMostAreSleeping()
    {
        float SleepSuccess = 0;
        float Total = 0;

        for (int i = 0; i < ChildList.Length; i++)
        {

            if (ChildList[i] != null)
            {
                Total++;
                if (ChildList[i].GetComponent<Rigidbody>() != null)
                {
                    if (ChildList[i].GetComponent<Rigidbody>().IsSleeping())
                    {
                        SleepSuccess++;
                    }
                }
            }
        }

        // Children without a Rigidbody count toward Total but never as sleeping. With 10 children
        // and 8 asleep this gives 80, enough to rebatch. If none remain, 0/0 is NaN and the check
        // returns false.
        SleepSuccess = (SleepSuccess / Total) * 100;

        if (SleepSuccess > 70)
        {
            return true;
        }

        return false;
    }
    private void OnTriggerEnter(Collider TheContact)
    {
       
        if(TheContact.gameObject.CompareTag("Player") && GetComponent<MeshRenderer>().enabled)
        {
            ToggleVisible();
        }

        if (TheContact.gameObject.CompareTag("Bullet") && GetComponent<MeshRenderer>().enabled)
        {
            ToggleVisible();
        }
    }
    private void OnTriggerExit(Collider TheContact)
    {
        if(CheckIfMostAreSleeping() && GetComponent<MeshRenderer>().enabled==false)
        {
            ManualBatch();
            Cleanup = false;
        }
        else
        {
            // The children have not settled yet, so Update keeps polling until most of them sleep.
            Cleanup = true;
        }
             
    }
   
   
    // Start is called before the first frame update
    void Start()
    {
        BlankMesh = new Mesh();
        ManualBatch();

    }
    // Update is called once per frame
    void Update()
    {
        // Holding Jump fully down forces a rebatch whenever the children are showing.
        if (Input.GetAxis("Jump") == 1 && GetComponent<MeshRenderer>().enabled == false)
        {
           ManualBatch();
        }

        if(Cleanup && CheckIfMostAreSleeping() && GetComponent<MeshRenderer>().enabled == false)
        {
            ManualBatch();
        }
    }
}
