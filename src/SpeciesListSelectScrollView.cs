/*
 * A scroll list of species buttons whose button objects are pooled. Setup deactivates the current
 * buttons, clears the tracked list and adds one button per species. AddGameObject reuses an
 * inactive pooled object when the pool has one and instantiates the prefab otherwise. Each button
 * is given this view, so its click raises onSelectSpeciesObject and its label can come from the
 * optional text provider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SpeciesListSelectScrollView : MonoBehaviour
{
    /// <summary>
    /// Optional provider of button labels; SpeciesObjectSingleButton uses only the primary text.
    /// </summary>
    public interface ISpeceisObjectSingleButtonData {
        string GetSecondaryButtonText(SpeciesObject speciesObject);
        string GetPrimaryButtonText(SpeciesObject speciesObject);
    }
    public class SpeciesObjectSelectEvent: UnityEvent<SpeciesObject> { }
    public GameObject buttonPrefab;

    public Transform contentPanel;

    /// <summary>
    /// Set on every Setup; the one-argument overload resets it to null, so buttons fall back to the
    /// species id.
    /// </summary>
    public ISpeceisObjectSingleButtonData speceisObjectSingleButtonData;

    /// <summary>
    /// Buttons currently shown; it is cleared on each Setup, but the objects stay in the pool.
    /// </summary>
    public List<SpeciesObjectSingleButton> speciesObjectSingleButtons = new List<SpeciesObjectSingleButton>();

    public SpeciesObjectSelectEvent onSelectSpeciesObject = new SpeciesObjectSelectEvent();

    protected ObjectPoolCollection speciesButtonObjectPool = new ObjectPoolCollection();

    // Start is called before the first frame update
    void Start(){
    }

    public void Setup(List<SpeciesObject> speciesObjects) {
        Setup(speciesObjects, null);
    }
    /// <summary>
    /// Old buttons are only deactivated, not destroyed, so they stay in the pool for reuse.
    /// </summary>
    public void Setup(List<SpeciesObject> speciesObjects, ISpeceisObjectSingleButtonData _speceisObjectSingleButtonData) {

        foreach (SpeciesObjectSingleButton speciesObjectSingleButton_i in speciesObjectSingleButtons) {
            if (speciesObjectSingleButton_i != null) {
                speciesObjectSingleButton_i.gameObject.SetActive(false);
            }
        }
        speciesObjectSingleButtons.Clear();

        speceisObjectSingleButtonData = _speceisObjectSingleButtonData;

        // Buttons are added in list order, so a list sorted by the caller keeps its order on
        // screen.
        foreach (SpeciesObject speciesObject_i in speciesObjects) {
            this.AddGameObject(speciesObject_i);
        }
    }

    // Update is called once per frame
    void Update(){
    }

    public void AddGameObject(SpeciesObject speciesObject) {

        // A null from the pool means no reusable object is available, so a new one is made and
        // registered with the pool.
        GameObject buttonObject = speciesButtonObjectPool.GetInActive();
        if (buttonObject == null) {
            buttonObject = GameObject.Instantiate(buttonPrefab);
            buttonObject.transform.SetParent(null);
            // Passing false keeps the prefab's local layout values under the content panel,
            // instead of keeping its world position.
            buttonObject.transform.SetParent(contentPanel, false);
            speciesButtonObjectPool.objects.Add(buttonObject);
            buttonObject.SetActive(true);
        }
        else {
            buttonObject.SetActive(true);
        }

        SpeciesObjectSingleButton speciesObjectSingleButton = buttonObject.GetComponent<SpeciesObjectSingleButton>();
        // Setup runs on both the new path and the reuse path, so a reused button is rebound to the
        // new species.
        speciesObjectSingleButton.Setup(speciesObject, this);
        speciesObjectSingleButtons.Add(speciesObjectSingleButton);
    }
}
