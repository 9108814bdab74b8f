/*
 * Draws a line chart of per-generation training scores and lets the user overlay one species'
 * history on it. Init wires the species list and the game mode's generation-change event once.
 * Show opens the panel, turns off keyboard input and camera zoom, and calls ShowDisplay, which
 * clears the chart and rebuilds six global lines from the saved generation scores. Picking a
 * species reruns ShowDisplay, fades the main global lines and adds four species lines. The close
 * button turns input and zoom back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrainingRoomBasicStatsPanel : MonoBehaviour
{
    public TrainBasicGameMode gameMode = null;
    public SpeciesObject selectedSpeciesObject;

    public GameObject speciesObjectListSelect;
    protected SpeciesListSelectScrollView speciesListSelectScrollView;

    protected RectTransform rectTransform;
    public LineChartPanel lineChartPanel;
    public Ricimi.BasicButton closeButton;

    public LineChartPanel.LineData preCull_maxLine;
    public LineChartPanel.LineData minLine;
    public LineChartPanel.LineData preCull_minLine;
    public LineChartPanel.LineData maxLine;
    public LineChartPanel.LineData meanLine;
    public LineChartPanel.LineData medianLine;

    public LineChartPanel.LineData sMinLine;
    public LineChartPanel.LineData sMaxLine;
    public LineChartPanel.LineData sMeanLine;
    public LineChartPanel.LineData sMedianLine;

    /// <summary>
    /// Runs from both Start and Show, so a non-null scroll view acts as a done-once flag that stops
    /// listeners from being added twice. Show can run on an inactive panel before Start, and
    /// ShowDisplay needs the scroll view already set.
    /// </summary>
    void Init()
    {
        if (speciesListSelectScrollView != null)
            return;

        speciesListSelectScrollView = speciesObjectListSelect.GetComponent<SpeciesListSelectScrollView>();
        speciesListSelectScrollView.onSelectSpeciesObject.AddListener(SpeciesObjectSelectEvent);

        // The game mode is fetched only when none was set in the Inspector; the as-cast gives null
        // if the current mode is not a TrainBasicGameMode.
        if (gameMode == null) {
            gameMode = GameManager.instance.gameMode as TrainBasicGameMode;
            gameMode.onGenerationChange.AddListener(GenerationChangeEvent);
        }
    }

    /// <summary>
    /// Redraws on each new generation only while the panel is visible, because Show would otherwise
    /// activate a closed panel.
    /// </summary>
    void GenerationChangeEvent()
    {
        if(this.gameObject.activeInHierarchy)
            this.Show();
    }

    // Start is called before the first frame update
    void Start()
    {
        closeButton.onClicked.AddListener(CloseButtonClickEvent);
        Init();
    }

    /// <summary>
    /// Undoes what Show turned off: keyboard input and camera zooming go back on before the popup
    /// closes.
    /// </summary>
    protected void CloseButtonClickEvent()
    {
        gameMode.onGenerationChange.RemoveListener(ShowDisplay);
        GameManager.instance.inputManager.ListenToKeyboardInput();
        GameManager.instance.cameraManager.zoomingEnabled = true;
        GetComponent<Ricimi.Popup>().Close();
    }


    protected void SpeciesObjectSelectEvent(SpeciesObject speciesObject)
    {
        this.selectedSpeciesObject = speciesObject;
        DrawSpeciesLines(this.selectedSpeciesObject);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        Init();
        // Clears any earlier species choice, so a reopened panel starts with only the global
        // lines.
        selectedSpeciesObject = null;

        if (gameMode == null) {
            gameMode = GameManager.instance.gameMode as TrainBasicGameMode;
            gameMode.onGenerationChange.AddListener(ShowDisplay);
        }


        GameManager.instance.inputManager.IgnoreKeyboardInput();
        GameManager.instance.cameraManager.zoomingEnabled = false;
        ShowDisplay();
    }


    /// <summary>
    /// Rebuilds the chart from scratch on every call: new LineData objects replace the fields, so
    /// earlier points and alpha changes are dropped.
    /// </summary>
    public void ShowDisplay()
    {
        lineChartPanel.Clear();

        ICollection<SpeciesObject> speciesCollection = gameMode.speciesManager.species.Values;
        var list = speciesCollection.ToList();

        // Sorts species by LastSortableScore, highest first, because y is compared to x; scores 5,
        // 9, 2 list as 9, 5, 2.
        list.Sort((x, y) => y.LastSortableScore().CompareTo(x.LastSortableScore()));

        speciesListSelectScrollView.Setup(list);

        this.maxLine = new LineChartPanel.LineData() { color = CTColor.Red1, hoverDisplayTextPrefix = "Max:" };
        this.minLine = new LineChartPanel.LineData() { color = CTColor.BrightBlue1, hoverDisplayTextPrefix = "Min:" };
        // Color is a struct, so setting alpha to 0.25 on this copy leaves CTColor.Red1 unchanged;
        // the pre-cull lines are drawn fainter than the final min and max lines.
        Color preCull_maxColor = CTColor.Red1;
        preCull_maxColor.a = 0.25f;
        this.preCull_maxLine = new LineChartPanel.LineData() { color = preCull_maxColor};
        Color preCull_minColor = CTColor.BrightBlue1;
        preCull_minColor.a = 0.25f;
        this.preCull_minLine = new LineChartPanel.LineData() { ellagbleForMinMax = false, color = preCull_minColor };
        this.meanLine = new LineChartPanel.LineData() { color = CTColor.Yello1, hoverDisplayTextPrefix = "Mean:" };
        this.medianLine = new LineChartPanel.LineData() { color = CTColor.Green2, hoverDisplayTextPrefix = "Median:" };

        // Each saved generation adds one point to every line, with the generation number on x and
        // that generation's statistic on y; generation 3 with max 12.5 becomes (3, 12.5) on the
        // max line.
        foreach (GenerationScoreResultData gScore in gameMode.trainBasicGameModeSaveStateData.generationScores)
        {
            int graphPoint = gScore.generation;

            this.preCull_maxLine.points.Add(new Vector2(graphPoint, gScore.preCull_max));
            this.preCull_minLine.points.Add(new Vector2(graphPoint, gScore.preCull_min));
            this.maxLine.points.Add(new Vector2(graphPoint, gScore.max));
            this.minLine.points.Add(new Vector2(graphPoint, gScore.min));
            this.medianLine.points.Add(new Vector2(graphPoint, gScore.median));
            this.meanLine.points.Add(new Vector2(graphPoint, gScore.mean));
        }


        lineChartPanel.AddLineData(this.maxLine);
        lineChartPanel.AddLineData(this.minLine);
        lineChartPanel.AddLineData(this.preCull_maxLine);
        lineChartPanel.AddLineData(this.preCull_minLine);
        lineChartPanel.AddLineData(this.medianLine);
        lineChartPanel.AddLineData(this.meanLine);

    }

    protected void DrawSpeciesLines(SpeciesObject speciesObject)
    {
        // Starts from a fresh global chart so that lines from a previously selected species are
        // not left on it.
        this.ShowDisplay();
        this.DropGlobalLinesAlpha();
        sMaxLine = new LineChartPanel.LineData() { hoverDisplayTextPrefix = "Species Max:" };
        sMinLine = new LineChartPanel.LineData() { hoverDisplayTextPrefix = "Species Min:" };
        sMeanLine = new LineChartPanel.LineData() { hoverDisplayTextPrefix = "Species Mean:" };
        sMedianLine = new LineChartPanel.LineData() { hoverDisplayTextPrefix = "Species Median:" };



        lineChartPanel.AddLineData(sMaxLine);
        lineChartPanel.AddLineData(sMinLine);
        lineChartPanel.AddLineData(sMedianLine);
        lineChartPanel.AddLineData(sMeanLine);

        sMaxLine.color = CTColor.Red1;
        sMinLine.color = CTColor.BrightBlue1;
        sMedianLine.color = CTColor.Yello1;
        sMeanLine.color = CTColor.Green1;


        // Species points use the same x axis as the global lines, the generation number, so the
        // two sets line up.
        foreach (GenerationScoreResultData gScore in speciesObject.historicalScoreInfo)
        {
            int graphPoint = gScore.generation;


            sMaxLine.points.Add(new Vector2(graphPoint, gScore.max));
            sMinLine.points.Add(new Vector2(graphPoint, gScore.min));
            sMedianLine.points.Add(new Vector2(graphPoint, gScore.median));
            sMeanLine.points.Add(new Vector2(graphPoint, gScore.mean));
        }

        lineChartPanel.MarkDirty();
    }

    protected void DropGlobalLinesAlpha()
    {
        // Sets, rather than subtracts, the alpha of the four main global lines to 0.40 so the
        // species lines stand out; the pre-cull lines keep their 0.25.
        float dropDownAlphaBy = 0.40f;
        minLine.color_a = dropDownAlphaBy;
        maxLine.color_a = dropDownAlphaBy;
        medianLine.color_a = dropDownAlphaBy;
        meanLine.color_a = dropDownAlphaBy;
    }
}
