/*
 * Shows a panel describing selected entities, with their count. When every selected entity shares
 * one type and that type is "FactoryEntity", it opens the factory form and routes the update
 * button to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelBuilderSelectedEntityPanel : MonoBehaviour
{
    public Text entityInfoText;
    public Button updateButton;
    public Button closeButton;
    public FactoryEntityForm factoryEntityForm;
    private List<EntityObject> selectedEntities = new List<EntityObject>();
    public string selectedEntityType;

    void Start()
    {
        updateButton.onClick.AddListener(UpdateButtonClickEvent);
        closeButton.onClick.AddListener(CloseButtonClickEvent);
    }

    public void Show(List<EntityObject> _selectedEntities) {
        this.gameObject.SetActive(true);

        this.factoryEntityForm.gameObject.SetActive(false);

        // The list is kept by reference and not copied.
        selectedEntities = _selectedEntities;
        this.gameObject.SetActive(true);

        entityInfoText.text = "Selected Count: " + selectedEntities.Count;

        List<string> selectedEntityTypes = new List<string>();
        foreach (EntityObject entityObject in this.selectedEntities)
        {
            if (!selectedEntityTypes.Contains(entityObject._real_type))
            {
                selectedEntityTypes.Add(entityObject._real_type);
            }
        }

        // Covers an empty list (zero types) as well as mixed types. Clearing selectedEntityType
        // makes the update button do nothing.
        if (selectedEntityTypes.Count != 1)
        {
            selectedEntityType = null;
            return;
        }

        selectedEntityType = selectedEntityTypes[0];

        switch (selectedEntityType) {
            case "FactoryEntity":
                this.factoryEntityForm.Show(selectedEntities);
                break;
        }
    }

    void CloseButtonClickEvent() {
        this.gameObject.SetActive(false);
    }

    void UpdateButtonClickEvent()
    {
        switch (selectedEntityType)
        {
            case "FactoryEntity":
                this.factoryEntityForm.UpdateEntities();
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
