/*
 * A header bar showing the generation number and this generation's spawn progress as a text count
 * and a bar. Show caches the game mode, and Update stays idle until then. The spawn text and bar
 * are only recalculated when the spawn count changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Ricimi;

public class TrainBasicHeaderMenu : MonoBehaviour
{
    public Text generationText;
    public Text spawnCountText;

    public RectTransform progressForeground;
    public RectTransform progressBackground;
    public float progressWidth;

    private TrainBasicGameMode gameMode;

    /// <summary>
    /// -1 means nothing has been drawn yet, so the first Update after Show always draws the spawn
    /// text and bar.
    /// </summary>
    public int lastSpawnCount = -1;

    // Start is called before the first frame update
    void Start() {
        this.progressWidth = this.progressBackground.rect.width;
    }

    public void Show() {
        gameObject.SetActive(true);
        this.gameMode = (TrainBasicGameMode)GameManager.instance.gameMode;

    }

    // Update is called once per frame
    void Update() {
        if (gameMode == null) {
            return;
        }
        generationText.text = "Gen: " + gameMode.trainBasicGameModeSaveStateData.generation;
        // The generation text is refreshed every frame, but the spawn display is skipped while the
        // count is the same as last frame.
        if (gameMode.spawnCountThisGeneration == lastSpawnCount && lastSpawnCount != -1) {
            return;
        }
        lastSpawnCount = gameMode.spawnCountThisGeneration;
        spawnCountText.text = gameMode.spawnCountThisGeneration + " / " + gameMode.speciesManager.realMaxSpawnCount;

        // Example: 30 spawned out of a real maximum of 120 sizes the bar to a quarter of the
        // background width.
        this.progressForeground.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.progressWidth * (((float)gameMode.spawnCountThisGeneration)/((float)gameMode.speciesManager.realMaxSpawnCount)));
    }
}
