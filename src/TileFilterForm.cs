/*
 * A filter form with one toggle per tile prefab plus a force-climb toggle. Reading tileFilterData
 * rebuilds the stored object from the toggle states. Writing it pushes its values back onto the
 * toggles. Start creates the tile toggles from the prefab manager's tile list, each named after
 * its prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TileFilterForm : MonoBehaviour
{
    
    public Toggle forceClimbToggle;
    public Toggle hasSeenBeforeToggle;
    public Toggle hasEnteredBeforeToggle;
    public Transform tileMultiSelectScrollViewContent;
    public GameObject tileMultiSelectScrollViewTogglePrefab;
    /// <summary>
    /// Backing object; the getter changes it in place and returns the same instance each time.
    /// </summary>
    protected TileFilterData _tileFilterData = new TileFilterData();
    public List<Toggle> tileToggles = new List<Toggle>();

    public TileFilterData tileFilterData {
        get {
            // The getter rebuilds tileTypes from scratch, adding the name of each checked toggle.
            _tileFilterData.forceClimb = forceClimbToggle.isOn;
            _tileFilterData.tileTypes.Clear();
            foreach (Toggle toggle_i in tileToggles) {
                if (toggle_i.isOn) {
                    _tileFilterData.tileTypes.Add(toggle_i.name);
                }
            }
            return _tileFilterData;
        }
        set {

            _tileFilterData = value;
            // Assigning null replaces the stored object with a fresh default and leaves every
            // toggle as it was.
            if(_tileFilterData == null) {
                _tileFilterData = new TileFilterData();
                return;
            }

            forceClimbToggle.isOn = _tileFilterData.forceClimb;


            // Toggles whose names are missing from tileTypes are switched off; names in tileTypes
            // with no matching toggle are ignored.
            foreach (Toggle toggle_i in tileToggles) {
                toggle_i.isOn = _tileFilterData.tileTypes.Contains(toggle_i.name);
            }
        }
    }

    void Start() {
        GameObject[] tiles = GameManager.instance.prefabManager.tiles;
        foreach(GameObject tile_i in tiles) {
            AddToggle(tile_i.name);
        }

        // These two toggles are reset at start and are not read by tileFilterData.
        hasSeenBeforeToggle.isOn = false;
        hasEnteredBeforeToggle.isOn = false;
    }
    private void AddToggle(string tileName) {

        GameObject buttonObject = GameObject.Instantiate(tileMultiSelectScrollViewTogglePrefab);
        buttonObject.transform.SetParent(null);
        buttonObject.SetActive(true);
        buttonObject.transform.SetParent(tileMultiSelectScrollViewContent, false);


        Toggle toggle = buttonObject.GetComponentInChildren<Toggle>();
        // The toggle's object name doubles as the tile type key that tileFilterData reads and
        // writes.
        toggle.name = tileName;
        Text text = buttonObject.GetComponentInChildren<Text>();
        text.text = tileName;
        // Seeds the toggle from data assigned before Start; a setter call before Start saw no
        // toggles yet, so this is where such data takes effect.
        toggle.isOn= _tileFilterData.tileTypes.Contains(toggle.name);
        tileToggles.Add(toggle);
    }

    // Update is called once per frame
    void Update() {
        
    }
    private void ChangeEvent() {

        
    }
}
