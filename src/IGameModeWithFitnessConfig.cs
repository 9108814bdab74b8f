/*
 * Contract for game modes exposing a settable FitnessManagerConfigData property.
 */
using UnityEngine;

public interface IGameModeWithFitnessConfig
{
    
    public FitnessManagerConfigData fitnessManagerConfigData { get; set; }
}
