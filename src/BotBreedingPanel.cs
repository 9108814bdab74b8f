/*
 * Developer panel that shows two parents' genomes beside the child's in three scroll columns and
 * keeps the columns scrolled together. On demand it breeds a network and logs its diagnostic
 * breakdown. Show fills the columns from a BreedAction, and AddBotButton places each row by parent
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System;

public class BotBreedingPanel : MonoBehaviour {

    public GameObject buttonPrefab;
    public Transform parent1ScrollViewContent;
    public Transform parent2ScrollViewContent;
    public Transform childScrollViewContent;
    public Button closeButton;
    public BreedAction breedAction;
    public Text parent1NameText;
    public Text parent2NameText;
    public ScrollRect scrollRect1;
    public ScrollRect scrollRect2;
    public ScrollRect scrollRectChild;
    public bool currentlyChangingScrollValue = false;
    public Button breedButton;

    public List<BotBreedingButton> buttons = new List<BotBreedingButton>();

	// Use this for initialization
	void Start () {
        closeButton.onClick.AddListener(CloseButtonClickEvent);

        // Each ScrollRect sits two transforms above its content, on the scroll view that holds the
        // viewport.
        scrollRect1 = parent1ScrollViewContent.parent.parent.GetComponent<ScrollRect>();
        scrollRect2 = parent2ScrollViewContent.parent.parent.GetComponent<ScrollRect>();
        scrollRectChild = childScrollViewContent.parent.parent.GetComponent<ScrollRect>();

        scrollRect1.onValueChanged.AddListener(OnScroll1Event);
        scrollRect2.onValueChanged.AddListener(OnScroll2Event);
        scrollRectChild.onValueChanged.AddListener(OnScrollChildEvent);

        breedButton.onClick.AddListener(BreedButtonClickEvent);

        
    }

    /// <summary>
    /// The three scroll handlers copy the moved column's content position to the other two, so each
    /// row stays level across parents and child.
    /// </summary>
    private void OnScroll1Event(Vector2 value) {
        parent2ScrollViewContent.localPosition = parent1ScrollViewContent.localPosition;
        childScrollViewContent.localPosition = parent1ScrollViewContent.localPosition;
    }

    private void OnScroll2Event(Vector2 value) {
        parent1ScrollViewContent.localPosition = parent2ScrollViewContent.localPosition;
        childScrollViewContent.localPosition = parent2ScrollViewContent.localPosition;
    }

    private void OnScrollChildEvent(Vector2 value) {
        parent1ScrollViewContent.localPosition = childScrollViewContent.localPosition;
        parent2ScrollViewContent.localPosition = childScrollViewContent.localPosition;
    }

    /// <summary>
    /// Clears earlier rows, then adds one row per genome to each parent column and one to the child
    /// column, so row i shows the same innovation genome in all three.
    /// </summary>
    public void Show(BreedAction _breedAction) {

        foreach(BotBreedingButton button in buttons) {
            if(button != null) {
                button.gameObject.SetActive(false);
                Destroy(button.gameObject);
            }

        }
        buttons.Clear();

        breedAction = _breedAction;

        // parentBots is read with keys 0 and 1, so a breed action needs both entries present.
        parent1NameText.text = breedAction.parentBots[0].botController.id + " " + breedAction.parentBots[0].botController.speciesObject.id;
        parent2NameText.text = breedAction.parentBots[1].botController.id + " " + breedAction.parentBots[1].botController.speciesObject.id;
        foreach(BreedAction.GenomeHolder genomeHolder in breedAction.innovationGenomes.Values) {
            foreach(BreedAction.ParentHolder parentHolder in breedAction.parentBots.Values) {
                AddBotButton(genomeHolder, parentHolder); 
                
            }
            // A null parent sends the row to the child column.
            AddBotButton(genomeHolder, null);
        }
    }

    

    public void AddBotButton(BreedAction.GenomeHolder genomeHolder, BreedAction.ParentHolder parentHolder) {
        Transform parent = null;
        int parentIndex = -1;
        if(parentHolder != null) {
            parentIndex = parentHolder.parentIndex;
        }

        // Index -1 means the child, 0 and 1 the two parents; any other index throws.
        switch (parentIndex) {
            case -1:
                parent = childScrollViewContent;
                break;
            case 0:
                parent = parent1ScrollViewContent;
                break;
            case 1:
                parent = parent2ScrollViewContent;
                break;
            default:
                throw new Exception("Invalid ParentIndex: " + parentHolder.parentIndex);
        }
        GameObject newObj = Instantiate(buttonPrefab);
        
        // Passing false to SetParent keeps the prefab's local layout instead of its world position
        // under the new column.
        newObj.transform.SetParent(null);
        newObj.SetActive(true);
        newObj.transform.SetParent(parent, false);


        BotBreedingButton botBreedingButton = newObj.GetComponent<BotBreedingButton>();

        botBreedingButton.Setup(genomeHolder, parentHolder, this);
        buttons.Add(botBreedingButton);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void CloseButtonClickEvent() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a child network from the current breed action and logs the diagnostic manager's
    /// species and bot breakdowns for it; the network is not stored here.
    /// </summary>
    private void BreedButtonClickEvent() {
        NNet nNet = breedAction.GenerateNNet();

        DiagnosticManager.NNetDebugData debugData = GameManager.instance.diagnosticManager.DebugNNet(nNet);
        foreach(string key in debugData.speciesBreakdown.Keys) {
            Debug.Log(key + " - " + debugData.speciesBreakdown[key]);
        }

        foreach(string key in debugData.botBreakdown.Keys) {
            Debug.Log(key + " - " + debugData.botBreakdown[key]);
        }

    }

}
