/*
 * Shows one neuron of a network view. Setup binds the neuron and the owning BotNNetPanel,
 * ConnectNeuronDeps then draws a connector sprite to each neuron it depends on, and Update tints
 * the sprite every frame from the neuron's last value. Hovering shows the neuron's text, and a
 * click raises onNeuronSelect with the neuron.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class NeuronDisplayPrefab : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
	public class NeuronSelectEvent : UnityEvent<BaseNeuron>{}

	protected BaseNeuron _neuron;

	public Text neuronTypeText;

	public Image neuronSprite;

	public bool	isOver;

	public GameObject neuronDepPrefab;

	private BotNNetPanel botNNetPanel;

	public List<GameObject> neuronDepGameObjects = new List<GameObject>();

	public NeuronSelectEvent onNeuronSelect = new NeuronSelectEvent();
	
	public void Setup (BaseNeuron neuron, BotNNetPanel _botNNetPanel) {
		this._neuron = neuron;
		this.botNNetPanel = _botNNetPanel;
		this.neuronTypeText.gameObject.SetActive (false);
	}

	public BaseNeuron neuron{
		get{
			return _neuron;
		}
	}

	void Start () {
	}

	// create neuron deps after all other methods are created
	public void ConnectNeuronDeps(){
		
		// Each dependency's display must already exist on the panel, because AddNeuronDep looks it
		// up by id.
		foreach (NeuronDep neuronDep in _neuron.dependencies) {
			AddNeuronDep (neuronDep);
		}
	}

	private void AddNeuronDep(NeuronDep neuronDep){
		// find the other neuron based on its id
		NeuronDisplayPrefab dep = botNNetPanel.GetNeuronDisplayPrefabById (neuronDep.depNeuron.id);


		// The rotation comes from Vector2.Angle between the two world positions taken as vectors
		// from the origin; the sprite length is the distance between them, with a fixed height of
		// 10.
		float angle = Vector2.Angle (dep.transform.position, transform.position);
		GameObject connector = Instantiate (neuronDepPrefab, transform.position, Quaternion.Euler (new Vector3 (0, 0, angle)));

		connector.transform.SetParent (botNNetPanel.neuronDisplayBoard.transform, false);

		Vector3 diff = dep.transform.position - transform.position;

		SpriteRenderer spriteRenderer = connector.GetComponentInChildren<SpriteRenderer> ();
		spriteRenderer.size = new Vector2 (diff.magnitude, 10);
	}

	void Update () {
		if (neuron == null) {
			return;
		}

		neuronTypeText.text = neuron.ToString ();

		Color color = CTColor.Red1;
		switch (neuron._base_type) {
		case "output":
			// Output values are mapped from 0..1 to -1..1: 0.1 becomes -0.8, giving blue at alpha
			// 0.25 + 0.75 * 0.8 = 0.85, while 0.5 gives red at the minimum alpha 0.25.
			float val = neuron.lastValue * 2 - 1;
			if(val < 0){
				color = CTColor.Blue1;
			}
			color.a = 0.25f + .75f * Mathf.Abs (val);
			break;
		default:
			// Other neurons use the value directly: exactly 0 is white, negative is blue and
			// positive is red, with alpha rising from 0.25 by three quarters of the magnitude.
			if(neuron.lastValue.Equals(0)){
				color = Color.white;
			}else if(neuron.lastValue < 0){
				color = CTColor.Blue1;
			}
			color.a = 0.25f + .75f * Mathf.Abs (neuron.lastValue);
			break;
		}


		neuronSprite.color = color;
	}

	#region IPointerHandler implementation

	public void OnPointerEnter (PointerEventData eventData)
	{
		this.isOver = true;
		this.neuronTypeText.gameObject.SetActive (true);
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		this.isOver = false;
		this.neuronTypeText.gameObject.SetActive (false);
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		onNeuronSelect.Invoke (neuron);
	}
	#endregion
}
