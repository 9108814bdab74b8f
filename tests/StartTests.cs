/*
 * Checks that a fresh start shows the main menu with its version text.
 */
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void StartShowsTheMainMenuWithItsVersion()
    {
        string screen = Do("show");
        Assert.Contains("MainMenuPanel", screen);
        Assert.Contains("versionText: 0.0.14", screen);
    }
}
