using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LoaderLoadsTheGameWithTheMainMenu()
    {
        Start();
        Assert.NotNull(GameObject.Find("Loader"));
        Run("wait 3");
        Assert.Null(GameObject.Find("Loader"));
        Assert.True(MenuManager.m_instance.m_mainMenu.activeInHierarchy);
        Assert.True(MusicManager.m_instance.m_music.isPlaying);
    }
}
