/*
 * Holds the Spine animation names for each player state, picked in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class PlayerAnimationName
{
    [SpineAnimation]
    public string Run;
    [SpineAnimation]
    public string Stand;
    [SpineAnimation]
    public string Drif;
    [SpineAnimation]
    public string Jump;
    [SpineAnimation]
    public string Die;
    [SpineAnimation]
    public string MoveDown;
    [SpineAnimation]
    public string Attack;
}
