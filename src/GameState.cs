/*
 * Names the game's phases, from offline and connecting through lobby, rolls and scoring to game
 * over.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

public enum GameState
{
    Offline,
    Connecting,
    Lobby,
    Countdown,
    WaitingForRolls,
    Scoring,
    GameOver
}
