/*
 * Plays a timed cinematic that reveals a bot's neural network and then pulls the camera out to the
 * arena. Show picks a bot, resets the zoom and sets transitionDuration to -1, which makes the next
 * FixedUpdate reset the images and the network display. From then on FixedUpdate advances a
 * seconds counter. For the first 8 seconds the top image fades out and the network fades in while
 * the camera locks to the bot; then the camera zooms out, the background and network fade, and at
 * 45 seconds the panel deactivates itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CinimaticOverlayPanel : MonoBehaviour
{
    protected Image backgroundImage;
    public Image topFadeImage;
    protected BotController botController;
    protected BotNNetPanel botNNetPanel;
    public GameObject neuronDispZoom;
    protected CanvasGroup neuronDispCanvasGroup;

    /// <summary>
    /// Elapsed seconds of the transition; -1 asks FixedUpdate to initialise. The starting value of
    /// 100 is past the 45 second end, so a panel active without Show deactivates on its first step.
    /// </summary>
    protected float transitionDuration = 100f;
    /// <summary>
    /// Orthographic sizes the camera moves between during the zoom-out.
    /// </summary>
    protected float cameraGoalZoom = 16f;
    protected float cameraStartZoom = 0.25f;
    /// <summary>
    /// Seconds the background and the network take to fade once the zoom-out starts.
    /// </summary>
    protected float backgroundFadeDuration = 8f;
    protected const float transitionEndDuration = 45f;
    protected const float transitionStartZoomOut = 8f;

    // Start is called before the first frame update
    void Start()
    {
        botNNetPanel = GetComponent<BotNNetPanel>();
        backgroundImage = GetComponent<Image>();
        neuronDispCanvasGroup = neuronDispZoom.GetComponent<CanvasGroup>();
        topFadeImage.gameObject.SetActive(false);
    }

    /**
     * Transition from the topFadeImage out to Zoom-Out'd + Background Image out. 
     */
    void FixedUpdate()
    {   
        // Setup intial values for Image Background and Top fade image.
        if (this.transitionDuration.Equals(-1f)) {
            // Background Image
            Color backgroundImageColor = this.backgroundImage.color;
            backgroundImageColor.a = 1;
            this.backgroundImage.color = backgroundImageColor;
   
            // Top Fade Image
            this.topFadeImage.color = backgroundImageColor;

            // The transition starts
            this.transitionDuration = 0f;

            // Last `Neuron` layer disappears right away
            this.neuronDispZoom.transform.localScale = new Vector3(1, 1, 1);
            // The network starts at full scale and alpha 0, so the fade-in below begins from
            // invisible.
            this.botNNetPanel.Show(botController);
            this.neuronDispCanvasGroup.alpha = 0;
            this.FadeNeurons(0);

            // Setup the neural network to be pointing in the same orientation.
            this.neuronDispZoom.transform.SetPositionAndRotation(this.neuronDispZoom.transform.position, this.transform.rotation);           
        }

        // keep track of the time.
        this.transitionDuration += Time.fixedDeltaTime;

        if (this.transitionDuration > transitionEndDuration) {            
            this.gameObject.SetActive(false);
            return;
        }

        // Fade out the top fade first. Then start on the zoom-out and the background fade-out.
        if (this.transitionDuration < transitionStartZoomOut) {
            Color topFadeImageColor = this.topFadeImage.color;
            // Dropping alpha by dt / 8 per step takes a fully opaque image to 0 at the 8 second
            // mark.
            topFadeImageColor.a -= Time.fixedDeltaTime / transitionStartZoomOut;
            this.topFadeImage.color = topFadeImageColor;

            // Fade in the neurone layers as well.
            FadeNeurons(this.transitionDuration / transitionStartZoomOut);

            // Rotate the camera around the Z
            if (botController.entity) {
                // The camera keeps its own z but takes the bot's x, y and rotation, so the view
                // turns with the bot.
                var cameraPosition = new Vector3(botController.entity.transform.position.x, botController.entity.transform.position.y, GameManager.instance.cameraManager.camera.transform.position.z);  
                GameManager.instance.cameraManager.camera.transform.SetPositionAndRotation(cameraPosition, botController.entity.transform.localRotation);
            }

            return;
        }

        // Continue to zoom out the camera.
        GameManager.instance.cameraManager.camera.orthographicSize += (cameraGoalZoom - cameraStartZoom) * Time.fixedDeltaTime / (transitionEndDuration - transitionStartZoomOut);

        // Trigger the zoom change for each renderer that is togged.
        GameManager.instance.cameraManager.onZoomChange.Invoke();

        // Fade out the backgroundImage
        Color backgroundColor = this.backgroundImage.color;
        // Background alpha falls by dt / 8 per step, so it is gone 8 seconds after the zoom-out
        // starts.
        backgroundColor.a -= Time.fixedDeltaTime / backgroundFadeDuration;
        this.backgroundImage.color = backgroundColor;

        // Follow the bot with the camera and rotate the neural layer with it
        if (botController.entity) {
            var cameraPosition = new Vector3(botController.entity.transform.position.x, botController.entity.transform.position.y, GameManager.instance.cameraManager.camera.transform.position.z);  
            GameManager.instance.cameraManager.camera.transform.position = cameraPosition;
            
            this.neuronDispZoom.transform.SetPositionAndRotation(this.neuronDispZoom.transform.position, botController.entity.transform.localRotation);
        }

        // Zoom out the neural layer
        this.neuronDispZoom.transform.localScale *= 0.985f;

        // Fade out the neural network
        FadeNeurons(1f -(this.transitionDuration - transitionStartZoomOut) / backgroundFadeDuration);
    }

    /// <summary>
    /// Sets the network canvas group alpha and gives every line under the network board half that
    /// alpha, clamped at 0, on its material and vertex colours.
    /// </summary>
    private void FadeNeurons(float fadeAmount) {
        this.neuronDispCanvasGroup.alpha = fadeAmount;

        // Fade the lines as well (if there are any).
        LineRenderer[] lineRenderers = this.botNNetPanel.neuronDisplayBoard.GetComponentsInChildren<LineRenderer>();

        foreach (LineRenderer lineRenderer in lineRenderers) {
            Color lineColor = lineRenderer.material.color;
            lineColor.a = (fadeAmount) * 0.5F;

            if (lineColor.a < 0) {
                lineColor.a = 0;
            }

            lineRenderer.material.color = lineColor;
            lineRenderer.startColor = lineColor;
            lineRenderer.endColor = lineColor;
        }
    }

    /**
     * Show a random bot's NN.
     */
    public void Show() {
        Show(null);
    }

    public void Show(BotController _botController) {
        gameObject.SetActive(true);
        transitionDuration = -1f;

        // Reset the zoom level
        GameManager.instance.cameraManager.camera.orthographicSize = cameraStartZoom;
        GameManager.instance.cameraManager.onZoomChange.Invoke();

        // Get a random bot and cinimatically display it's NN.
        if (_botController == null) {
            // Random.Range with ints excludes the upper bound, so the index fits the bot count
            // whenever at least one bot exists.
            int index = Random.Range(0, GameManager.instance.botManager.bots.Count);
            List<BotController> botControllers = GameManager.instance.botManager.bots.Values.ToList();
            this.botController = botControllers[index];
        }
        else {
            this.botController = _botController;
        }

        // make sure this is true.
        GameManager.instance.cameraManager.paningEnabled = true;
        GameManager.instance.cameraManager.zoomingEnabled = true;

        // Listen to input
        GameManager.instance.inputManager.ListenToKeyboardInput();
    }

    public void Stop() {
        // Any value past 45 makes a later FixedUpdate deactivate the panel instead of resuming the
        // transition. The camera keeps its position but takes this panel's local rotation.
        this.transitionDuration = 1000;
        GameManager.instance.cameraManager.camera.transform.SetPositionAndRotation(GameManager.instance.cameraManager.camera.transform.position, this.transform.localRotation);
        this.gameObject.SetActive(false);
        GameManager.instance.cameraManager.paningEnabled = true;
        GameManager.instance.cameraManager.zoomingEnabled = true;
    }
}
