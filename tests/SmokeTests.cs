using UnityEngine;
using Xunit;

public class SmokeTests : World
{
    [Fact]
    public void Intro()
    {
        Load("Animatic");
        Engine.Frames(10);
        Assert.Equal("Animatic", Application.loadedLevelName);
    }
}
