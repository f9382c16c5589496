using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void CameraKeepsItsStartOffsetAndClosesAFractionEachStep()
    {
        Engine.Clear();
        var target = new GameObject("Tank");
        var cam = new GameObject("Camera");
        cam.transform.position = new Vector3(0, 5, -5);
        var follow = cam.AddComponent<CameraFollow>();
        (follow.CamTarget, follow.SmoothCam) = (target.transform, 5);
        Engine.Frame();
        target.transform.position = new Vector3(10, 0, 0);
        Engine.Frame();
        Assert.Equal(1, cam.transform.position.x, 3);
        Assert.Equal(5, cam.transform.position.y, 3);
    }
}
