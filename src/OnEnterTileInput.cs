/*
 * Input neuron that fires when the bot stands on a tile of one chosen type. It looks up the board
 * tile under the bot's position and compares that tile's type string with tileClass.
 * PopulateRandom picks tileClass from the name of a tile prefab, and ToData and ParseData carry it
 * as "tileClass".
 */
using NNetData;
using UnityEngine;

public class OnEnterTileInput : InputNeuron {

    public string tileClass;

    public OnEnterTileInput(string id) : base(id)
    {


    }

    public override void Evaluate()
    {
       this._lastValue = 0;

        Vector2 pos = bot.entity.transform.position;
        // The casts truncate toward zero, so x 3.7 reads tile 3 and x -0.5 reads tile 0.
        TileObject tile = GameManager.instance.boardManager.GetTile((int)pos.x, (int)pos.y);

        // With no tile at that spot the value stays 0.
        if (tile != null)
        {
            string tileType = tile.GetRealType();


            if (tileType == tileClass)
            {
                this._lastValue = 1f;
            }
        }





    }


    public override NeuronData ToData()
    {
        NeuronData data = base.ToData();
        data.Set("tileClass", this.tileClass);
        return data;
    }

    public override void ParseData(NeuronData neuronData)
    {
        base.ParseData(neuronData);
        this.tileClass = neuronData.Get("tileClass");
    }

    public override void PopulateRandom()
    {
        base.PopulateRandom();
        // Random.Range with ints excludes its upper bound.
        int randomIndex = UnityEngine.Random.Range(0, GameManager.instance.prefabManager.tiles.Length);
        TileObject t = GameManager.instance.prefabManager.tiles[randomIndex].GetComponent<TileObject>();
        this.tileClass = t.name;
    }
}
