using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The numeric value is the index into Language.languageList, so the order here must match the Add
/// order there.
/// </summary>
public enum LanguageType
{
	english,
	korean,
	japanese
}

/// <summary>
/// Holds every UI string per language and switches the active language for the whole scene.
/// </summary>
public class Language : MonoBehaviour
{

	/// <summary>
	/// strs is indexed by LanguageText.id; every language must add entries in the same order so one
	/// id means the same text in all three.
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

	private GameObject LogoKo;

	private GameObject LogoEn;

	private void Awake()
	{
		LanguageData languageData = new LanguageData();
		LanguageData languageData1 = new LanguageData();
		LanguageData languageData2 = new LanguageData();
		languageData.strs = new List<string>();
		languageData1.strs = new List<string>();
		languageData2.strs = new List<string>();
		languageData.hammerNames = new List<string>();
		languageData1.hammerNames = new List<string>();
		languageData2.hammerNames = new List<string>();
		// languageData is Korean, languageData1 English and languageData2 Japanese; they are
		// reordered when added to languageList.
		languageData.strs.Add("케이크 망치쥐");
		languageData1.strs.Add("CAKE MOUSE");
		languageData2.strs.Add("ケーキマウス");
		languageData.strs.Add("아무 버튼이나 누르세요.");
		languageData1.strs.Add("PRESS ANY BUTTON TO CONTINUE.");
		languageData2.strs.Add("任意のボタンを押して下さい。");
		languageData.strs.Add("시작!");
		languageData1.strs.Add("START!");
		languageData2.strs.Add("スタート！");
		languageData.strs.Add("재도전!");
		languageData1.strs.Add("RETRY!");
		languageData2.strs.Add("再試行!");
		languageData.strs.Add("망치 선택");
		languageData1.strs.Add("HAMMER");
		languageData2.strs.Add("ハンマー");
		languageData.strs.Add("최고 점수");
		languageData1.strs.Add("BEST SCORE");
		languageData2.strs.Add("最高スコア");
		languageData.strs.Add("크기");
		languageData1.strs.Add("SIZE");
		languageData2.strs.Add("サイズ");
		languageData.strs.Add("파워");
		languageData1.strs.Add("POWER");
		languageData2.strs.Add("力");
		languageData.strs.Add("랭킹");
		languageData1.strs.Add("LEADER BOARD");
		languageData2.strs.Add("じゅんい");
		languageData.strs.Add("설정");
		languageData1.strs.Add("SETTING");
		languageData2.strs.Add("セッティング");
		languageData.strs.Add("타이틀로");
		languageData1.strs.Add("GO TO TITLE");
		languageData2.strs.Add("タイトル");
		languageData.strs.Add("한국어");
		languageData1.strs.Add("ENGLISH");
		languageData2.strs.Add("日本語");
		languageData.strs.Add("해상도");
		languageData1.strs.Add("RESOLUTION");
		languageData2.strs.Add("かいぞうど");
		languageData.strs.Add("진동");
		languageData1.strs.Add("VIBERATION");
		languageData2.strs.Add("しんどう");
		languageData.strs.Add("켬");
		languageData1.strs.Add("ON");
		languageData2.strs.Add("ON");
		languageData.strs.Add("끔");
		languageData1.strs.Add("OFF");
		languageData2.strs.Add("OFF");
		languageData.strs.Add("오큘러스 권한 검사 중..");
		languageData1.strs.Add("CHECKING OCULUS ENTITLEMENT..");
		languageData2.strs.Add("OCULUSエンタイトルメントの確認..");
		languageData.strs.Add("플레이어 데이터 불러오는 중..");
		languageData1.strs.Add("LOADING PLAYER DATA..");
		languageData2.strs.Add("プレーヤデータのロード中..");
		languageData.strs.Add("인터넷 연결이 필요합니다.");
		languageData1.strs.Add("INTERNET CONNECTION IS REQUIRED.");
		languageData2.strs.Add("インターネットの接続が必要です。");
		languageData.strs.Add("오큘러스 권한 검사 실패.");
		languageData1.strs.Add("OCULUS ENTITLEMENT CHECK FAILED.");
		languageData2.strs.Add("エンタイトルメントチェックに失敗しました。");
		languageData.strs.Add("앱을 업데이트 해주세요.");
		languageData1.strs.Add("PLEASE UPADATE THE APP.");
		languageData2.strs.Add("アプリをアップデートしてください。");
		languageData.strs.Add("코인이 부족합니다.");
		languageData1.strs.Add("NOT ENOUGH COINS");
		languageData2.strs.Add("コインが足りない。");

		//스킨 이름들
		languageData.hammerNames.Add("뿅망치");
		languageData1.hammerNames.Add("SQUEAKY HAMMER");
		languageData2.hammerNames.Add("ピコピコハンマー");

		languageData.hammerNames.Add("연두 뿅망치");
		languageData1.hammerNames.Add("LIGHT GREEN HAMMER");
		languageData2.hammerNames.Add("黄緑ピコピコハンマー");

		languageData.hammerNames.Add("빨강 뿅망치");
		languageData1.hammerNames.Add("RED HAMMER");
		languageData2.hammerNames.Add("赤ピコピコハンマー");

		languageData.hammerNames.Add("바나냥 뿅망치");
		languageData1.hammerNames.Add("BANACAT HAMMER");
		languageData2.hammerNames.Add("バナナ猫ピコピコハンマー");

		languageData.hammerNames.Add("국방 뿅망치");
		languageData1.hammerNames.Add("ARMY HAMMER");
		languageData2.hammerNames.Add("軍い海ピコピコハンマー");

		languageData.hammerNames.Add("초록 뿅망치");
		languageData1.hammerNames.Add("GREEN HAMMER");
		languageData2.hammerNames.Add("緑ピコピコハンマー");

		languageData.hammerNames.Add("핑크 뿅망치");
		languageData1.hammerNames.Add("PINK HAMMER");
		languageData2.hammerNames.Add("ピンクピコピコハンマー");

		languageData.hammerNames.Add("보라 뿅망치");
		languageData1.hammerNames.Add("PURPLE HAMMER");
		languageData2.hammerNames.Add("紫ピコピコハンマー");

		languageData.hammerNames.Add("바다 뿅망치");
		languageData1.hammerNames.Add("BLUE SEA HAMMER");
		languageData2.hammerNames.Add("青い海ピコピコハンマー");

		languageData.hammerNames.Add("하양 뿅망치");
		languageData1.hammerNames.Add("WHITE HAMMER");
		languageData2.hammerNames.Add("白ピコピコハンマー");

		languageData.hammerNames.Add("까망 뿅망치");
		languageData1.hammerNames.Add("BLACK HAMMER");
		languageData2.hammerNames.Add("黒ピコピコハンマー");

		languageData.hammerNames.Add("실버 뿅망치");
		languageData1.hammerNames.Add("SILVER HAMMER");
		languageData2.hammerNames.Add("シルバーハンマー");

		languageData.hammerNames.Add("골드 뿅망치");
		languageData1.hammerNames.Add("GOLD HAMMER");
		languageData2.hammerNames.Add("ゴールドハンマー");



		// Added in LanguageType order: english 0, korean 1, japanese 2.
		languageList.Clear();
		languageList.Add(languageData1);
		languageList.Add(languageData);
		languageList.Add(languageData2);

		// Requires an object named "Logo" with children "en" and "ko"; only Korean shows the
		// Korean logo, the others show the English one.
		LogoEn = UnityEngine.GameObject.Find("Logo").transform.Find("en").gameObject;
		LogoKo = UnityEngine.GameObject.Find("Logo").transform.Find("ko").gameObject;
		SetLogo();
	}

	public void SetLogo()
	{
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
		// Steps through enum values and wraps past japanese (2) back to english.
		Setting.language++; //영 -> 한 -> 일
		// Wraps because values above 2 have no entry in languageList.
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
		// Going below english (0) wraps to japanese.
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
		// Only active objects are found; inactive LanguageText components refresh themselves in
		// OnEnable.
		LanguageText[] languageTexts = UnityEngine.Object.FindObjectsOfType(typeof(LanguageText)) as LanguageText[];
		foreach (LanguageText languageText in languageTexts)
		{
			languageText.SetText();
		}
		PlayerInfo.UpdateUIText();
	}
}
