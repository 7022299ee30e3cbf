/*
 * Shows level-select pages and saves each level's unlock and star state. On Awake it collects the
 * level buttons, loads or creates the saved list of 80 LevelInfor entries and fills the first
 * page. LoadLevelPage maps the current page of buttons onto a slice of that list, and
 * RunItemsAnimation pops the buttons in. LevelComplete and OpenLevel update the list and write it
 * back through ReadWriteFile under LevelInforName.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LevelPage : PageBase
{
    public List<LevelItem> Items;
    public List<Sprite> BgSprites;
    public List<Sprite> StarSprite; 
    public int PageIndex = 0;
    public List<LevelInfor> ListLevelInfor;
    public const string LevelInforName = "ListLevelInfor";
    public bool CanNextLevelPage = true;

    void Awake()
    {
        // Buttons are added in hierarchy order, which fixes which level each button shows.
        Transform items = transform.Find("Scroll").FindChild("Contain");
        foreach (Transform item in items)
        {
            Items.Add(item.GetComponent<LevelItem>());
        }
        InitInfor();
        LoadLevelPage(PageIndex);
    }

    public void InitInfor()
    {
        ListLevelInfor = ReadWriteFile.Read<List<LevelInfor>>(LevelInforName);
        // A null read is taken as no save: 80 locked levels are created with only the first open,
        // and they are saved right away.
        if (ListLevelInfor == null)
        {
            ListLevelInfor = new List<LevelInfor>();
            for (int i = 0; i < 80; i++)
            {
                ListLevelInfor.Add(new LevelInfor());
            }

            ListLevelInfor[0].Open = true;

            ReadWriteFile.Save(ListLevelInfor, LevelInforName);
        }
    }

    /// <summary>
    /// Opens levels 0..maxLevel-1 and resets their stars to 0. maxLevel must not exceed the list
    /// count.
    /// </summary>
    public void OpenLevel(int maxLevel)
    {
        for (int i = 0; i < maxLevel; i++)
        {
            ListLevelInfor[i].Open = true;
            ListLevelInfor[i].Star = 0;
        }
        LoadLevelPage(PageIndex);
        ReadWriteFile.Save(ListLevelInfor, LevelInforName);
    }

    public override void ShowPage()
    {
        LoadLevelPage(PageIndex);
        RunItemsAnimation();
        base.ShowPage();
    }

    /// <summary>
    /// Each page starts at pageIndex*16, so page 2 shows levels 33 onward (index 32). With 16
    /// buttons, PageIndex 4 reads up to index 79, the last of the 80 entries.
    /// </summary>
    void LoadLevelPage(int pageIndex)
    {
        int i = pageIndex * 16;
        foreach (var item in Items)
        {
            if (ListLevelInfor[i].Open)
            {
                // Open levels use BgSprites[1] when they have no stars, or BgSprites[0] with
                // StarSprite[star-1] for 1 to 3 stars. Locked levels use BgSprites[2] with no
                // star.
                if (ListLevelInfor[i].Star == 0)
                {
                    item.Init(i + 1, BgSprites[1]);
                }
                else if (ListLevelInfor[i].Star == 1)
                {
                    item.Init(i + 1, BgSprites[0], StarSprite[0]);
                }
                else if (ListLevelInfor[i].Star == 2)
                {
                    item.Init(i + 1, BgSprites[0], StarSprite[1]);
                }
                else if (ListLevelInfor[i].Star == 3)
                {
                    item.Init(i + 1, BgSprites[0], StarSprite[2]);
                }
             }
            else
            {
                item.Init(i + 1, BgSprites[2], null, false);
            }
           
            i++;
        }
    }

    void RunItemsAnimation()
    {
        int i = 0;
        foreach (var item in Items)
        {
            // DOKill stops any scale tween still running, so quick page switches restart cleanly.
            // Each item is delayed by 0.02 s times its position, so the 16th starts at 0.3 s.
            item.transform.DOKill();
            item.transform.localScale = Vector3.zero;
            item.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetDelay(i*0.02f).SetUpdate(true);
            i++;
        }
    }

    public void ButtonBackHome()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        PageManager.Instance.ShowPage(PageManager.Instance.HomePage);
    }

    public void ButtonPrevious()
    {
        // CanNextLevelPage blocks repeat clicks for 0.5 s. Invoke calls SetCanNextLevelPage by
        // name, so that method's name must stay as it is.
        if (!CanNextLevelPage)
        {
            return;
        }
        CanNextLevelPage = false;
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        if (PageIndex > 0)
        {
            PageIndex--;
            LoadLevelPage(PageIndex);
            RunItemsAnimation();
        }
        Invoke("SetCanNextLevelPage",0.5f);
    }

    public void ButtonNext()
    {
        if (!CanNextLevelPage)
        {
            return;
        }
        CanNextLevelPage = false;
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Click);
        // Pages 0 to 4 cover the 80 levels.
        if (PageIndex < 4)
        {
            PageIndex++;
            LoadLevelPage(PageIndex);
            RunItemsAnimation();
        }
        Invoke("SetCanNextLevelPage", 0.5f);
    }
    public void SetCanNextLevelPage()
    {
        CanNextLevelPage = true;
    }

    public void ButtonShopClick()
    {
        PageManager.Instance.Shop.ShowShop(() => { });
    }

    /// <summary>
    /// MapIndex is read as the 1-based level number: index MapIndex-1 is the level just finished
    /// and keeps its best star count, and index MapIndex is the next level to unlock if it exists.
    /// </summary>
    public void LevelComplete(int star)
    {
        if (star > ListLevelInfor[MapController.Instance.MapIndex - 1].Star)
        {
            ListLevelInfor[MapController.Instance.MapIndex-1].Star = star;
        }
        if (MapController.Instance.MapIndex < ListLevelInfor.Count)
        {
            ListLevelInfor[MapController.Instance.MapIndex].Open = true;
        }
        ReadWriteFile.Save(ListLevelInfor, LevelInforName);
    }
}

/// <summary>
/// Saved state of one level; a new entry is locked with 0 stars.
/// </summary>
[Serializable]
public class LevelInfor
{
    public bool Open;
    public int Star;
    public LevelInfor()
    {
        Open = false;
        Star = 0;
    }

}
