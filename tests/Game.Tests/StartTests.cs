using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartReachesMainMenuAndAsksForAPlayer()
    {
        Boot();
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
        Assert.True(Directory.Exists(SaveFolder));
        Assert.Contains(Dialogs.Modals, d => d.name == "formCreatePlayer");
        Assert.NotNull(Main.main.formOptions);
        Assert.Same(Main.main.Canvas.transform, Main.main.formQuitGame.transform.parent);
    }
}
