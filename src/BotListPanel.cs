/*
 * Lists living bots and opens the detail panel for the one picked. Show activates the panel, and
 * SetupBotList hands every bot from botManager whose entity exists and isAlive to the scroll view.
 * Start subscribes to the scroll view's selection event, which routes the chosen controller to
 * botDetailPanel.Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ricimi;

public class BotListPanel : MonoBehaviour
{
	public BotListScrollView botListScrollView;
	/// <summary>
	/// Forwards to the scroll view, which copies the value onto each button it sets up.
	/// </summary>
	public bool destroyOnDeath {
		get {
			return this.botListScrollView.destroyOnDeath;
		}
		set {
			this.botListScrollView.destroyOnDeath = value;
		}
	}

	void Start(){
        this.botListScrollView.onSelectBotController.AddListener( OnBotSingleButtonClickEvent );
	}
	public void Show(){
		this.gameObject.SetActive( true );
		SetupBotList();
	}
    public void SetupBotList(){

        ICollection<string> botIds = GameManager.instance.botManager.BotIds();
        List<BotController> botControllers = new List<BotController>();
        foreach( string botId in botIds ){
            BotController botController = GameManager.instance.botManager.GetBot( botId );
            if( botController.entity != null && botController.entity.isAlive() ){
                botControllers.Add( botController );
            }
        }
		this.botListScrollView.Setup( botControllers );
    }
	public void OnBotSingleButtonClickEvent( BotController botController, BotSingleButton botSingleButton ){
		GameManager.instance.menuManager.botDetailPanel.Show( botController );
	}
}
