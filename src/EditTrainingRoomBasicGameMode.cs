/*
 * A game mode that differs from the base mode only in opening the training-room edit UI as its
 * menu.
 */
using UnityEngine;

public class EditTrainingRoomBasicGameMode : BaseGameMode
{
    public override string type { get { return "EDIT_TRAINING_ROOM_BASIC"; } }

    protected override void ShowMenus()
    {
        GameManager.instance.menuManager.ShowTrainingRoomEditUI();
    }
}
