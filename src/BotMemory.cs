/*
 * Holds one bot's memory: float values at integer slots, which read as 0 when never set, and a
 * grid of tile records keyed by x and then y for the tiles the bot entered. Both classes report
 * their creation and finalization to the GameManager garbage collector under fixed class names, so
 * live instances can be counted.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class BotMemory
{
    public class BotTileMemory
    {
        public int x;
        public int y;
        public bool hasEntered = false;


        /// <summary>
        /// Registers on construction and deregisters in the finalizer, so the count follows the
        /// object's real lifetime.
        /// </summary>
        public BotTileMemory()
        {
            GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
        }

        public string _class_name
        {
            get { return "BotMemory_TileMemoryX"; }
        }

        ~BotTileMemory()
        {
            GameManager.instance.garbageCollector.DeregisterObject(_class_name);
        }
    }

    public IDictionary<int, IDictionary<int, BotTileMemory>> tiles = new Dictionary<int, IDictionary<int, BotTileMemory>>();

    public IDictionary<int, float> floatMemory = new Dictionary<int, float>();


    public BotMemory()
    {
        GameManager.instance.garbageCollector.RegisterNewObject(_class_name);
    }

    public string _class_name
    {
        get { return "BotMemory"; }
    }

    public void SetFloat(int memoryLocation, float value)
    {
        floatMemory[memoryLocation] = value;
    }

    public float GetFloat(int memoryLocation)
    {
        if(floatMemory.ContainsKey(memoryLocation) == false)
        {
            return 0;
        }
        return floatMemory[memoryLocation];
    }

    

    public void RememberTile(WorldEvent worldEvent)
    {
        // The tile's world position is cast to int, which truncates toward zero: 2.7 becomes 2 and
        // -1.5 becomes -1.
        Vector3 pos = worldEvent.tileObject.gameObject.transform.position;
        BotTileMemory tileMemory = AddTileMemory((int)pos.x, (int)pos.y);
        tileMemory.hasEntered = true;
    }



    /// <summary>
    /// Returns the existing record for (x, y) if there is one; otherwise creates the row when
    /// missing and stores a new record. Repeated calls never replace a record.
    /// </summary>
    public BotTileMemory AddTileMemory(int x, int y)
    {
        if(tiles.ContainsKey(x) && tiles[x].ContainsKey(y))
        {
            return tiles[x][y];
        }
        BotTileMemory tileMemory = new BotTileMemory();
        tileMemory.x = x;
        tileMemory.y = y;

        if(!tiles.ContainsKey(x))
        {
            tiles.Add(x, new Dictionary<int, BotTileMemory>());   
        }

        if(!tiles[x].ContainsKey(y))
        {
            tiles[x].Add(y, tileMemory);   
        }
        else
        {
            tileMemory = tiles[x][y];   
        }
        return tileMemory;
    }

    /// <summary>
    /// Unlike AddTileMemory, this never creates entries and returns null for a tile never entered.
    /// </summary>
    public BotTileMemory GetTileMemory(int x, int y)
    {
        if(!tiles.ContainsKey(x))
        {
            return null;
        } 
        if(!tiles[x].ContainsKey(y))
        {
            return null;
        } 
        return tiles[x][y];
    }  

    ~BotMemory()
    {
        GameManager.instance.garbageCollector.DeregisterObject(_class_name);

        // Every row is emptied before the outer map is cleared and released.
        foreach(IDictionary<int, BotTileMemory> dic in tiles.Values)
        {
            dic.Clear();
        }
        tiles.Clear();
        tiles = null;
    }
}
