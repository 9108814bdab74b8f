/*
 * One row in the breeding panel. It shows a genome's innovation number with its neuron or neuron
 * dependency, coloured by which parents carry it or whether the child keeps it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotBreedingButton : MonoBehaviour {

    public Text innovationNumberText;

    protected BreedAction.GenomeHolder genomeHolder;
    protected BreedAction.ParentHolder parentHolder;

    protected BotBreedingPanel botBreedingPanel;

    public BotBreedingButton() {
        
    }

    public void Setup(BreedAction.GenomeHolder _genomeHolder, BreedAction.ParentHolder _parentHolder, BotBreedingPanel _botBreedingPanel) {
        botBreedingPanel = _botBreedingPanel;
        genomeHolder = _genomeHolder;
        parentHolder = _parentHolder;
        Image img = GetComponent<Image>();

        // The label reads the innovation number, a dash, then the neuron, or the dependency if one
        // is set.
        innovationNumberText.text = genomeHolder.innovationNumber + " - ";

            if(genomeHolder.neuronDep == null) {
                innovationNumberText.text += genomeHolder.neuron.ToString();
            } else if(genomeHolder.neuronDep != null){
                innovationNumberText.text += "NeuronDep: " + genomeHolder.neuronDep.ToString();
            }
            

        

       


        // Gray when every parent has the gene. In a parent column the row is green or red by that
        // parent's presence; in the child column (null parentHolder) it is green or red by
        // included.
        if(genomeHolder.parentIndexs.Count == botBreedingPanel.breedAction.parentBots.Count) {
            img.color = Color.gray;
        } else if(parentHolder != null) {

            if(genomeHolder.parentIndexs.Contains(parentHolder.parentIndex)) {
                img.color = Color.green;
            } else {
                img.color = Color.red;
            }
        } else {

            if(genomeHolder.included) {
                img.color = Color.green;
            } else {
                img.color = Color.red;
            }


        }
        



    }

    private void Start() {
        
    }

    private void Update() {
        
    }
    

}
