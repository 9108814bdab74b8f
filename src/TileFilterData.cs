/*
 * Serializable filter that matches a tile when its real type is listed in tileTypes, carrying
 * forceClimb for rules that test it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TileFilterData
{
    public bool forceClimb = false;
    public List<string> tileTypes = new List<string>();
    // forceClimb is checked by TileEnterFitnessRule before this.
    public bool TestTile(TileObject tileObject, BotController botController)
    {
        return tileTypes.Contains(tileObject.GetRealType());
    }
}
