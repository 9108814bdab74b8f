/*
 * Edits one or more factory entities at once. Awake fills the product dropdown with the prefab
 * manager's entity names plus one final extra option. Show casts the given objects to
 * FactoryEntity and loads the first one's values into the form, and UpdateEntities writes the
 * form's values to every entity.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FactoryEntityForm : MonoBehaviour
{
    public Dropdown entityPrefabDropdown;
    public InputField productsToBuildOnTriggerInputField;

    public List<FactoryEntity> entityObjects = new List<FactoryEntity>();

    public void Show(List<EntityObject> _entityObjects)
    {
        gameObject.SetActive(true);

        // Cast the EntityObject to FactoryEntity
        this.entityObjects.Clear();
        foreach (EntityObject entityObject in _entityObjects) {
            // Throws InvalidCastException if any object is not a FactoryEntity.
            this.entityObjects.Add((FactoryEntity) entityObject);
        }

        // With no entities the form stays open showing its previous values.
        if (this.entityObjects.Count == 0) {
            return;
        }

        this.productsToBuildOnTriggerInputField.text = this.entityObjects[0].productsToBuildOnTrigger.ToString();

        for (int i = 0; i < this.entityPrefabDropdown.options.Count; i++) {
            if (this.entityPrefabDropdown.options[i].text == this.entityObjects[0].productPrefabName) {
                this.entityPrefabDropdown.value = i;
            }          
        }
    }

    void Awake()
    {
        var entities = GameManager.instance.prefabManager.entities;

        foreach(var entity in entities) {
            this.entityPrefabDropdown.options.Add(new Dropdown.OptionData(entity.name));
        }

        this.entityPrefabDropdown.options.Add(new Dropdown.OptionData("SUPER_DROPDOWN_HACK"));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateEntities() {
        foreach (var entityObject in entityObjects) {
            entityObject.productPrefabName = entityPrefabDropdown.options[entityPrefabDropdown.value].text;
            // int.Parse throws on non-numeric input after this entity's product name has already
            // been set.
            entityObject.productsToBuildOnTrigger = int.Parse(productsToBuildOnTriggerInputField.text);
        }
    }
}
