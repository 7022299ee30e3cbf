using DG.Tweening;
using UnityEngine;

/// <summary>
/// A block the player's head hits from below. Its tile is the SpriteRenderer on this object.
/// </summary>
public class Block : MonoBehaviour
{
    private bool _isBumping;

    protected virtual void OnEnable()
    {
        _isBumping = false;
    }

    protected virtual void OnDisable()
    {
        transform.DOKill();
    }

    public virtual void ActiveBlock()
    {
        // Hits during a bump are ignored, so the block always settles where it rested.
        if (_isBumping)
            return;
        _isBumping = true;
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.HitBlock);
        var y = transform.position.y;
        transform.DOMoveY(y + 0.2f, 0.1f).OnComplete(() =>
        {
            transform.DOMoveY(y, 0.1f).OnComplete(() => _isBumping = false);
        });
    }
}
