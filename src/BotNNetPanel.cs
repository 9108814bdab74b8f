/*
 * Draws a bot's neural network as a radial diagram on a UI board and shows text details for the
 * whole network, a selected neuron or one connection. Show counts neurons by kind to set angular
 * spacing, places one display prefab per neuron through InitNeuron, then UpdateNeuronDeps draws a
 * pooled LineRenderer for each dependency between placed displays. The neurons dictionary, keyed
 * by neuron id, is the shared state that DrawNeuronDeps reads, so every neuron must be placed
 * before any line is drawn. Selecting a neuron restyles the lines and reveals a slider that
 * switches diagnostics for that neuron.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class BotNNetPanel : MonoBehaviour {
	/// <summary>
	/// Ties one drawn line to the dependency it shows and the neuron owning that dependency, so the
	/// zoom and selection handlers can restyle the line from the dependency's weight and enabled
	/// flag.
	/// </summary>
	public class NeuronDepLineHolder {
		public BaseNeuron baseNeuron;
		public NeuronDep neuronDep;
		public LineRenderer lineRenderer;
	}
    protected BotController botController;
    /// <summary>
    /// Filled by InitNeuron; DrawNeuronDeps looks up both line ends here, so a dependency on an id
    /// that was never placed throws.
    /// </summary>
    protected IDictionary<string, NeuronDisplayPrefab> neurons = new Dictionary<string, NeuronDisplayPrefab>();
    /// <summary>
    /// Keyed by placement order 0, 1, 2, so Count is both the next key and the slot number
    /// InitNeuron uses for the angle.
    /// </summary>
    protected IDictionary<int, NeuronDisplayPrefab> outputNeurons = new Dictionary<int, NeuronDisplayPrefab>();
    /// <summary>
    /// Counts every input neuron, eye inputs included; non-eye placement subtracts the eye total to
    /// find its own slot.
    /// </summary>
    protected IDictionary<int, NeuronDisplayPrefab> inputNeurons = new Dictionary<int, NeuronDisplayPrefab>();
    /// <summary>
    /// Hidden displays grouped by layer, then by order within the layer; placement angles use the
    /// total across all layers.
    /// </summary>
    protected IDictionary<int, IDictionary<int, NeuronDisplayPrefab>> hiddenNeurons = new Dictionary<int, IDictionary<int, NeuronDisplayPrefab>>();
    public GameObject neuronDisplayBoard;
    public GameObject neuronDisplayPrefab;
    public Slider debugToggle;
    public Text infoText;
    public BaseNeuron selectedBaseNeuron;
    protected int hiddenLayerCount;
    /// <summary>
    /// Rebuilt by UpdateNeuronDeps; the GameObjects behind these lines are recycled through
    /// lineObjectPool rather than destroyed.
    /// </summary>
    protected List<NeuronDepLineHolder> lines = new List<NeuronDepLineHolder>();
    protected ObjectPoolCollection lineObjectPool = new ObjectPoolCollection();
    protected RectTransform rectTransform;
    /// <summary>
    /// Half the board's width and height, used both as the origin offset and as the radius scale
    /// for every ring.
    /// </summary>
    protected Vector2 centerVector;
    protected float hiddenNeuronSpacingDeg;
    protected float inputSpacingDeg;
    protected float outputSpacingDeg;
    /// <summary>
    /// Per eye id, how many eye inputs have been placed so far; pushes later ones outward and is
    /// subtracted from input slot numbers.
    /// </summary>
    public Dictionary<string, int> eyesCounts = new Dictionary<string, int>();
    public RawImage cameraRawImage;
    private void Start() {
        // Line widths depend on the camera's UI line base width, so they are recomputed whenever
        // the zoom changes.
        GameManager.instance.cameraManager.OnZoomChange(new UnityAction(OnZoomChange));
        debugToggle.onValueChanged.AddListener(new UnityAction<float>(DebugToggleValueChangeEvent));
    }
    private void CloseButtonClickEvent() {
        gameObject.SetActive(false);
        botController = null;
        Clear();
    }
    public NeuronDisplayPrefab GetNeuronDisplayPrefabById(string _id) {
        // The dictionary indexer throws KeyNotFoundException for an id not placed since the last
        // Clear.
        return neurons[_id];
    }
    public void Show(BotController _botController) {
        gameObject.SetActive(true);
        this.botController = _botController;
        // Every later step reads nNet.neurons, so a controller without a network is rejected here.
        if (_botController.nNet == null) {
            throw new Exception("BotController with null `nNet`");
        }
        // Without an entity the camera preview is hidden; otherwise the camera manager follows the
        // entity with the "NNET" argument as given.
        if (cameraRawImage != null) {
            if (botController.entity == null) {
                cameraRawImage.gameObject.SetActive(false);
            } else {
                cameraRawImage.gameObject.SetActive(true);
                GameManager.instance.cameraManager.FollowPlayer(botController.entity, "NNET");
            }
        }
        // Must precede placement, because InitNeuron registers ids with Dictionary.Add, which
        // throws on a key left from an earlier Show.
        Clear();
        this.rectTransform = (RectTransform)this.neuronDisplayBoard.transform;
        this.centerVector = new Vector2(this.rectTransform.rect.width / 2, this.rectTransform.rect.height / 2);
        // Counts set the spacing: inputs and outputs each spread over 180 degrees, hidden neurons
        // over 360. CanSeeInput neurons are left out because they are placed at their eye's angle
        // instead.
        int outputNeuronCount = 0;
        int inputNeuronCount = 0;
        int hiddenNeuronCount = 0;
        foreach (BaseNeuron neuron in _botController.nNet.neurons.Values) {
            switch (neuron._base_type) {
                case "output": outputNeuronCount++; break;
                case "hidden": hiddenNeuronCount++; break;
                case "input":
                    switch (neuron.GetType().Name) {
                        case "CanSeeInput": break;
                        default: inputNeuronCount++; break;
                    }
                break;
            }
        }
        // For example 4 counted inputs give 45 degrees each, so slots sit at (k + 0.5) * 45: 22.5,
        // 67.5, 112.5 and 157.5.
        this.inputSpacingDeg = 180f / inputNeuronCount;
        this.outputSpacingDeg = 180f / outputNeuronCount;
        // With no hidden neurons the spacing keeps its previous value, which is then never read
        // since no hidden neuron is placed.
        if (!hiddenNeuronCount.Equals(0)) {
            this.hiddenNeuronSpacingDeg = 360f / hiddenNeuronCount;
        }
        foreach (BaseNeuron neuron in _botController.nNet.neurons.Values) {
            this.InitNeuron(neuron);
        }
        // Runs only after every display exists, since each line takes both endpoints' positions.
        this.UpdateNeuronDeps();
        DiagnosticManager.NNetDebugData data = GameManager.instance.diagnosticManager.DebugNNet(
            _botController.nNet
        );
        infoText.text = string.Empty;
        // Lists the mutation history in reverse of the network's stored order, then genome totals
        // and the per-species and per-bot counts from the diagnostic manager.
        List<string> historyInfo = new List<string>();
        foreach (NNetData.NNetMutateHistory mutateHistory in _botController.nNet.history) {
            historyInfo.Add(mutateHistory.ToString());
        }
        historyInfo.Reverse();
        foreach (string info in historyInfo) {
            infoText.text += info + "\n";
        }
        infoText.text += "---------------------------\n";
        infoText.text += "Total Genomes: " + data.totalGenomeCount + "\n";
        infoText.text += "---------------------------\n";
        foreach (string speciesId in data.speciesBreakdown.Keys) {
            infoText.text += speciesId + " - " + data.speciesBreakdown[speciesId] + "\n";
        }
        infoText.text += "---------------------------\n";
        foreach (string botNNetId in data.botBreakdown.Keys) {
            infoText.text += botNNetId + " - " + data.botBreakdown[botNNetId] + "\n";
        }
        // The slider acts on a selected neuron, so it stays hidden until NeuronSelectEvent shows
        // it.
        this.debugToggle.gameObject.SetActive(false);
    }
    private void OnZoomChange() {
        foreach (NeuronDepLineHolder line in lines) {
            // Width grows with the absolute weight plus 0.2, so zero-weight lines stay visible;
            // weight -1.5 with base width 2 gives 2 * 1.7 = 3.4.
            line.lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth() * (Mathf.Abs((float)line.neuronDep.weight) + 0.2f);
            line.lineRenderer.endWidth = line.lineRenderer.startWidth;
        }
    }
    private void UpdateNeuronDeps() {
        // Lines are only hidden so lineObjectPool can hand their objects out again; the holder
        // list is then rebuilt from scratch.
        foreach (NeuronDepLineHolder line in lines) {
            if (line != null) line.lineRenderer.gameObject.SetActive(false);
        }
        lines.Clear();
        foreach (NeuronDisplayPrefab neuronDisplay in neurons.Values) {
            this.DrawNeuronDeps(neuronDisplay);
        }
    }
    public void Clear() {
        List<NeuronDisplayPrefab> removalList = new List<NeuronDisplayPrefab>();
        foreach (NeuronDisplayPrefab neuronDisplay in neurons.Values) {
            removalList.Add(neuronDisplay);
        }
        foreach (NeuronDisplayPrefab neuronDisplay in removalList) {
            neuronDisplay.gameObject.SetActive(false);
            Destroy(neuronDisplay.gameObject);
            Destroy(neuronDisplay);
        }
        // Unlike UpdateNeuronDeps this leaves the holder list filled; Show rebuilds it through
        // UpdateNeuronDeps.
        foreach (NeuronDepLineHolder line in lines) {
            if (line != null) line.lineRenderer.gameObject.SetActive(false);
        }
        this.neurons.Clear();
        this.outputNeurons.Clear();
        this.inputNeurons.Clear();
        this.hiddenNeurons.Clear();
        // Resetting restarts eye-input offsets and non-eye input slot numbering at zero for the
        // next network.
        eyesCounts.Clear();
    }
    /// <summary>
    /// Picks a position from the neuron's kind and how many of that kind are already placed,
    /// creates a display there and registers it by id and by kind. Relies on centerVector and the
    /// spacing fields that Show sets first.
    /// </summary>
    public NeuronDisplayPrefab InitNeuron(BaseNeuron neuron) {
        Vector2 neuronPos = new Vector2();
        float degrees = 0f;
        switch (neuron._base_type) {
            case "output":
                // Outputs sit at 0.8 of the half-height. With 2 outputs the spacing is 90, so the
                // vertical vector is rotated by 45 for the first and 135 for the second.
                degrees = (this.outputNeurons.Count + 0.5f) * this.outputSpacingDeg;
                neuronPos.y = centerVector.y * 0.8f;
                neuronPos = Vector2X.Rotate(neuronPos, degrees);
                neuronPos = neuronPos + this.centerVector;
                break;
            case "input":
                // Default radius for non-eye inputs; eye inputs replace it.
                float distFromCenter = 0.6f;
                switch (neuron.GetType().Name) {
                    case "CanSeeInput": 
                        CanSeeInput canSeeInput = (CanSeeInput)neuron;
                        Eye eye = canSeeInput.eye;
                        // A neuron without an attached eye is resolved by index from the bot's eye
                        // manager; an unknown index throws.
                        if (!eye) {
                            if (!botController.botEyeManager.eyes.ContainsKey(canSeeInput.eyeIndex)) {
                                throw new Exception("Invalid Eye Index: " + canSeeInput.eyeIndex);
                            }
                            eye = botController.botEyeManager.eyes[canSeeInput.eyeIndex];
                        }
                        degrees = eye.eyeData.angle;
                        if (!eyesCounts.ContainsKey(eye.eyeData.id)) {
                            eyesCounts.Add(eye.eyeData.id, 0);
                        }
                        // Inputs sharing an eye stack outward along its angle: 0.7 for the first,
                        // 0.75 for the next, then 0.8.
                        distFromCenter = eyesCounts[eye.eyeData.id] * 0.05f + 0.7f;
                        eyesCounts[eye.eyeData.id]++;
                        break;
                    default:
                        // inputNeurons also counts eye inputs, so subtracting them gives this
                        // neuron's slot among non-eye inputs; 3 placed with 2 on eyes gives slot
                        // 1, which at 45 degree spacing is 67.5.
                        degrees =  ((this.inputNeurons.Count - eyesCounts.Values.Sum()) + 0.5f) * this.inputSpacingDeg;
                        break;
                }
                neuronPos.y = centerVector.y * distFromCenter;
                // Inputs alone are offset by -90 degrees, and eye angles are read in this same
                // shifted frame.
                neuronPos = Vector2X.Rotate(neuronPos, degrees - 90f);
                neuronPos = neuronPos + this.centerVector;
                break;
            case "hidden":
                // Hidden neurons share one ring at 0.4 of the half-height, numbered across all
                // layers, so the layer does not change position.
                degrees =  (this.hiddenNeurons.Values.Sum(layer => layer.Count) + 0.5f) * this.hiddenNeuronSpacingDeg;
                neuronPos.y = centerVector.y * 0.4f;
                neuronPos = Vector2X.Rotate(neuronPos, degrees);
                neuronPos = neuronPos + this.centerVector;
                break;
        }
        GameObject neuronObject = Instantiate(this.neuronDisplayPrefab, neuronPos, Quaternion.identity);
        // Passing false keeps the computed coordinates as local positions on the board, which
        // DrawNeuronDeps reads as line endpoints.
        neuronObject.transform.SetParent(this.neuronDisplayBoard.transform, false);
        NeuronDisplayPrefab prefab = neuronObject.GetComponent<NeuronDisplayPrefab>();
        // Dictionary.Add throws on a duplicate neuron id.
        this.neurons.Add(neuron.id, prefab);
        prefab.Setup(neuron, this);
        switch (neuron._base_type) {
            case "output":
                this.outputNeurons.Add(this.outputNeurons.Count, prefab);
            break;
            case "input":
                this.inputNeurons.Add(this.inputNeurons.Count, prefab);
            break;
            case "hidden":
                HiddenNeuron hiddenNeuron = (HiddenNeuron)neuron;
                if (!this.hiddenNeurons.ContainsKey(hiddenNeuron.layer)) {
                    this.hiddenNeurons.Add(hiddenNeuron.layer, new Dictionary<int, NeuronDisplayPrefab>());
                }
                // Each layer numbers its own displays 0, 1, 2 by its current count.
                this.hiddenNeurons[hiddenNeuron.layer].Add(this.hiddenNeurons[hiddenNeuron.layer].Count, prefab);
            break;
        }
        prefab.onNeuronSelect.AddListener(new UnityAction<BaseNeuron>(this.NeuronSelectEvent));
        return prefab;
    }
    /// <summary>
    /// With a live entity the neuron's evaluated flag is cleared and it is evaluated again before
    /// lastValue is shown below.
    /// </summary>
    private void NeuronSelectEvent(BaseNeuron baseNeuron) {
        if (botController.entity != null) {
            baseNeuron.hasBeenEvaluatedThisTick = false;
            baseNeuron.Evaluate();
        }
        this.selectedBaseNeuron = baseNeuron;
        this.debugToggle.gameObject.SetActive(true);
        // Changing the slider's value fires onValueChanged, which runs DebugToggleValueChangeEvent
        // for the newly selected neuron.
        this.debugToggle.value = selectedBaseNeuron.debug ? 1 : 0;
        
        infoText.text = string.Empty;
        infoText.text += baseNeuron.id + "\n";
        infoText.text += baseNeuron.GetType().Name + "\n";
        infoText.text += baseNeuron.lastValue + "\n";
        infoText.text += "Origen NNet:" + baseNeuron.origenNNetId + "\n";
        infoText.text += "Origen Gen:" + baseNeuron.origenGen + "\n";
        infoText.text += "Origen Species:" + baseNeuron.origenSpecies + "\n";
        // The selected neuron's own lines get alpha 0.9, or 0.5 if disabled, and are listed in the
        // text; all others drop to 0.3, or 0.05 if disabled. Only alpha changes, so red or blue
        // stays.
        foreach (NeuronDepLineHolder line in lines) {
            Color color = line.lineRenderer.material.color;
            if (line.baseNeuron.id == baseNeuron.id) {
                color.a = 0.9f;
                if (!line.neuronDep.enabled) {
                    color.a = 0.5f;
                }
                infoText.text += "---------------------\n";
                infoText.text += "Dep Neruon Id: " + line.neuronDep.depNeuron.id + "\n";
                infoText.text += "Weight: " + line.neuronDep.weight + "\n";
                infoText.text += "Enabled: " + line.neuronDep.enabled + "\n";
                infoText.text += "Last Value: " + line.neuronDep.lastValue + "\n";
                infoText.text += "Origen Gen: " + line.neuronDep.origenGen + "\n";
                infoText.text += "Origen Species: " + line.neuronDep.origenSpecies + "\n";
                infoText.text += "Origen NNetID: " + line.neuronDep.origenNNetId + "\n";
            } else {
                color.a = 0.3f;
                if (!line.neuronDep.enabled) {
                    color.a = 0.05f;
                }
            }
            line.lineRenderer.material.color = color;
            line.lineRenderer.startColor = color;
            line.lineRenderer.endColor = color;
       }
    }
    private void DrawNeuronDeps(NeuronDisplayPrefab _neuronDisplayPrefab) {
        foreach (NeuronDep neuronDep in _neuronDisplayPrefab.neuron.dependencies) {
            // Throws if the target neuron has no display, which is why Show places all neurons
            // before drawing.
            NeuronDisplayPrefab depNeuronDispPref = neurons[neuronDep.depNeuron.id];
            // Reuses an inactive pooled line when one exists; otherwise creates one, sets its
            // sorting and material once and adds it to the pool.
            GameObject lineObject = lineObjectPool.GetInActive();
            LineRenderer lineRenderer = null;
            if (lineObject == null) {
                lineObject = new GameObject("StatLine");
                lineObject.transform.SetParent(neuronDisplayBoard.transform, false);
                lineRenderer = lineObject.AddComponent<LineRenderer>();
                lineRenderer.sortingOrder = 100;
                lineRenderer.sortingLayerName = "UI";
                lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
                lineObjectPool.objects.Add(lineObject);
            } else {
                lineObject.SetActive(true);
                lineRenderer = lineObject.GetComponent<LineRenderer>();
            }
            lineRenderer.positionCount = 2;
            // Local space so the endpoints match the displays' local positions on the board.
            lineRenderer.useWorldSpace = false;
            lineRenderer.startWidth = GameManager.instance.cameraManager.UILineBaseWidth() * (Mathf.Abs((float)neuronDep.weight) + 0.2f);
            lineRenderer.endWidth = lineRenderer.startWidth;
            Vector3 startPos = _neuronDisplayPrefab.transform.localPosition;
            lineRenderer.SetPosition(0, startPos);
            Vector3 depPos = depNeuronDispPref.transform.localPosition;
            lineRenderer.SetPosition(1, depPos);
            // Zero or positive weight is red, negative is blue; disabled or zero-weight lines are
            // made nearly transparent.
            Color color = CTColor.Red1;
            if (neuronDep.weight < 0) {
                color = CTColor.BrightBlue1;
            }
            color.a = 0.3f;
            if (!neuronDep.enabled || neuronDep.weight.Equals(0)) {
                color.a = 0.05f;
            }
            lineRenderer.material.color = color;
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
            NeuronDepLineHolder holder = new NeuronDepLineHolder();
            holder.lineRenderer = lineRenderer;
            holder.neuronDep = neuronDep;
            holder.baseNeuron = _neuronDisplayPrefab.neuron;
            lines.Add(holder);
        }
    }
    /// <summary>
    /// Expects two neuron ids joined by '|', source first; keeps the last dependency of the source
    /// whose target matches the second id and throws when none matches or the source id is unknown.
    /// </summary>
    private void NeuronDepClickEvent(string neuronIds) {
        string[] mixedIds = neuronIds.Split('|');
        string neuron1Id = mixedIds[0];
        string neuron2Id = mixedIds[1];
        NeuronDep selectedNeuronDep = null;
        BaseNeuron baseNeuron =  botController.nNet.neurons[neuron1Id];
        foreach (NeuronDep neuronDep in baseNeuron.dependencies) {
            if (neuronDep.depNeuron.id == neuron2Id) {
                selectedNeuronDep = neuronDep;
            }
        }
        if (selectedNeuronDep == null) {
            throw new Exception("Could not find NeuronDep: " + neuronIds);
        }
        infoText.text = string.Empty;
        infoText.text += "Connecting Neuron: " + baseNeuron.id + "\n";
        infoText.text += "To Neuron: " + selectedNeuronDep.depNeuron.id + "\n";
        infoText.text += "Weight: " + selectedNeuronDep.weight + "\n";
        if (selectedNeuronDep.enabled) {
            infoText.text += "State: enabled\n";
        } else {
            infoText.text += "State: DISABLED\n";
        }
        infoText.text += "Innovation Num: " + selectedNeuronDep.innovationNumber + "\n";
        infoText.text += "Origen NNet:" + selectedNeuronDep.origenNNetId + "\n";
        infoText.text += "Origen Gen:" + selectedNeuronDep.origenGen + "\n";
        infoText.text += "Origen Species:" + selectedNeuronDep.origenSpecies + "\n";
    }
    /// <summary>
    /// Any non-zero value turns debugging on and requires selectedBaseNeuron to be set. Turning it
    /// on also switches game diagnostics mode, registers the neuron with the diagnostic manager and
    /// evaluates it at once; turning it off only clears the flag and the mode.
    /// </summary>
    private void DebugToggleValueChangeEvent(float val) {
        bool debug = !val.Equals(0);
        selectedBaseNeuron.debug = debug;
        GameManager.instance.SetDiagnosticsMode(debug);
        if (debug) {
            GameManager.instance.diagnosticManager.SetDebugNeuron(selectedBaseNeuron);
            selectedBaseNeuron.Evaluate();
        }
    }
}
