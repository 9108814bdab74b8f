/*
 * A singleton scene hub holding the managers, the save data and the current game mode. Awake
 * publishes the instance and loads the app save. Update then drives the game mode, then the bots,
 * then the bot-list cleanups, only while a mode is set and the game is not paused. SetGameMode
 * ends the old mode before starting the new one. DestroyEverything ends the mode, detaches the
 * panels, clears the board and bots, stops camera following and resets diagnostics.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public BoardManager boardManager;
    public BotManager botManager;
    public PrefabManager prefabManager;
    public CameraManager cameraManager;
    public InputManager inputManager;
    public DiagnosticManager diagnosticManager;
    public MenuManager menuManager;
    public CTGarbageCollector garbageCollector = new CTGarbageCollector();
    public ChaosTrainerData chaosTrainerData;
    public TrainingRoomData trainingRoomData;
    public BaseGameMode gameMode;
    public bool performanceMode = false;
    /// <summary>
    /// Starts paused, so nothing ticks until Resume.
    /// </summary>
    public bool isPaused = true;
    public bool diagnosticsMode = false;

    void Awake()
    {
        // Set in Awake, which Unity runs before any Start, so other components can use
        // GameManager.instance from their Start.
        instance = this;
        prefabManager.Init();
        chaosTrainerData = ChaosTrainerData.LoadFromLocal();
    }

    void Start()
    {
        menuManager.ShowMainMenu();
    }

    void Update()
    {
        if (gameMode == null || isPaused)
        {
            return;
        }
        // The mode ticks before the bots, so bots it spawns are ticked in the same frame. The
        // cleanups run last, after this frame's changes.
        gameMode.Tick();
        botManager.Tick();
        botManager.CleanUpBotList();
        botManager.CleanUpLongTermBotList();
    }

    public void SetTrainingRoom(ChaosTrainerData.TrainingRoomBasicData trainingRoomBasicData)
    {
        trainingRoomData = TrainingRoomData.LoadFromLocal(trainingRoomBasicData.fileLoc, true);
    }

    public void SetGameMode(BaseGameMode _gameMode)
    {
        // The previous mode is ended first, so only one mode is ever running.
        if (gameMode != null)
        {
            gameMode.End();
        }
        gameMode = _gameMode;
        gameMode.Start();
    }

    // Time.timeScale is the speed InputManager sets; pausing only stops the ticks, so it is kept.
    public void Pause() { isPaused = true; }
    public void Resume() { isPaused = false; }

    public void DestroyEverything()
    {
        if (gameMode != null)
        {
            gameMode.End();
        }
        // The panels take the next session's mode when next shown; a new challenge spawns its bots afresh.
        (gameMode as ChallengeBasicGameMode)?.botsInPlay.ForEach(bot => bot.spawnCount = 0);
        menuManager.speciesListPanel.speciesManager = null;
        menuManager.speciesDetailPanel.speciesManager = null;
        menuManager.trainingRoomBasicStatsPanel.gameMode = null;
        menuManager.challengeModeStatsPanel.gameMode = null;
        gameMode = null;
        boardManager.Clear();
        botManager.bots.Clear();
        botManager.longStoredBots.Clear();
        cameraManager.FollowPlayer(null);
        diagnosticManager.Reset();
    }

    public void SetDiagnosticsMode(bool _diagnosticsMode)
    {
        diagnosticsMode = _diagnosticsMode;
        // Turning diagnostics off undoes their marks; turning them on changes nothing else.
        if (!diagnosticsMode)
        {
            diagnosticManager.Reset();
        }
    }
}
