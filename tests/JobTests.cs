using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene; building it clears the scene first.
public class JobTests
{
    readonly Demo d = new();
    static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(expected.ToString(), actual.ToString());

    [Fact]
    public void CameraKeepsItsStartOffsetAndClosesAFractionEachStep()
    {
        Demo.Play(1);
        d.Tank.transform.position = new(10, 0.5f, 0);
        Demo.Play(1);
        Near(new(1, 6, -6), d.Cam.transform.position);
    }
}
