/*
 * Saves the training room being edited when the save button is clicked. With no room loaded, it
 * creates one named from the input, stores it on GameManager and lays out a starter tile grid;
 * otherwise it only renames the loaded room. Either way the room is saved and the room list is
 * shown.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class TrainingRoomEditPanel : MonoBehaviour
{
    public Button trainingRoomSaveButton;
    public InputField trainingRoomNameInputField;
    public Dropdown trainingRoomTemplateDropdown;

    // Start is called before the first frame update
    void Start()
    {
        trainingRoomSaveButton.onClick.AddListener(TrainingRoomSaveButtonClick);
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void TrainingRoomSaveButtonClick() {
        InputField input_field = trainingRoomNameInputField.GetComponent<InputField>();
        string input_field_text = input_field.text;

        // Keeps only letters, digits, spaces and hyphens for the file name, so "Arena #2!" becomes
        // "Arena 2"; the unfiltered text remains the display name.
        string fileName = Regex.Replace(input_field_text, "[^a-zA-Z0-9 -]", string.Empty);

        if(GameManager.instance.trainingRoomData == null)
            SetupTemplate(GameManager.instance.trainingRoomData = GameManager.instance.chaosTrainerData.CreateTraingingRoom(fileName, input_field_text));
        else
            GameManager.instance.trainingRoomData.name = input_field_text;



        GameManager.instance.trainingRoomData.Save();
        GameManager.instance.menuManager.ShowTrainingRoomList();   
    }

    /// <summary>
    /// Fills a 9 by 9 grid: the border is wall, the inner cells of row z = 4 are lava and the rest
    /// is floor, giving 32, 7 and 42 tiles. The literals 8 and 4 assume gridSize is 9.
    /// </summary>
    void SetupTemplate(TrainingRoomData trainingRoomData) {
        int gridSize = 9;

        for (int x = 0; x < gridSize; x++)
        {
            for (int z = 0; z < gridSize; z++)
            {
                if (z == 0 || z == 8 || x == 0 || x == 8) {
                    trainingRoomData.tiles.Add(new TrainingRoomData.Tile(x, z, "OuterWall1"));
                    continue;
                } else if (z == 4) {
                    trainingRoomData.tiles.Add(new TrainingRoomData.Tile(x, z, "LavaTile"));
                    continue;
                }
                //add FLOOR1
                trainingRoomData.tiles.Add(new TrainingRoomData.Tile(x, z, "Floor1"));
            }

        }

    }

    void Show() { 
       
    
    }

}
