/*
 * Contract for game modes exposing a settable maximum bot count.
 */
using UnityEngine;

public interface IGameModeWithSpawnables 
{
    public int maxBotCount { get; set; }
}
