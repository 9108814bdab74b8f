/*
 * Shows one bot's live status in a side panel, with a details tab and a neural-net tab, and
 * buttons to follow the bot with trail lines, save it, open its species or mark its remembered
 * tiles. Show stores the controller, points the camera at the bot and calls RefreshNav. After
 * that, Update redraws health, score, age bars and debug text every frame for as long as a
 * controller is set. The button handlers wired in Start pass the stored controller on to other
 * menu panels through GameManager. Trail lines made by the follow button stay in debugLines until
 * Clear destroys them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ricimi;


public class BotDetailPanel : MonoBehaviour
{

	/// <summary>
	/// String constants for displayMode; RefreshNav throws on any other value.
	/// </summary>
	public class DisplayMode
	{
	    public const string DETAIL = "DETAIL";
	    public const string NNET = "NNET";
	}
	public TrainBasicGameMode gameMode;

	public GameObject detailsSelected;
	public BasicButton detailsDefaultButton;
	public GameObject detailsPanel;

	public GameObject nNetSelected;
	public BasicButton nNetDefaultButton;
	public BotNNetPanel nNetPanel;

    /// <summary>
    /// Starts on DETAIL, so the RefreshNav call in Show opens the details tab unless the user has
    /// picked another tab.
    /// </summary>
    protected string displayMode = DisplayMode.DETAIL;
    public BasicButton backButton;
    public BasicButton followButton; 
    public BasicButton cinematicButton;
	public BasicButton viewBotNNetButton;
	public BasicButton viewTileMemoryButton;
	public BasicButton botSpeciesButton;

	public BotController botController;

    public Text botNameText;
    public Text scoreText;
    public Text botInfoText; 
	public Text healthText;
	public Text timeText;
	/// <summary>
	/// Pixel width of a full bar. Update sizes the health and timer bars as fractions of it.
	/// </summary>
	public int rectWidth = 460;
	public RectTransform healthRectTransform;
    public RectTransform timeRectTransform;
    public BasicButton saveBotButton;
    public BasicButton clearButton;

	/// <summary>
	/// Trail line objects made by FollowButtonClickEvent, which are destroyed and emptied by Clear.
	/// </summary>
	protected List<GameObject> debugLines = new List<GameObject>();
	public RectTransform healthBar;
	public RectTransform timerBar;

	/// <summary>
	/// The handlers read botController, so they expect Show to have set one before any button is
	/// pressed.
	/// </summary>
	void Start()
	{
		this.detailsDefaultButton.onClicked.AddListener( DetailsDefaultButtonClickEvent );
		this.nNetDefaultButton.onClicked.AddListener( NNetDefaultButtonClickEvent );

		this.backButton.onClicked.AddListener( BackButtonClickEvent );
		this.followButton.onClicked.AddListener( FollowButtonClickEvent );
		this.saveBotButton.onClicked.AddListener( SaveBotButtonClickEvent );
		this.cinematicButton.onClicked.AddListener( CinematicButtonClickEvent );
		this.botSpeciesButton.onClicked.AddListener( BotSpeciesButtonClickEvent );
		this.viewTileMemoryButton.onClicked.AddListener( ViewTileMemoryButtonClickEvent );
	}

    void CinematicButtonClickEvent(){
        GameManager.instance.menuManager.HideAllMenues();
        GameManager.instance.menuManager.cinimaticOverlayPanel.Show(this.botController);
	}

	void DetailsDefaultButtonClickEvent(){
		this.displayMode = DisplayMode.DETAIL;
        RefreshNav();
	}

	void NNetDefaultButtonClickEvent(){
		this.displayMode = DisplayMode.NNET;
        RefreshNav();
	}

	/// <summary>
	/// Both tabs are first reset to unselected so that exactly one ends up selected. The NNET
	/// branch calls nNetPanel.Show with the current controller instead of setting the panel active.
	/// </summary>
	void RefreshNav(){


		this.detailsSelected.gameObject.SetActive( false );
		this.detailsDefaultButton.gameObject.SetActive( true );
		this.detailsPanel.gameObject.SetActive( false );

		this.nNetSelected.gameObject.SetActive( false );
		this.nNetDefaultButton.gameObject.SetActive( true );
		this.nNetPanel.gameObject.SetActive( false );

		switch( displayMode ){
			case DisplayMode.DETAIL:
				this.detailsSelected.gameObject.SetActive( true );
				this.detailsDefaultButton.gameObject.SetActive( false );
				this.detailsPanel.gameObject.SetActive( true );
				break;
			case DisplayMode.NNET:
				this.nNetSelected.gameObject.SetActive( true );
				this.nNetDefaultButton.gameObject.SetActive( false );
				this.nNetPanel.Show( this.botController );
				break;
			default:
                throw new Exception( "Invalid BotDetailPanel.displayMode: " + displayMode );
		}
	}
	void Update()
	{
		// Nothing is refreshed until Show has set a controller.
		if( botController != null ){

			if( this.botController.entity != null ){
				this.healthText.text = this.botController.entity.health.ToString();
				// Health is treated as out of 100: health 50 with rectWidth 460 gives a bar 230
				// wide.
				this.healthBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectWidth*(this.botController.entity.health/100f));
			} else {
				this.healthText.text = "0";
				this.healthBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f );
			}


			if( botController.botFitnessController != null ){
				this.scoreText.text = botController.botFitnessController.cumulativeScore.ToString();
			}
			// Age and life expectancy are rounded to whole seconds, for example "12/60 Sec".
			this.timeText.text = Mathf.Round((float)this.botController.realGameAge) + "/" + Mathf.Round(this.botController.maxLifeExpectancy) + " Sec";

			// Age 15 of a 60-second life gives 460 * 0.25 = 115 wide.
			this.timerBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectWidth*((float)this.botController.realGameAge/this.botController.maxLifeExpectancy));

			UpdateDebug();
		}
	}
	public void Show( BotController _botController ){

		// Other right-hand panels are hidden before this one becomes active.
		GameManager.instance.menuManager.HideRightHandPanels();

		this.gameObject.SetActive( true );
		this.botController = _botController;

		// The camera follows the bot with the "MINI_MAP" argument. The two flags are reset here
		// and set to true again at the end of Show.
		if( this.botController != null && this.botController.entity != null ){
			this.botController.entity.isBeingFollowed = false;
			this.botController.keepAround = false;
			GameManager.instance.cameraManager.FollowPlayer( this.botController.entity, "MINI_MAP" );
		}

		RefreshNav();

		this.botNameText.text = botController.id;
		// With no species object, the button keeps whatever label it had before.
		if( this.botController.speciesObject != null ){
			this.botSpeciesButton.GetComponentInChildren<Text>().text = this.botController.speciesObject.id;
		}

		// Stays true while the panel shows this bot; BackButtonClickEvent sets it back to false.
		this.botController.keepAround = true;
		if( this.botController.entity != null ){
			this.botController.entity.isBeingFollowed = true;
		}
	}
	/// <summary>
	/// Deactivates and destroys every trail line, empties the list, and resets the diagnostic
	/// manager, which ViewTileMemoryButtonClickEvent also uses for its tile markings.
	/// </summary>
	void Clear(){
        foreach( GameObject debugLine in this.debugLines ){
           	if( debugLine != null ){
               	debugLine.SetActive( false );
               	UnityEngine.Object.Destroy( debugLine );
			}
		}
		this.debugLines.Clear();
        GameManager.instance.diagnosticManager.Reset();
	}
    /// <summary>
    /// Removes old trails, then draws one line for each recorded list of positions. The camera
    /// follow call runs again for each list while the entity exists.
    /// </summary>
    void FollowButtonClickEvent(){

		Clear();
    	foreach( List<Vector2> debugPositionTracking in this.botController.debugPositionTracking ){
	    	Color lineColor = Color.green;
	    	if( botController.entity != null ){
		    	GameManager.instance.cameraManager.FollowPlayer( botController.entity );
		    	lineColor = botController.entity.GetComponent<SpriteRenderer>().color;
			}


		    // Integer Range excludes its upper bound, so each channel is 0 to 254, which becomes 0
		    // to 254/255 after the division below.
		    float r = UnityEngine.Random.Range(0, 255);
		    float g = UnityEngine.Random.Range(0, 255);
		    float b = UnityEngine.Random.Range(0, 255);
    		lineColor.r = r / 255.0f;
    		lineColor.g = g / 255.0f;
    		lineColor.b = b / 255.0f;
    		// Trails are drawn half-transparent.
    		lineColor.a = 0.5f;

			GameObject debugLine = new GameObject("DebugLine");
			LineRenderer lineRenderer = debugLine.AddComponent<LineRenderer>();
			lineRenderer.positionCount = debugPositionTracking.Count;
			lineRenderer.startWidth = 0.25f;
            lineRenderer.endWidth = lineRenderer.startWidth;
			int positionIndex = 0;
			foreach( Vector2 v2 in debugPositionTracking ){
				// The Vector2 converts with z = 0, which is then replaced by 10.
				Vector3 v3 = v2;
				v3.z = 10;
				lineRenderer.SetPosition( positionIndex, v3 );
				positionIndex += 1;
			}
		    lineRenderer.sortingOrder = 1;
		    // Drawn on the "UI" sorting layer with order 1.
		    lineRenderer.sortingLayerName = "UI";
	        // Each line gets its own material using the Sprites/Default shader, tinted with the
	        // chosen color.
	        lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
	        lineRenderer.material.color = lineColor;
			lineRenderer.startColor = lineColor;
			lineRenderer.endColor = lineColor;
			debugLines.Add( debugLine );
		}
    }

	/// <summary>
	/// The cast to Player selects the FollowPlayer overload used to stop following. keepAround is
	/// released because the bot is no longer shown.
	/// </summary>
	void BackButtonClickEvent(){
		GameManager.instance.menuManager.HideOverlays();
		GameManager.instance.menuManager.botListPanel.Show();
		GameManager.instance.cameraManager.FollowPlayer( (Player)null );
	    this.botController.keepAround = false;
	}
	void SaveBotButtonClickEvent(){
		GameManager.instance.menuManager.HideOverlays();
		GameManager.instance.menuManager.botSavePanel.Show( this.botController );
	}

	/// <summary>
	/// Earlier diagnostic markings are reset first. The method returns early when tile memory is
	/// disabled in the training config.
	/// </summary>
	void ViewTileMemoryButtonClickEvent(){
		GameManager.instance.diagnosticManager.Reset();
		if( GameManager.instance.trainingRoomData.brainMakerConfigData.botTileMemoryActive == false ){ return; }
		// Memory tiles form a dictionary of dictionaries. Each remembered x,y is looked up on the
		// board and marked bright blue.
		foreach( Dictionary<int,BotMemory.BotTileMemory> dict in botController.memory.tiles.Values ){
			foreach( BotMemory.BotTileMemory botTileMemory in dict.Values ){
				TileObject tileObject = GameManager.instance.boardManager.GetTile( botTileMemory.x, botTileMemory.y );
				tileObject.MarkDiagnostic( CTColor.BrightBlue1 );
			}
		}
	}
	/// <summary>
	/// Called each frame from Update, so the text is rebuilt from empty every time.
	/// </summary>
	public void UpdateDebug(){

		this.botInfoText.text = string.Empty;
		this.botInfoText.text += "Avg NNet Evaluation Duration MS: \n " + this.botController.avgNNetEvaluateDuration + "\n";
		this.botInfoText.text += "Spawn Count: " + this.botController.spawnCount + "/" + this.botController.maxSpawnCount + "\n";
		// The guard skips the rate while age is zero; 300 ticks over 10 seconds shows 30.
		if( this.botController.realGameAge > 0 ){
			this.botInfoText.text += "Ticks/Second: " + (this.botController.ageTicks / this.botController.realGameAge) + "\n";
		}
		this.botInfoText.text += "Seconds Since Last Tick: " + this.botController.secondsSinceLastTick + "\n";
		// The evolution section appears only when the bot has a brain-maker action, and each
		// sub-action only when it is set.
		if( this.botController.brainMakerAction != null ){
			this.botInfoText.text += "------------\n";
			this.botInfoText.text += "Diff From Parent: " + this.botController.brainMakerAction.parentNNetSimilarityScore + "\n";

			if( this.botController.brainMakerAction.evolveAction != null ){
				this.botInfoText.text += "Evolve Action: " + this.botController.brainMakerAction.evolveAction + "\n";
			}
			if( this.botController.brainMakerAction.mutateAction != null ){
				this.botInfoText.text += "Mutate Action: " + this.botController.brainMakerAction.mutateAction + "\n";
			}
		}
	}

	void BotSpeciesButtonClickEvent(){
		GameManager.instance.menuManager.HideOverlays();
		GameManager.instance.menuManager.speciesDetailPanel.Show( this.botController.speciesObject );
	}

	void CloseButtonClickEvent(){
	}
}
