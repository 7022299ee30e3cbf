using UnityEngine;

/// <summary>
/// Has no sprite until the first hit, which shows it and releases its item. Its collider stays
/// on, so it can be hit from below while unseen. The shop's show_hidden_blocks feature shows it
/// faintly beforehand.
/// </summary>
public class HiddenBlock : Block
{
    public HiddenType HiddenType;
    private bool _isHidden;

    public void InitBlock()
    {
        _isHidden = true;
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (PlayerPrefs.GetInt("show_hidden_blocks", 0) == 1)
        {
            spriteRenderer.sprite = ManagerController.Instance.TileSprite.HiddenShowTile;
            spriteRenderer.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            spriteRenderer.sprite = null;
        }
    }

    public override void ActiveBlock()
    {
        if (_isHidden)
        {
            _isHidden = false;
            var spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = ManagerController.Instance.TileSprite.HiddenShowTile;
            spriteRenderer.color = Color.white;
            Vector2 position = transform.position;
            switch (HiddenType)
            {
                case HiddenType.Diamond:
                    MapController.Instance.CreateDiamond(position);
                    break;
                case HiddenType.Coin:
                    MapController.Instance.CreateCoinBonus(position);
                    break;
                case HiddenType.Mush:
                    MapController.Instance.CreateMushroom(position);
                    break;
                case HiddenType.Star:
                    MapController.Instance.CreateStar(position);
                    break;
            }
        }
        base.ActiveBlock();
    }
}
