/*
 * One list row for a bot, refreshed every frame with score, age and species or spawn progress,
 * that reports clicks to its BotListScrollView. It subscribes to the entity's destroy event once
 * an entity exists, retrying each frame until then, and hides itself on death when destroyOnDeath
 * is set.
 */
using UnityEngine;
using Ricimi;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class BotSingleButton : MonoBehaviour
{
    public BotController bot;
    public Text scoreText;
    public Text nameText;
    public Text timeText;
    public Text speciesText;
    public BotListScrollView botListScrollView;
    public bool entityHasBeenSetup;
    public bool destroyOnDeath = true;
    private void Start() {
        BasicButton button = gameObject.GetComponent<BasicButton>();
        button.onClicked.AddListener(new UnityAction(this.ClickEvent));
    }
    private void Update() {
        // The entity may not exist yet when Setup runs, so subscription is retried each frame
        // until it succeeds.
        if (!entityHasBeenSetup) {
            this.SetupEntity();
        }
        if (bot == null) {
            return;
        }
        if (destroyOnDeath) {
            // Checking liveness every frame also hides the row when no destroy event has arrived.
            if (bot.entity == null || !bot.entity.isAlive()) {
                BotDestroyedEvent(null);
                return;
            }
        } 
        if (speciesText != null) {
            if (bot.speciesObject != null) {
                speciesText.text = bot.speciesObject.id;
            } else { 
                // With no species yet, spawn progress is shown instead, such as "3/10".
                speciesText.text = bot.spawnCount + "/" + bot.maxSpawnCount;
            }
        }
        if (bot.botFitnessController != null) {
            scoreText.text = bot.botFitnessController.cumulativeScore.ToString();
            if (timeText != null) {
                // Both values are rounded to whole seconds: 12.6 and 30 give "13/30 Sec".
                timeText.text = Mathf.Round((float)bot.realGameAge) + "/" + Mathf.Round(bot.maxLifeExpectancy) + " Sec";
            }
        }
    }
    public void Setup(BotController _bot, BotListScrollView _botListScrollView) {
        bot = _bot;
        botListScrollView = _botListScrollView;
        nameText.text = bot.id;
        this.SetupEntity();
    }
    public void SetupEntity() {
        if (bot == null) {
            return;
        }
        // Unity's bool check also treats a destroyed entity as missing.
        if (!bot.entity) {
            return;
        }
        bot.entity.onDestroy.AddListener(new UnityAction<WorldEvent>(BotDestroyedEvent));
        this.entityHasBeenSetup = true;
    }
    private void ClickEvent() {
        this.botListScrollView.onSelectBotController.Invoke(bot, this);
    }
    private void BotDestroyedEvent(WorldEvent worldEvent) {
        if (!destroyOnDeath) return;
        gameObject.SetActive(false);
    }
}
