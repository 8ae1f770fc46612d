using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    public StoryTests() => Stage.Clean();

    [Fact]
    public void GarageDoorOpensIgnoresTogglesWhileMovingAndCloses()
    {
        var door = Stage.Add<Transform>();
        door.localScale = new Vector3(4, 3, 1);
        var garage = Stage.Add<GarrageDoor>().Set("m_garrageDoorParent", door.gameObject).Set("m_garrageDoorMovementTime", 1f);
        int closed = 0;
        garage.OnGarageClosed.AddListener(() => closed++);
        Host.Frame();

        garage.ToggleGarrageDoor();
        Stage.Play(0.5f);
        garage.ToggleGarrageDoor();
        Stage.Play(0.6f);
        Assert.Equal(0.1f, door.localScale.x, 3);
        Assert.True(garage.Open);

        garage.ToggleGarrageDoor();
        Stage.Play(1.1f);
        Assert.Equal(4f, door.localScale.x, 3);
        Assert.Equal(1, closed);
    }
}
