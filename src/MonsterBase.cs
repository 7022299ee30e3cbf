using DG.Tweening;
using UnityEngine;

/// <summary>
/// A map monster. A stomp kills it with KillMonster, a bullet or a star-powered player with
/// KillMonster2. Either kill happens once and scores 100.
/// </summary>
public class MonsterBase : MonoBehaviour
{
    public bool IsLive;
    public bool CanKillPlayer = true;

    protected virtual void OnEnable()
    {
        IsLive = true;
        SetCollider(true);
    }

    protected virtual void OnDisable()
    {
        transform.DOKill();
    }

    public virtual void KillMonster()
    {
        if (!IsLive)
            return;
        SetDie(SoundController.Instance.EnemyStomp);
        Player.Instance.SmallJump();
        gameObject.Recycle();
    }

    public virtual void KillMonster2()
    {
        if (!IsLive)
            return;
        SetDie(SoundController.Instance.KillByBullet);
        // Drops out of sight, then goes back to the pool.
        transform.DOKill();
        transform.DOMoveY(transform.position.y - 3f, 0.5f).SetEase(Ease.InCubic)
            .OnComplete(() => gameObject.Recycle());
    }

    protected void SetDie(AudioClip sound)
    {
        IsLive = false;
        // A dead monster is no longer found by the player's or the bullets' casts.
        SetCollider(false);
        SoundController.Instance.PlaySoundEffect(sound);
        MapController.Instance.CreateScoreObject(transform.position, "100");
        ManagerController.Instance.AddScore(100);
    }

    private void SetCollider(bool isEnable)
    {
        foreach (var c in GetComponentsInChildren<Collider2D>())
        {
            c.enabled = isEnable;
        }
    }
}
