using UnityEngine;
using Xunit;

public class MechanicsTests
{
    [Fact]
    public void DoorSlidesFromItsStartByTheOffsetAndStopsExactlyThere()
    {
        Host host = new Host();
        DoorController door = Scene.Add<DoorController>();
        door.transform.localPosition = new Vector3(1f, 0f, 0f);
        host.Frame();

        door.OpenDoor();
        host.Run(0.5f);
        Scene.Near(new Vector3(2f, 0f, 0f), door.transform.localPosition, 0.05f);
        host.Run(2f);
        Assert.Equal(new Vector3(3f, 0f, 0f), door.transform.localPosition);
    }
}
