using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchShowsTheLoadingScreenThenHomeInTheDeviceLanguage()
    {
        System.Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
        Host.Start(null);
        Assert.Contains("Canvas/Loading/Logo sprite logo_4", Host.Show()); // the logo of the device language
        Wait(6);
        Assert.False(Find("Canvas/Loading").activeSelf);
        Assert.True(Find("Canvas/Home").activeInHierarchy);
        Assert.Equal("Deutsch", Text("Canvas/DebugLabel"));
        Assert.Equal(Application.version, Text("Canvas/Version_Text"));
        Assert.Equal("100", Text("Canvas/Home/coins_object/CoinsText"));
        Assert.True(Logged("[Analytics] Start_Session"));
        Assert.True(AdController.canShowVideo);
        Assert.True(Logged("[Social] signed in"));
        LanguageManager.SetLanguage(1);
        Find("Canvas/Loading").SetActive(true); // shown again, it shows the logo of the language now
        Assert.Contains("Canvas/Loading/Logo sprite logo_1", Host.Show());
        System.Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
    }
}
