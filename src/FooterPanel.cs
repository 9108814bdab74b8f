/*
 * Footer controls for game speed and the maximum bot count. The speed buttons delegate to the
 * input manager, the spawn buttons double or halve maxBotCount on the current game mode, and
 * Update prints Time.timeScale and that count every frame. Show must run before the first Update,
 * since it sets the game mode read there.
 */
using UnityEngine;
using Ricimi;
using UnityEngine.UI;

public class FooterPanel : MonoBehaviour
{
    public BasicButton slowButton;
    public BasicButton fastButton;
    public Text speedText;
    public BasicButton increaseMaxSpawnButton;
    public BasicButton decreaseMaxSpawnButton;
    public Text maxSpawnText;
    protected IGameModeWithSpawnables gameMode;

    public void Show()
    {
        gameObject.SetActive(true);
        gameMode = (IGameModeWithSpawnables)GameManager.instance.gameMode;
    }

    void Start()
    {
        slowButton.onClicked.AddListener(SlowButtonClickEvent);
        fastButton.onClicked.AddListener(FastButtonClickEvent);
        increaseMaxSpawnButton.onClicked.AddListener(IncreaseMaxSpawn);
        decreaseMaxSpawnButton.onClicked.AddListener(DecreaseMaxSpawn);
    }

    private void SlowButtonClickEvent()
    {
        GameManager.instance.inputManager.SlowDown();
    }

    private void FastButtonClickEvent()
    {
        GameManager.instance.inputManager.SpeedUp();
    }

    private void IncreaseMaxSpawn()
    {
        // Doubling is capped: 40 becomes 80, while any count above 80, e.g. 81, becomes 160.
        if (gameMode.maxBotCount > 80)
        {
            gameMode.maxBotCount = 160;
            return;
        }
        gameMode.maxBotCount *= 2;
    }

    private void DecreaseMaxSpawn()
    {
        // Counts below 10 become 5; otherwise the count is halved and rounded, so 10 gives 5 and
        // 25 gives 12, since Mathf.Round sends .5 to the even number.
        if (gameMode.maxBotCount < 10)
        {
            gameMode.maxBotCount = 5;
            return;
        }
        gameMode.maxBotCount = (int)Mathf.Round(gameMode.maxBotCount * 0.5f);
    }

    void Update()
    {
        speedText.text = Time.timeScale.ToString();
        maxSpawnText.text = gameMode.maxBotCount.ToString();
    }
}
