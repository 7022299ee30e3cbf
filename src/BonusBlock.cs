using UnityEngine;

/// <summary>
/// Releases its bonus on the first hit, then shows the used tile and only bumps.
/// </summary>
public class BonusBlock : Block
{
    public BonusType BonusType;
    private bool _isActive;

    public void InitBlock()
    {
        _isActive = true;
        GetComponent<SpriteRenderer>().sprite = ManagerController.Instance.TileSprite.BonusActiveTile;
    }

    public override void ActiveBlock()
    {
        if (_isActive)
        {
            _isActive = false;
            GetComponent<SpriteRenderer>().sprite = ManagerController.Instance.TileSprite.BonusUnActiveTile;
            // Items start at the block and rise out of it by themselves.
            Vector2 position = transform.position;
            switch (BonusType)
            {
                case BonusType.Coin:
                    MapController.Instance.CreateCoinBonus(position);
                    break;
                case BonusType.Mush:
                    MapController.Instance.CreateMushroom(position);
                    break;
                case BonusType.Star:
                    MapController.Instance.CreateStar(position);
                    break;
                case BonusType.Baloon:
                    MapController.Instance.CreateBaloon(position);
                    break;
            }
        }
        base.ActiveBlock();
    }
}
