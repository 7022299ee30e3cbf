using UnityEngine;

/// <summary>
/// The finish flag. Its position is the foot of the pole, where the player's slide down ends.
/// </summary>
public class Destination : MonoBehaviour
{
    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }
}
