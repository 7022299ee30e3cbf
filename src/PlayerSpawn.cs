/*
 * Moves the player to this object's position once, when the scene starts.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    private void Start()
    {
        Player.Instance.SpawnPlayer(transform.position);
    }
}
