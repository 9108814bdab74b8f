/*
 * Draws a line graph of every in-play bot's score history on a board RectTransform and lets the
 * player highlight one bot. Show snapshots the bots, fills the bot list and finds the score range
 * and the largest spawn count. It turns these into the pixel increments that DrawBotLines and
 * DrawZeroLine use to place points. Every line comes from the pooled DrawLine and is tracked in
 * lines, so the next Show can hide it and a zoom change can rewidth it. While the pointer is over
 * the panel, Update draws a vertical cursor at the mouse x.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChallengeModeStatsPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public ChallengeBasicGameMode gameMode;
    public BotController selectedBotController;

    // Stats
    protected float minScore = 0;
    protected float maxScore = 0;
    /// <summary>
    /// Pixels per spawn step along x, set in Show from 75% of the board width.
    /// </summary>
    protected float xInc;
    /// <summary>
    /// Pixels per score unit along y, so the full min-to-max score range spans the board height.
    /// </summary>
    protected float yInc;
    /// <summary>
    /// Left margin of the plot, a quarter of the board width; 0 means Show has not laid out the
    /// graph yet, and Update then draws no cursor.
    /// </summary>
    protected int xOffset;
    protected int maxSpawnCount;
    
    // Components
    public GameObject linePrefab;
    public GameObject statDisplayBoard;
    public GameObject botObjectListSelect;
    protected BotListScrollView botListSelectScrollView;
    protected RectTransform rectTransform;
    protected List<BotController> bots;
    public Button closeButton;

    // Lines
    protected ObjectPoolCollection lineObjectPool = new ObjectPoolCollection();
    protected ObjectPoolCollection textObjectPool = new ObjectPoolCollection();
    /// <summary>
    /// Every line object drawn since the last Show; Show hides and clears them, and OnZoomChange
    /// resizes them.
    /// </summary>
    protected List<GameObject> lines = new List<GameObject>();
    public LineRenderer timeLineCurser;
    public LineRenderer preCull_maxLine;
    public LineRenderer minLine;
    public LineRenderer preCull_minLine;
    public LineRenderer maxLine;
    public LineRenderer meanLine;
    public LineRenderer medianLine;
    public LineRenderer sMinLine;
    public LineRenderer sMaxLine;
    public LineRenderer sMeanLine;
    public LineRenderer sMedianLine;
    public GameObject statsTextPrefab;
    public Text genText;
    public Text maxText;
    public Text minText;
    public Text medianText;
    public Text meanText;

    public bool isOver = false;

    /// <summary>
    /// Runs from both Start and Show; the non-null scroll view check makes the listener and zoom
    /// callback registrations happen once, whichever runs first.
    /// </summary>
    private void Init() {
        if (botListSelectScrollView != null) {
            return;
        }

        botListSelectScrollView = botObjectListSelect.GetComponent<BotListScrollView>();
        botListSelectScrollView.onSelectBotController.AddListener(BotObjectSelectEvent);
        GameManager.instance.cameraManager.OnZoomChange(OnZoomChange);
    }

    // Start is called before the first frame update
    void Start()
    {
        closeButton.onClick.AddListener(CloseButtonClickEvent);
        Init();
    }

    private void CloseButtonClickEvent() {
        gameObject.SetActive(false);
    }

    private void BotObjectSelectEvent(BotController botController, BotSingleButton botSingleButton) {
        this.selectedBotController = botController;
        foreach (GameObject line in this.lines) {
            line.SetActive(false);
        }
        this.lines.Clear();
        this.DrawZeroLine();
        this.DrawBotLines();
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.isOver) {
            return;
        }

        // Only draw the time curser when hovering over the stat panel.
        Vector2 mousePosition;
        // Converts the screen mouse position into the board's local space; false means the point
        // could not be mapped, and nothing is drawn.
        bool isLocalPoint = RectTransformUtility.ScreenPointToLocalPointInRectangle(this.rectTransform, Input.mousePosition, Camera.main, out mousePosition);

        if (!isLocalPoint) {
            return;
        }

        if (this.xOffset.Equals(0) || mousePosition.x < this.xOffset) {
            return;
        }

        int spawnCount = (int) Mathf.Round((mousePosition.x - this.xOffset) / this.xInc);
        float x = spawnCount * this.xInc + this.xOffset;
        // The cursor spans the board from y 0 to its height at the raw mouse x; passing the
        // existing timeLineCurser reuses its renderer rather than taking a new one from the pool.
        Vector2 yZeroPoint = new Vector2(mousePosition.x, 0);
        Vector2 yMaxPoint = new Vector2(mousePosition.x, this.rectTransform.rect.height);
        this.timeLineCurser = this.DrawLine(new List<Vector3>{ yZeroPoint, yMaxPoint }, new Color(0, 0, 0, 0.5f), this.timeLineCurser);
    }

    /// <summary>
    /// Reuses an inactive pooled text object if one exists, otherwise instantiates the prefab under
    /// the board and registers it in the pool. Either way the text is activated, positioned and
    /// given the message.
    /// </summary>
    public Text DrawText(string message, Vector3 position, Color color) {
        GameObject statsTextGameObject = textObjectPool.GetInActive();
        Text text = null;

        if (statsTextGameObject == null) {          
            statsTextGameObject = Instantiate(this.statsTextPrefab, position, Quaternion.identity);   
            statsTextGameObject.transform.SetParent(this.statDisplayBoard.transform, false);
            text = statsTextGameObject.GetComponent<Text>();
            textObjectPool.objects.Add(statsTextGameObject);
        }
        else {
            statsTextGameObject.SetActive(true);
            text = statsTextGameObject.GetComponent<Text>();
            statsTextGameObject.transform.position = position;
        }

        text.text = message;

        return text;
    }
    
    private void OnZoomChange() {
        foreach (GameObject lineGameObject in lines) {
            LineRenderer lineRenderer = lineGameObject.GetComponent<LineRenderer>();
            lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth();
            lineRenderer.endWidth = lineRenderer.startWidth;
        }
    }

    public void Show() {
        Init();
        gameObject.SetActive(true);

        // Clear current Bot object selected
        selectedBotController = null;

        if (this.gameMode == null)
            this.gameMode = (ChallengeBasicGameMode) GameManager.instance.gameMode;

        // Clear lines
        foreach (GameObject line in this.lines) {
            if (line != null) {
                line.SetActive(false);
            }
        }
        this.lines.Clear();

        // Grab reference to the graph board.
        this.rectTransform = (RectTransform) this.statDisplayBoard.transform;
        
        // ToList takes a snapshot, so bots added to botsInPlay later are not graphed until the
        // next Show.
        this.bots = this.gameMode.botsInPlay.ToList();
        this.botListSelectScrollView.Setup(this.bots);
        
        // Normalise Data
        this.maxSpawnCount = 0;
        this.maxScore = 0;
        this.minScore = 0;

        bool hasScore = false;
        foreach(BotController botController in this.bots) {
            if (botController.spawnCount > this.maxSpawnCount) {
                this.maxSpawnCount = botController.spawnCount;
            }

            List<float> scores = botController.botControllerScoreData.scores;
            foreach(float score in scores) {
                if (!hasScore || score < this.minScore) {
                    this.minScore = score;
                    hasScore = true;
                }

                if (score > this.maxScore) {
                    this.maxScore = score;
                }
            }
        }

        // Error Protection for dev
        if (this.maxSpawnCount.Equals(0)) {
            this.maxSpawnCount = 1;
        }

        float scoreSubtraction = this.maxScore - this.minScore;
        // When every score is equal the range is 0, so 1 is used to avoid dividing by zero for
        // yInc.
        if (scoreSubtraction.Equals(0)) {
            scoreSubtraction = 1;
        }

        // Calculate Increments for the graph.
        this.xInc = (this.rectTransform.rect.width * 0.75f) / this.maxSpawnCount;
        this.yInc = (this.rectTransform.rect.height / scoreSubtraction);
        this.xOffset = (int) Mathf.Round(this.rectTransform.rect.width * 0.25f);
        
        DrawZeroLine();
        DrawBotLines();
    }

    /// <summary>
    /// Adds one new polyline per bot on each call. Point i sits at xOffset + i*xInc and at (score -
    /// minScore)*yInc, so in the example a score of 25 at index 3 lands at (290, 200).
    /// </summary>
    private void DrawBotLines() {
        foreach (BotController botController in this.bots) {
            List<Vector3> vectorList = new List<Vector3>();

            int index = 0;
            foreach (float score in botController.botControllerScoreData.scores) {
                // SpawnCount(x) can be calculated from the index
                vectorList.Add(new Vector2(this.xInc * index + this.xOffset, this.yInc * (score - this.minScore)));
                index++;
            }

            Color botColor = botController.botBiology.color;

            // With no selection every bot keeps its own colour; with one, all other bots drop to
            // alpha 0.4.
            if (this.selectedBotController != null) {
                if (botController.id != this.selectedBotController.id) {
                    botColor.a = 0.4f; // transparency
                }
            }

            this.DrawLine(vectorList, botColor);                    
        }
    }

    /**
     * Mute the line renderers to a pre-specified alpha.
     */
    private void MuteLine(LineRenderer lineRenderer, float alpha) {
        Color lineColor = lineRenderer.material.color;
        lineColor.a = alpha;
        lineRenderer.material.color = lineColor;
        lineRenderer.startColor = lineColor;
        lineRenderer.endColor = lineColor;
    }

    /// <summary>
    /// Horizontal line where a score of 0 falls, from xOffset to the last spawn step. With minScore
    /// 5 and yInc 10 it sits at y -50, below where the lowest score is drawn.
    /// </summary>
    private void DrawZeroLine() {
        // Min Line
        Vector2 yMinPoint = new Vector2(this.xInc * 0 + this.xOffset, this.yInc * (0 - this.minScore));
        Vector2 yMaxPoint = new Vector2(this.xInc * maxSpawnCount + this.xOffset, this.yInc * (0 - this.minScore));
        Color lineColor = Color.black;
        lineColor.a = 0.5f;
        DrawLine(new List<Vector3>{ yMinPoint, yMaxPoint }, lineColor);
    }

    public LineRenderer DrawLine(List<Vector3> vectors, Color color) {
        return DrawLine(vectors, color, null);
    }

    /// <summary>
    /// Takes the renderer passed in, an inactive pooled object, or a new StatLine object under the
    /// board with the Sprites/Default shader on the UI sorting layer. It then sets the positions,
    /// width and colour, and records the object in lines.
    /// </summary>
    public LineRenderer DrawLine(List<Vector3> vectors, Color color, LineRenderer lineRenderer) {
        GameObject lineGameObject = null;
        if (lineRenderer == null) {
            lineGameObject = lineObjectPool.GetInActive();
            if (lineGameObject == null) {
                lineGameObject = new GameObject("StatLine");
                lineGameObject.transform.SetParent(this.statDisplayBoard.transform, false);

                lineRenderer = lineGameObject.AddComponent<LineRenderer>();
                    
                // Misc
                lineRenderer.sortingOrder = 1;
                lineRenderer.sortingLayerName = "UI";

                // Apply magix material
                lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
                lineObjectPool.objects.Add(lineGameObject);
            }
            else {
                lineGameObject.SetActive(true);
                lineRenderer = lineGameObject.GetComponent<LineRenderer>();
            }
        }
        else {
            lineRenderer.gameObject.SetActive(true);
            lineGameObject = lineRenderer.gameObject;
        }        
        // Positions
        lineRenderer.positionCount = vectors.Count;
        // Local space makes the points board-local, matching the coordinates computed from the
        // rect size.
        lineRenderer.useWorldSpace = false;
        // Set width to camera width for UI line drawing 
        lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth();
        lineRenderer.endWidth = lineRenderer.startWidth;

        for (int i = 0; i < vectors.Count; i++) {
            lineRenderer.SetPosition(i, vectors[i]);
        }
        
        // Colour        
        lineRenderer.material.color = color;
        lineRenderer.startColor = color;
        lineRenderer.endColor = color;

        this.lines.Add(lineGameObject);

        return lineRenderer;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.isOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isOver = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
