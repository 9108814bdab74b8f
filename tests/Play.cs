using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the host does: typed commands, one frame after each, in a data folder of its own.
public abstract class Play : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected HostConsole host;

    protected Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Start();
    }

    // A new start of the program on the same data folder.
    protected void Start()
    {
        host = new HostConsole(TextWriter.Null);
    }

    // Runs each command; returns all they printed. A command the host refuses, or an exception the game
    // logs, fails the test.
    protected string Do(params string[] lines)
    {
        string printed = string.Concat(lines.Select(host.Execute));
        Assert.DoesNotContain("error: ", printed);
        Assert.DoesNotContain("Exception: ", printed);
        return printed;
    }

    protected static T Get<T>(string reference) => (T)HostConsole.Resolve(reference);

    // Main menu -> rooms -> a new room saved under that name; ends on the room list.
    protected void NewRoom(string name)
    {
        Do("click MainMenuPanel.trainingRoomsButton", "click TrainingRoomListPanel.trainingRoomNewButton",
            "type TrainingRoomEditPanel.trainingRoomNameInputField " + name, "click TrainingRoomEditPanel.trainingRoomSaveButton");
    }

    // From the room list: opens the room at that position on the run panel.
    protected void OpenRoom(int index)
    {
        Do("click TrainingRoomListPanel.trainingRoomSingleButtons[" + index + "].trainingRoomSingleButton");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
