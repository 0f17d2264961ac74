/*
 * Shows the "Ranking" leaderboard in pages of ten rows. Awake builds ten hidden row objects from a
 * prefab under the ranking panel. SendScore writes a score with the current hammer index as extra
 * data, then reloads the top page. GetScoreList hides the rows and arrows and requests a page. Its
 * callback fills rows in order, starts avatar downloads, and shows the arrows the result allows.
 * currentPage records the requested page so NextPage and PrevPage step from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Oculus;
using Oculus.Platform;

public class Ranking : MonoBehaviour
{
    public string url = "http://calmebex.co.kr/cakemouse";

    /// <summary>
    /// Also the number of rows built in Awake, which GetScoreList and the callback index by.
    /// </summary>
    private int entrysOfPage = 10; // 페이지당 10개의 데이터
    public int currentPage; // 현재 페이지
    public int totalPage; // 전체 페이지

    public Texture userImage;

    public GameObject rankPartPannel;
    public GameObject rankPartPrefab;
    public GameObject leftBtn;
    public GameObject rightBtn;

    public Text messegeText;

    public List<RankPart> rankPartList= new List<RankPart>();
    public class RankPart
    {
        public RectTransform rt;
        public ulong uid;
        public Image rankHammerImage;
        public RawImage rankUserImage;
        public WWW rankUserImageW;
        public Text rankNumText;
        public Text rankNameText;
        public Text rankScoreText;
    }

    void Awake ()
    {
        rankPartPannel = GameObject.Find("Canvases/Canvas1/RankingPannel");
        leftBtn = GameObject.Find("Canvases/Canvas1/RankingPannel/LeftBtn");
        rightBtn = GameObject.Find("Canvases/Canvas1/RankingPannel/RightBtn");
        messegeText = GameObject.Find("Canvases/Canvas1/RankingPannel/MessegeText").GetComponent<Text>();
        rightBtn.SetActive(false);
        leftBtn.SetActive(false);
        for (int i = 0; i < entrysOfPage; i++)
        {
            RankPart rankPart = new RankPart ();
            rankPart.rt = Instantiate(rankPartPrefab).GetComponent<RectTransform>();
            rankPart.rt.SetParent(rankPartPannel.transform);
            rankPart.rt.localScale = Vector3.one;
            // Stacks rows downward 82 units apart: row 0 sits at -40 and row 9 at -778.
            rankPart.rt.anchoredPosition = new Vector3(0, -40 + (-82 * i), 0);
            rankPart.rankHammerImage = rankPart.rt.Find("RankHammerImage").GetComponent<Image>();
            rankPart.rankUserImage = rankPart.rt.Find("RankUserImage").GetComponent<RawImage>();
            rankPart.rankNumText = rankPart.rt.Find("RankNumText").GetComponent<Text>();
            rankPart.rankNameText = rankPart.rt.Find("RankNameText").GetComponent<Text>();
            rankPart.rankScoreText = rankPart.rt.Find("RankScoreText").GetComponent<Text>();
            rankPart.rt.gameObject.SetActive(false);
            rankPartList.Add(rankPart);
        }
    }

    public void NextPage()
    {
        GetScoreList(currentPage + 1);
    }

    public void PrevPage()
    {
        GetScoreList(currentPage - 1);
    }

    public void SendScore(int score)
    {
        messegeText.text = "Sending Score...";
        messegeText.gameObject.SetActive(true);

        // An int becomes four bytes, which the callback reads back with BitConverter.ToInt32.
        byte[] extraData = BitConverter.GetBytes(HammerManager.currentHammerIndex);

        Leaderboards.WriteEntry("Ranking", score, extraData, false).OnComplete(SendScoreCallBack);
    }

    void SendScoreCallBack(Oculus.Platform.Message<bool> msg)
    {
        // Reloads the top page whether or not the write succeeded.
        GetScoreList();
    }

    public void GetScoreList(int page = 0)
    {
        rightBtn.SetActive(false);
        leftBtn.SetActive(false);
        currentPage = page;
        
        messegeText.text = "...";
        messegeText.gameObject.SetActive(true);
        // Hides every row so that rows left unused by a short page stay hidden.
        for (int i = 0; i < entrysOfPage; i++) rankPartList[i].rt.gameObject.SetActive(false);

        if (page == 0)
            Leaderboards.GetEntries("Ranking", entrysOfPage, LeaderboardFilterType.None, LeaderboardStartAt.Top).OnComplete(GetScoreListCallBack);
        else
            Leaderboards.GetEntriesAfterRank("Ranking", entrysOfPage, Convert.ToUInt64(entrysOfPage * page)).OnComplete(GetScoreListCallBack);
    }

    /// <summary>
    /// Takes the row index so the finished download can check it still belongs to that row.
    /// </summary>
    private IEnumerator WaitUserImageW(WWW w, int r)
    {
        yield return w;
        // A row that has moved on to another entry no longer takes this picture.
        if (w != rankPartList[r].rankUserImageW) yield break;
        if (!string.IsNullOrEmpty(w.error))
        {
            Debug.Log(w.error);
        }
        else
        {
            rankPartList[r].rankUserImage.texture = w.texture;
        }
    }

    void GetScoreListCallBack(Oculus.Platform.Message<Oculus.Platform.Models.LeaderboardEntryList> msg)
    {
        if (!msg.IsError)
        {
            messegeText.gameObject.SetActive(false);
            Debug.Log(msg.Data.TotalCount);
            int c = 0;
            // Fills rows from 0 in result order, with c as the row index.
            foreach (var entry in msg.Data)
            {
                Debug.Log(entry.User.OculusID + " " + entry.Score + " " + BitConverter.ToInt32(entry.ExtraData, 0));
                rankPartList[c].rt.gameObject.SetActive(true);
                rankPartList[c].rankNumText.text = entry.Rank.ToString();
                // Shows the default picture until the avatar download finishes.
                rankPartList[c].rankUserImage.texture = userImage;
                rankPartList[c].uid = entry.User.ID;
                // Dropping the old request makes its coroutine find a mismatch and leave the row
                // alone.
                if (rankPartList[c].rankUserImageW != null) rankPartList[c].rankUserImageW.Dispose();
                rankPartList[c].rankUserImageW = null;
                // With no avatar URL, the row keeps the default picture.
                if (entry.User.SmallImageUrl != "")
                {
                    rankPartList[c].rankUserImageW = new WWW(entry.User.SmallImageUrl);
                    StartCoroutine(WaitUserImageW(rankPartList[c].rankUserImageW, c));
                }
                // The hammer index picks the thumbnail; for example, index 3 loads
                // "Textures/Hammer3Thum".
                rankPartList[c].rankHammerImage.sprite = Resources.Load<Sprite>("Textures/Hammer" + BitConverter.ToInt32(entry.ExtraData, 0).ToString() + "Thum");
                rankPartList[c].rankNameText.text = entry.User.OculusID;
                rankPartList[c].rankScoreText.text = entry.Score.ToString();
                c++;
            }

            // Arrows are shown only when the result reports a neighbouring page; both were hidden
            // at request time.
            if (msg.Data.HasNextPage) rightBtn.SetActive(true);
            if (msg.Data.HasPreviousPage) leftBtn.SetActive(true);
        }
        else
        {
            // On error, the rows and arrows stay hidden.
            messegeText.text="Error";
        }
    }

    void Start ()
    {
        
    }
	
	void Update ()
	{
		
	}
}
