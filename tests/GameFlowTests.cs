using UnityEngine;
using Xunit;

public class GameFlowTests : GameTest
{
    [Fact]
    public void StartUp_LoadsSplash_KeepsMusicAndSave()
    {
        Load(Scenes.First);
        Assert.Equal("lv_splash", Active);
        Assert.Equal("menu", MusicController.Instance.Music_Source.clip.name);
        Assert.NotNull(Find<SaveLoad_Manager>());
        Assert.True(System.IO.File.Exists(SaveLoad_Manager.SavePath));
    }
}
