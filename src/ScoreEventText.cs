/*
 * Shows a fitness score change as screen-space text near a player, rising and fading over
 * maxAgeSeconds before it deactivates. Setup must run before Update so that the text, colour and
 * start position are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreEventText : CTBaseMonoBehavior
{
    public Text scoreText;

    private BotFitnessController.BotFitnessScoreEvent botFitnessScoreEvent;
    protected int maxAgeSeconds = 2;
    protected float ageSeconds = 0;
    protected Player player;
    protected Vector3 startPos;

    private void Start()
    {
    }
    public override string _class_name { get { return "ScoreEventText"; } }

    public override void Restart()
    {
        base.Restart();
        this.ageSeconds = 0;
    }


    public void Setup(BotFitnessController.BotFitnessScoreEvent _botFitnessScoreEvent, Player _player)
    {
        this.botFitnessScoreEvent = _botFitnessScoreEvent;
        this.player = _player;
        scoreText.text = _botFitnessScoreEvent.scoreEffect.ToString() ;

        // Zero and negative scores both show in red.
        if(_botFitnessScoreEvent.scoreEffect > 0)
        {
            scoreText.color = Color.green;
        }
        else
        {
            scoreText.color = Color.red;
        }
        // The random offset is up to one unit each way.
        startPos = player.transform.position + new Vector3(Random.Range(10, -10)/10f, Random.Range(10, -10)/10f);
    }


	private void Update()
	{
        if (ageSeconds > maxAgeSeconds){
            gameObject.SetActive(false);
        }
        ageSeconds += Time.deltaTime;

        // The world point climbs one unit per second and is converted to screen coordinates every
        // frame.
        this.transform.position = Camera.main.WorldToScreenPoint(startPos + new Vector3(0, ageSeconds));

        Color color = scoreText.color;
        color.a = 1 - (ageSeconds / maxAgeSeconds);
        scoreText.color = color;
    }

}
