/*
 * Fills a scrolling list with one pooled button per bot controller and exposes
 * onSelectBotController for listeners. Setup hides the buttons from the previous call.
 * AddGameObject then either reuses an inactive button from the pool or instantiates the prefab,
 * and calls Setup on its BotSingleButton with the controller and this view. Buttons are only
 * deactivated, never destroyed here, so later calls can reuse them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ricimi;

public class BotListScrollView : MonoBehaviour
{

	public class BotControllerSelectEvent : UnityEvent< BotController, BotSingleButton > {}
	/// <summary>
	/// Supplies button texts for a controller. Setup stores it, and the one-argument overload
	/// stores null.
	/// </summary>
	public interface IBotControllerSingleButtonData {
		string GetSecondaryButtonText( BotController botController );
		string GetPrimaryButtonText( BotController botController );
	}

	public GameObject buttonPrefab;
	public Transform contentPanel;
    public IBotControllerSingleButtonData botControllerSingleButtonData;
    public List<BotSingleButton> botControllerSingleButtons = new List<BotSingleButton>();

	public BotControllerSelectEvent onSelectBotController = new BotControllerSelectEvent();

	/// <summary>
	/// Holds every button instantiated by this view; AddGameObject asks it for an inactive one
	/// before making a new one.
	/// </summary>
	protected ObjectPoolCollection botButtonObjectPool = new ObjectPoolCollection();

	public bool destroyOnDeath = true;

	void Start(){}

    public void Setup( List<BotController> botControllers ){
        this.Setup( botControllers, null );
    }
	/// <summary>
	/// Earlier buttons are hidden and dropped from the list but stay in the pool, so they can be
	/// reused below.
	/// </summary>
	public void Setup( List<BotController> botControllers, IBotControllerSingleButtonData _botControllerSingleButtonData ){
        foreach( BotSingleButton botControllerSingleButton in this.botControllerSingleButtons ){
           	if( botControllerSingleButton != null ){
               	botControllerSingleButton.gameObject.SetActive( false );
			}
		}
        this.botControllerSingleButtons.Clear();

        this.botControllerSingleButtonData = _botControllerSingleButtonData;
		foreach( BotController botController in botControllers ){
			AddGameObject( botController );
		}
	}

    public void AddGameObject( BotController botController ){
		GameObject singleButtonInstance = this.botButtonObjectPool.GetInActive();
        if( singleButtonInstance == null ){
        	singleButtonInstance = Instantiate( this.buttonPrefab );
			// The button is detached, activated, then parented with worldPositionStays false, so
			// it takes the content panel's local layout instead of keeping a world position.
			singleButtonInstance.transform.SetParent( null );
        	singleButtonInstance.SetActive( true );
			singleButtonInstance.transform.SetParent( this.contentPanel, false );

        	this.botButtonObjectPool.objects.Add( singleButtonInstance );
		} else {
        	singleButtonInstance.SetActive( true );
		}

		BotSingleButton botSingleButton = singleButtonInstance.GetComponent<BotSingleButton>();
		if( botSingleButton == null ){
			// GetType here gives the prefab's GameObject type name, not a component name.
			throw new Exception( this.buttonPrefab.name + " - " + this.buttonPrefab.GetType().Name + " - is missing `BotSingleButton` Component " );
		}
        // Copied before Setup so the button has the view's setting when it is set up.
        botSingleButton.destroyOnDeath = this.destroyOnDeath;

		botSingleButton.Setup( botController, this );

		this.botControllerSingleButtons.Add( botSingleButton );
	}

    /// <summary>
    /// Deactivating the button lets the pool hand it out again. It is also dropped from the active
    /// list.
    /// </summary>
    public void RemoveGameObject( BotSingleButton botSingleButton ){
        botSingleButton.gameObject.SetActive( false );
        this.botControllerSingleButtons.Remove( botSingleButton );
    }

}
