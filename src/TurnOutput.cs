/*
 * Turns a bot's network output score into an angular velocity scaled by its turn speed, using a
 * binary or continuous mapping chosen by the brain config.
 */
using UnityEngine;

public class TurnOutput : OutputNeuron {
    public TurnOutput(string id) : base(id) {
        
    }

    public override void Execute(float score) {
        if(bot.entity.rigidbody2D == null) {
            return;
        }

        float value = 0f;
        if(GameManager.instance.trainingRoomData.brainMakerConfigData.useBinaryNeuronOutput) {
            if(score > 0.5f) {
                value = 1f;
            } else {
                value = -1f;
            }

        } else {
            // Maps 0..1 onto -2..2, so a score of 0.75 gives (1.5 - 1) * 2 = 1.
            value = (score * 2f - 1f) * 2;
        }

        // A zero value leaves the current spin untouched, so a score of 0.5 in continuous mode
        // changes nothing.
        if(value.Equals(0f)) {
            return;
        }

        bot.entity.rigidbody2D.angularVelocity = bot.botBiology.turnSpeed * value;
    }


    public override NNetData.NeuronData ToData() {
        return base.ToData();
    }

    public override void ParseData(NNetData.NeuronData neuronData) {
        base.ParseData(neuronData);
    }

}
