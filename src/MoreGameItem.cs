using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MoreGameItem : Image, IPointerClickHandler
{
    public MoreGameInfor Infor;
    private Text _textName;

    protected override void Awake()
    {
        _textName = transform.GetChild(0).GetComponent<Text>();
        base.Awake();
    }

    protected override void OnEnable()
    {
        _textName.enabled = true;

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        _textName.enabled = false;
        transform.DOKill();
        base.OnDisable();
    }

    protected override void Start()
    {
        base.Start();
        // Starts transparent so the item shows nothing until PlayerAnimation fades it in.
        color = new Color(0, 0, 0, 0);
    }

    public void Init(MoreGameInfor infor)
    {
        Infor = infor;
        _textName.text = infor.GameName;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Application.OpenURL(Infor.GameLink);
    }

    public void PlayerAnimation()
    {
        this.transform.DOKill();
        // Textures is indexed by Infor.Index, so Index must match the game's position in the list
        // given to LoadMoreGame.
        // A slot still null (icon not loaded yet, or none saved) leaves the item without a picture.
        Texture2D texture = MoreGame.Instance.Textures[Infor.Index];
        sprite = texture == null ? null : Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
        color = new Color(0, 0, 0, 0);
        transform.localScale = Vector3.one;
        // Animation start
        this.DOColor(Color.white, 0.3f).SetUpdate(true);
        // Loops forever; OnDisable and the next call kill it through DOKill.
        transform.DOScale(new Vector3(1.2f, 1.2f, 2.0f), 1.0f).SetLoops(-1, LoopType.Yoyo);
    }
}
