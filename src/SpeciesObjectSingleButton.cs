/*
 * A single species row that shows the name, last score and a progress bar. While the species' age
 * is under the optimizing limit, the bar tracks age against that limit. After that, it tracks
 * generations since the last improvement against the survival limit. Setup binds the species and
 * owning list view, and clicks go back through that view's selection event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ricimi;

public class SpeciesObjectSingleButton : MonoBehaviour
{
    public SpeciesObject speciesObject;

    public Text speciesNameText;
    public Text maxScoreText;
    public Text genSinceImprovmentText;
    public RectTransform backgroundRect;
    /// <summary>
    /// Full bar width, cached in Start; the foreground bar is sized as a fraction of it.
    /// </summary>
    public float backgroundRectWidth;
    public RectTransform foregroundRect;

    protected SpeciesListSelectScrollView speciesListSelectScrollView;

    // Start is called before the first frame update
    void Start(){
        this.GetComponent<BasicButton>().onClicked.AddListener(this.ClickEvent);
        // Reads the background width once; a later change to the background's size is not picked
        // up.
        this.backgroundRectWidth = backgroundRect.rect.width;
    }

    private void ClickEvent() {
        speciesListSelectScrollView.onSelectSpeciesObject.Invoke(speciesObject);
    }

    // Update is called once per frame
    void Update(){
        maxScoreText.text = speciesObject.LastSortableScore().ToString();
        // Example: with age 5 and an optimizing limit of 20, the bar is 0.25 of the width and
        // reads "Optimizing: 5 / 20". Once age reaches 20, the surviving branch is used, for
        // instance 3 of 10 generations gives 0.3.
        float genPer = 0f;
        if (speciesObject.speciesAge < GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxTurnsToOptimizeBeforeSubjectToExtinction) {
            genPer = ((float)speciesObject.speciesAge) / ((float)GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxTurnsToOptimizeBeforeSubjectToExtinction);
            genSinceImprovmentText.text = "Optimizing: " + speciesObject.speciesAge + " / " + GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxTurnsToOptimizeBeforeSubjectToExtinction;
        }
        else {
            genSinceImprovmentText.text = "Surviving: " +speciesObject.generationsSinceLastImprovment + " / " + GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxGenerationsSinceLastImprovment;
            genPer = ((float)speciesObject.generationsSinceLastImprovment) / ((float)GameManager.instance.trainingRoomData.fitnessManagerConfigData.speciesMaxGenerationsSinceLastImprovment);
        }

        // The width is recalculated every frame, because the species' counters change while the
        // row is visible.
        this.foregroundRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, backgroundRectWidth * genPer);
    }
    private void OnDestroy() {
        Debug.Log("Destroying...");
    }
    /// <summary>
    /// Setup must run before the row's first Update, since Update dereferences speciesObject.
    /// </summary>
    public void Setup(SpeciesObject _speciesObject, SpeciesListSelectScrollView _speciesListSelectScrollView) {
        this.speciesObject = _speciesObject;
        this.speciesListSelectScrollView = _speciesListSelectScrollView;

        string speciesName = speciesObject.id;
        if(speciesListSelectScrollView.speceisObjectSingleButtonData != null) {
            speciesName = speciesListSelectScrollView.speceisObjectSingleButtonData.GetPrimaryButtonText(speciesObject);
        }
        // A provider that returns null still leaves the species id as the label.
        if (speciesName == null) speciesName = speciesObject.id;
        speciesNameText.text = speciesName;
    }
}
