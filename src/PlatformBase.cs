using DG.Tweening;
using UnityEngine;

/// <summary>
/// A platform moving back and forth between where the map puts it and that point plus Travel.
/// </summary>
public class PlatformBase : MonoBehaviour
{
    public Vector3 Travel;
    public float Speed = 1.5f;

    protected virtual void OnDisable()
    {
        transform.DOKill();
    }

    public virtual void StartPlatform()
    {
        transform.DOKill();
        var distance = Travel.magnitude;
        if (distance <= 0)
            return;
        transform.DOMove(transform.position + Travel, distance / Speed)
            .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }
}
