/*
 * Holds every UI string and hammer name in English, Korean and Japanese, and switches which one
 * the UI shows. Awake builds three parallel tables and adds them in the LanguageType order, so
 * (int)Setting.language picks the table directly. Stepping the language forward or back wraps
 * around the three values, rewrites each active LanguageText and the PlayerInfo texts, switches
 * the logo and saves the setting. Entries are read by position, so every table must hold the same
 * entries in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The numeric values 0, 1 and 2 are used as indexes into languageList and as the wrap bounds in
/// NextLanguage and PrevLanguage.
/// </summary>
public enum LanguageType
{
	english,
	korean,
	japanese
}

public class Language : MonoBehaviour
{

	/// <summary>
	/// strs is read by position through LanguageText.id and HammerManager; hammerNames is read by
	/// hammer index, so it needs one name for each hammerList entry.
	/// </summary>
	public class LanguageData
	{
		public List<string> strs;

		public List<string> hammerNames;
	}

	/// <summary>
	/// Static and refilled in Awake, so running Awake again starts from the same three.
	/// </summary>
	public static List<LanguageData> languageList = new List<LanguageData>();

	/// <summary>
	/// Awake finds this and LogoEn as the "ko" and "en" children of the "Logo" object.
	/// </summary>
	private GameObject LogoKo;

	private GameObject LogoEn;

	private void Awake()
	{
		// Each string is added to all three tables in the same step, so its position is the same
		// id in every language; e.g. "SIZE" is entry 6 and "POWER" entry 7.
		LanguageData koreanData = new LanguageData();
		LanguageData englishData = new LanguageData();
		LanguageData japaneseData = new LanguageData();
		koreanData.strs = new List<string>();
		englishData.strs = new List<string>();
		japaneseData.strs = new List<string>();
		koreanData.hammerNames = new List<string>();
		englishData.hammerNames = new List<string>();
		japaneseData.hammerNames = new List<string>();
		koreanData.strs.Add("케이크 망치쥐");
		englishData.strs.Add("CAKE MOUSE");
		japaneseData.strs.Add("ケーキマウス");
		koreanData.strs.Add("아무 버튼이나 누르세요.");
		englishData.strs.Add("PRESS ANY BUTTON TO CONTINUE.");
		japaneseData.strs.Add("任意のボタンを押して下さい。");
		koreanData.strs.Add("시작!");
		englishData.strs.Add("START!");
		japaneseData.strs.Add("スタート！");
		koreanData.strs.Add("재도전!");
		englishData.strs.Add("RETRY!");
		japaneseData.strs.Add("再試行!");
		koreanData.strs.Add("망치 선택");
		englishData.strs.Add("HAMMER");
		japaneseData.strs.Add("ハンマー");
		koreanData.strs.Add("최고 점수");
		englishData.strs.Add("BEST SCORE");
		japaneseData.strs.Add("最高スコア");
		koreanData.strs.Add("크기");
		englishData.strs.Add("SIZE");
		japaneseData.strs.Add("サイズ");
		koreanData.strs.Add("파워");
		englishData.strs.Add("POWER");
		japaneseData.strs.Add("力");
		koreanData.strs.Add("랭킹");
		englishData.strs.Add("LEADER BOARD");
		japaneseData.strs.Add("じゅんい");
		koreanData.strs.Add("설정");
		englishData.strs.Add("SETTING");
		japaneseData.strs.Add("セッティング");
		koreanData.strs.Add("타이틀로");
		englishData.strs.Add("GO TO TITLE");
		japaneseData.strs.Add("タイトル");
		koreanData.strs.Add("한국어");
		englishData.strs.Add("ENGLISH");
		japaneseData.strs.Add("日本語");
		koreanData.strs.Add("해상도");
		englishData.strs.Add("RESOLUTION");
		japaneseData.strs.Add("かいぞうど");
		koreanData.strs.Add("진동");
		englishData.strs.Add("VIBERATION");
		japaneseData.strs.Add("しんどう");
		koreanData.strs.Add("켬");
		englishData.strs.Add("ON");
		japaneseData.strs.Add("ON");
		koreanData.strs.Add("끔");
		englishData.strs.Add("OFF");
		japaneseData.strs.Add("OFF");
		koreanData.strs.Add("오큘러스 권한 검사 중..");
		englishData.strs.Add("CHECKING OCULUS ENTITLEMENT..");
		japaneseData.strs.Add("OCULUSエンタイトルメントの確認..");
		koreanData.strs.Add("플레이어 데이터 불러오는 중..");
		englishData.strs.Add("LOADING PLAYER DATA..");
		japaneseData.strs.Add("プレーヤデータのロード中..");
		koreanData.strs.Add("인터넷 연결이 필요합니다.");
		englishData.strs.Add("INTERNET CONNECTION IS REQUIRED.");
		japaneseData.strs.Add("インターネットの接続が必要です。");
		koreanData.strs.Add("오큘러스 권한 검사 실패.");
		englishData.strs.Add("OCULUS ENTITLEMENT CHECK FAILED.");
		japaneseData.strs.Add("エンタイトルメントチェックに失敗しました。");
		koreanData.strs.Add("앱을 업데이트 해주세요.");
		englishData.strs.Add("PLEASE UPADATE THE APP.");
		japaneseData.strs.Add("アプリをアップデートしてください。");
		koreanData.strs.Add("코인이 부족합니다.");
		englishData.strs.Add("NOT ENOUGH COINS");
		japaneseData.strs.Add("コインが足りない。");

		//스킨 이름들
		koreanData.hammerNames.Add("뿅망치");
		// Thirteen names follow, one for each HammerManager hammer, in the same order.
		englishData.hammerNames.Add("SQUEAKY HAMMER");
		japaneseData.hammerNames.Add("ピコピコハンマー");

		koreanData.hammerNames.Add("연두 뿅망치");
		englishData.hammerNames.Add("LIGHT GREEN HAMMER");
		japaneseData.hammerNames.Add("黄緑ピコピコハンマー");

		koreanData.hammerNames.Add("빨강 뿅망치");
		englishData.hammerNames.Add("RED HAMMER");
		japaneseData.hammerNames.Add("赤ピコピコハンマー");

		koreanData.hammerNames.Add("바나냥 뿅망치");
		englishData.hammerNames.Add("BANACAT HAMMER");
		japaneseData.hammerNames.Add("バナナ猫ピコピコハンマー");

		koreanData.hammerNames.Add("국방 뿅망치");
		englishData.hammerNames.Add("ARMY HAMMER");
		japaneseData.hammerNames.Add("軍い海ピコピコハンマー");

		koreanData.hammerNames.Add("초록 뿅망치");
		englishData.hammerNames.Add("GREEN HAMMER");
		japaneseData.hammerNames.Add("緑ピコピコハンマー");

		koreanData.hammerNames.Add("핑크 뿅망치");
		englishData.hammerNames.Add("PINK HAMMER");
		japaneseData.hammerNames.Add("ピンクピコピコハンマー");

		koreanData.hammerNames.Add("보라 뿅망치");
		englishData.hammerNames.Add("PURPLE HAMMER");
		japaneseData.hammerNames.Add("紫ピコピコハンマー");

		koreanData.hammerNames.Add("바다 뿅망치");
		englishData.hammerNames.Add("BLUE SEA HAMMER");
		japaneseData.hammerNames.Add("青い海ピコピコハンマー");

		koreanData.hammerNames.Add("하양 뿅망치");
		englishData.hammerNames.Add("WHITE HAMMER");
		japaneseData.hammerNames.Add("白ピコピコハンマー");

		koreanData.hammerNames.Add("까망 뿅망치");
		englishData.hammerNames.Add("BLACK HAMMER");
		japaneseData.hammerNames.Add("黒ピコピコハンマー");

		koreanData.hammerNames.Add("실버 뿅망치");
		englishData.hammerNames.Add("SILVER HAMMER");
		japaneseData.hammerNames.Add("シルバーハンマー");

		koreanData.hammerNames.Add("골드 뿅망치");
		englishData.hammerNames.Add("GOLD HAMMER");
		japaneseData.hammerNames.Add("ゴールドハンマー");



		// Clearing first keeps a second Awake from appending duplicate tables; the add order must
		// match the LanguageType values.
		languageList.Clear();
		languageList.Add(englishData);
		languageList.Add(koreanData);
		languageList.Add(japaneseData);

		// Both logos are found before SetLogo, which would otherwise use unset fields.
		LogoEn = GameObject.Find("Logo").transform.Find("en").gameObject;
		LogoKo = GameObject.Find("Logo").transform.Find("ko").gameObject;
		SetLogo();
	}

	public void SetLogo()
	{
		// Only Korean shows the Korean logo; English and Japanese both show the English one.
		if (Setting.language == LanguageType.korean)
		{
			LogoKo.SetActive(true);
			LogoEn.SetActive(false);
		}
		else
		{
			LogoKo.SetActive(false);
			LogoEn.SetActive(true);
		}

	}

	public void NextLanguage()
	{
		// Stepping from japanese (2) gives 3, which wraps to english.
		Setting.language++; //영 -> 한 -> 일
		if ((int)Setting.language > 2)
		{
			Setting.language = LanguageType.english;
		}
		Debug.Log(Setting.language);
		ApplyAllLanguageText();
		SetLogo();
		Setting.SaveSetting();
	}

	public void PrevLanguage()
	{
		// Stepping from english (0) gives -1, which wraps to japanese.
		Setting.language--; //영 <- 한 <- 일
		if ((int)Setting.language < 0)
		{
			Setting.language = LanguageType.japanese;
		}
		Debug.Log(Setting.language);
		ApplyAllLanguageText();
		SetLogo();
		Setting.SaveSetting();
	}

	public void ApplyAllLanguageText()
	{
		// FindObjectsOfType returns only active objects, so an inactive LanguageText picks up the
		// language through its own OnEnable.
		LanguageText[] languageTexts = UnityEngine.Object.FindObjectsOfType(typeof(LanguageText)) as LanguageText[];
		foreach (LanguageText languageText in languageTexts)
		{
			languageText.SetText();
		}
		PlayerInfo.UpdateUIText();
	}
}
