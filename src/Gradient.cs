/*
 * Recolours a UI element's mesh with a vertical blend from bottomColor to topColor. ModifyMesh
 * first scans the vertex stream for the lowest and highest y, then rewrites each vertex colour by
 * where its y falls in that range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{   

    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;
    public float GradContrast = 1f;
    public override void ModifyMesh(VertexHelper helper)
    {
        // There is nothing to colour when the effect is inactive or the mesh has no vertices.
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }
//  here we create a list of vertexes and call a buil in function in order to define the Top and Bottom by height
        List<UIVertex> VertexList = new List<UIVertex>();
        helper.GetUIVertexStream(VertexList);

        float MinY = VertexList[0].position.y;
        float MaxY = VertexList[0].position.y;

        for (int i = 1; i < VertexList.Count; i++)
        {
            float Y = VertexList[i].position.y;


            if (Y > MaxY)
            {
                MaxY = Y;
            }
            else if ( Y < MinY)
            {
                MinY = Y;
            }
        }
        float Height = MaxY - MinY;
        UIVertex U = new UIVertex();

        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref U, i);
            // For example, with MinY 0, MaxY 20 and GradContrast 1, a vertex at y 5 gets a colour
            // a quarter of the way from bottomColor to topColor.
            U.color = Color32.Lerp(bottomColor, topColor,((U.position.y * GradContrast) - MinY) / Height);
            helper.SetUIVertex(U,i);
        }
    }
}
