using UnityEngine;

/// <summary>
/// Brick block. With an item, the first hit releases it and later hits only bump. Without one, a
/// big player breaks it and a small one bumps it.
/// </summary>
public class DestroyBlock : Block
{
    private DestroyBlockType _itemType;
    private bool _isUsed;

    protected override void OnEnable()
    {
        base.OnEnable();
        // The map skips SetItem for an unknown item name, so a reused block starts empty.
        _itemType = DestroyBlockType.None;
        _isUsed = false;
    }

    public void SetItem(DestroyBlockType type)
    {
        _itemType = type;
        _isUsed = false;
    }

    public override void ActiveBlock()
    {
        if (!_isUsed && _itemType != DestroyBlockType.None)
        {
            _isUsed = true;
            Vector2 position = transform.position;
            switch (_itemType)
            {
                case DestroyBlockType.Coin:
                    MapController.Instance.CreateCoinBonus(position);
                    break;
                case DestroyBlockType.Baloon:
                    MapController.Instance.CreateBaloon(position);
                    break;
                case DestroyBlockType.Star:
                    MapController.Instance.CreateStar(position);
                    break;
                case DestroyBlockType.Mush:
                    MapController.Instance.CreateMushroom(position);
                    break;
            }
        }
        else if (!_isUsed && !Player.Instance.IsSmall)
        {
            MapController.Instance.CreateBreakEffect(transform.position);
            SoundController.Instance.PlaySoundEffect(SoundController.Instance.BlockDestroyed);
            gameObject.Recycle();
            return;
        }
        base.ActiveBlock();
    }
}
