/*
 * Multi-select of entity types, with one toggle per prefab-manager entity, each named after that
 * entity. The entityFilterData getter rebuilds the stored filter's type list from the toggles on
 * every read. The setter pushes a filter's types onto the existing toggles, and toggles created
 * later in Start read the stored filter too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EntityFilterForm : MonoBehaviour
{
    protected EntityFilterData _entityFilterData = new EntityFilterData();

    public EntityFilterData entityFilterData {
        get {
            // The returned object is the form's own instance, so each read overwrites entityTypes
            // of any filter passed to the setter earlier.
            this._entityFilterData.entityTypes.Clear();

            foreach(Toggle toggle in entityToggles) {
                if (toggle.isOn)
                    this._entityFilterData.entityTypes.Add(toggle.name);
            }

            return this._entityFilterData;
        }
        set {
            this._entityFilterData = value;

            // A null filter is stored as an empty one and leaves the toggles unchanged.
            if (_entityFilterData == null) {
                this._entityFilterData = new EntityFilterData();
                return;
            }

            foreach(Toggle toggle in entityToggles) {
                toggle.isOn = this._entityFilterData.entityTypes.Contains(toggle.name);
            }
        }
    }

    public Transform entityMultiSelectScrollViewContent;
    public GameObject entityMultiSelectScrollViewTogglePrefab;
    public List<Toggle> entityToggles = new List<Toggle>();

    // Start is called before the first frame update
    void Start()
    {
        var entities = GameManager.instance.prefabManager.entities;

        foreach (var entity in entities) {
            AddToggle(entity.name);
        }
    }

    private void AddToggle(string entityName) {
        GameObject entitySingle = Instantiate(entityMultiSelectScrollViewTogglePrefab);
        entitySingle.transform.SetParent(null);
        entitySingle.SetActive(true);
        entitySingle.transform.SetParent(entityMultiSelectScrollViewContent, false);

        Toggle entityToggle = entitySingle.GetComponentInChildren<Toggle>();
        // The toggle's name is the entity name and is the key matched against entityTypes.
        entityToggle.name = entityName;

        Text toggleText = entitySingle.GetComponentInChildren<Text>();
        toggleText.text = entityName;

        entityToggle.isOn = _entityFilterData.entityTypes.Contains(entityToggle.name);
        
        this.entityToggles.Add(entityToggle);
    }

    private void ChangeEvent() {

    }
}
