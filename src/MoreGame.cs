/*
 * Downloads icon textures for a list of other games and shows up to two of them as clickable
 * animated items. LoadMoreGame sizes Textures to the list and starts one coroutine per entry, each
 * filling its own slot when its download ends; the items later read those slots by their Index.
 * ShowMoreGame fills the first two items from ManagerAds.Instance.Mores, and HideMoreGame disables
 * every item.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoreGame : MonoBehaviour
{
    public static MoreGame Instance;
    public MoreGameItem[] Moregames;
    public Texture2D[] Textures;
    public bool IsDone;


    private void Awake()
    {
        Instance = this;
        // Only the first two items are hidden here, and ShowMoreGame fills up to two, so
        // Moregames needs at least two entries.
        for (int i = 0; i < 2; i++)
        {
            Moregames[i].enabled = false;
            Moregames[i].transform.GetChild(0).GetComponent<Text>().enabled = false;
        }
    }


    public void LoadMoreGame(List<MoreGameInfor> moreGames)
    {
        // Slots stay null until their coroutine finishes, and downloads may finish in any order.
        Textures = new Texture2D[moreGames.Count];
        for (int i = 0; i < moreGames.Count; i++)
        {
            StartCoroutine(LoadImage(moreGames[i].GameIcon, moreGames[i].ResourceName, i));
        }
    }

    private IEnumerator LoadImage(string link, string moreName, int index)
    {
        WWW client = new WWW(link);
        yield return client;
        if (client.error == null)
        {
            Textures[index] = client.texture;
            FileController.SaveImageToResources(moreName, client.texture);
        }
        else
        {
            // On a download error the saved copy, if there is one, is used, then saved again.
            Textures[index] = FileController.ReadImageFromReources(moreName);
            if (Textures[index] != null)
                FileController.SaveImageToResources(moreName, Textures[index]);
        }
    }

    public static void ShowMoreGame()
    {
        if (!ManagerAds.Instance.UseMoreGame) return;
        if (Instance == null)
        {
            // With no instance yet, this call only creates the prefab, whose Awake sets Instance;
            // items appear on a later call.
            Instantiate(Resources.Load<GameObject>("MoreGame"), ManagerAds.Instance.transform);
        }
        else
        {
            // Marks taken entries with 1 so the two items show different games; with one entry
            // only the first item is filled, and with zero none.
            int[] index = new int[ManagerAds.Instance.Mores.Count];
            for (int i = 0; i < 2 && i < index.Length; i++)
            {
                int j = Random.Range(0, index.Length);
                while (index[j] != 0) j = Random.Range(0, index.Length);
                index[j] = 1;
                Instance.Moregames[i].Init(ManagerAds.Instance.Mores[j]);
                Instance.Moregames[i].enabled = true;
                Instance.Moregames[i].PlayerAnimation();
            }
        }
    }


    public static void HideMoreGame()
    {
        if (Instance != null)
        {
            for (int i = 0; i < Instance.Moregames.Length; i++) Instance.Moregames[i].enabled = false;
        }
    }
}

[System.Serializable]
public class MoreGameInfor
{
    public string GameName;
    public int Index;
    public string GameLink;
    public string GameIcon;
    public string ResourceName;
}
