using DG.Tweening;
using UnityEngine;

/// <summary>
/// An item released from a block: it rises one tile out of the block and is eaten once by the
/// player.
/// </summary>
public class ItemBase : MonoBehaviour
{
    public ItemBaseType Type;
    private bool _isEaten;

    protected virtual void OnEnable()
    {
        _isEaten = false;
    }

    protected virtual void OnDisable()
    {
        transform.DOKill();
    }

    public void ActiveItem()
    {
        _isEaten = false;
        transform.DOKill();
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.MushroomApper);
        transform.DOMoveY(transform.position.y + MapController.Instance._tileSize, 0.5f)
            .SetEase(Ease.Linear).OnComplete(() => OnItemRisen());
    }

    protected virtual void OnItemRisen()
    {
    }

    /// <summary>
    /// True only for the first eater; the item then goes back to the pool.
    /// </summary>
    public bool EatItem()
    {
        if (_isEaten)
            return false;
        _isEaten = true;
        gameObject.Recycle();
        return true;
    }
}
