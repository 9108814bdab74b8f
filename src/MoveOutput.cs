/*
 * Output neuron that turns a score into a push along the body's facing. A config flag chooses
 * between an on/off push and a scaled one. The push is added to the body's velocity only while the
 * result stays under the bot's speed.
 */
using NNetData;
using UnityEngine;

public class MoveOutput : OutputNeuron {

    public MoveOutput(string id) : base(id)
    {

    }

    public override void Execute(float score)
    {

        if (bot.entity.rigidbody2D == null)
        {

            return;
        }


        float v = 0f;

        if (GameManager.instance.trainingRoomData.brainMakerConfigData.useBinaryNeuronOutput)
        {
            // A score of exactly 0.5 gives no push.
            if (score > 0.5f)
            {
                v = bot.botBiology.speed;
            } else
            {
                v = 0f;
            }
        } else
        {
            // With speed 2, a score of 0.5 gives 2*1-1 = 1 and a score of 0 gives -1, which pushes
            // backward.
            v = (bot.botBiology.speed * (score * 2f) - 1f); // 0 - 2 for neuron values
        }




        float h = 0;


        Vector2 dir = new Vector2(v, h);

        
        // The push lies along local x and is turned to the body's current rotation.
        Vector2 ndir = Vector2X.Rotate(dir, this.bot.entity.rigidbody2D.rotation);

        // If the sum would reach the speed limit, the whole push is skipped rather than scaled
        // down. A push that lowers the speed still applies.
        if ((this.bot.entity.rigidbody2D.velocity + ndir).magnitude < bot.botBiology.speed)
        {
            this.bot.entity.rigidbody2D.velocity += ndir;
        }

    }

    public override NeuronData ToData()
    {
        return base.ToData();
    }

    public override void ParseData(NeuronData neuronData)
    {
        base.ParseData(neuronData);
    }

    public override void PopulateRandom()
    {
        base.PopulateRandom();
    }
}
