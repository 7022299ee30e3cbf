using UnityEngine;

/// <summary>
/// An enemy obstacle that blows up once it has hit the player.
/// </summary>
public class ObstacleBase : MonoBehaviour
{
    public void DestroyObstacle()
    {
        MapController.Instance.CreateBombExplosiveEffect(transform.position);
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Explosion);
        gameObject.Recycle();
    }
}
