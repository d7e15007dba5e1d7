/*
 * Sets up the UI root for the current screen orientation and serves the game as a hub for panels,
 * localized messages, fades, result screens and share links. Start launches getInterstitial, which
 * stores a server ad setting in static fields. It then looks up the panels and loads message
 * tables, and waits for that fetch. Finally it switches the application state to the game or to
 * the fortune-telling screen and sets the camera clear flags to match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIManager : MonoBehaviour {
	
	/// <summary>
	/// Raw status string from the last accepted response; static, so every instance shares it.
	/// </summary>
	static public string InterstitialStateName = "DISABLE";

	private MessageData m_CommonMessageData;
	private MessageData m_GameMessageData;

	[SerializeField] GameObject m_FadeUI;

	private UIMenu m_MenuUI;
	private UIRanking m_RankingUI;
	private UIHowTo m_HowToUI;
	private UIAlertName m_NameAlert;
	private UIPauseMenu m_PauseMenu;
	private UIResult m_Result;
	private UIFortuneTelling m_FortuneTelling;
	private UIRecommendApp m_RecommendApp;
	private UIGooglePlus m_GooglePlus;
	private UIRobby m_Robby;
	private UIDialog m_Dialog;
	private UISNS m_SNSMenu;
	private UISetting m_Setting;
	private UIStatus m_Status;
	private UIDialog m_TutorialDialog;
	private UIBestScore m_BestScore;
	
	[SerializeField] GameObject m_ResultClearUI_Prefab_Portrait;
	[SerializeField] GameObject m_ResultClearUI_Prefab_Landscape;
	
	[SerializeField] GameObject m_GameOverUI_Prefab_Portrait;
	[SerializeField] GameObject m_GameOverUI_Prefab_Landscape;
	
	[SerializeField] GameObject m_UICamera = null;


	//インタースティシャル広告の状態
	public enum INTERSTITIAL_STATE : int{
		DISABLE = 0,
		ALWAYS = 1,
		DAY = 2,
		NUM
		}

		
	/// <summary>
	/// ALWAYS forces the fortune screen, DAY shows it on the first launch of a calendar day,
	/// DISABLE skips it.
	/// </summary>
	public static INTERSTITIAL_STATE InterstitialState = INTERSTITIAL_STATE.DISABLE;
	/// <summary>
	/// Start polls this each frame, so getInterstitial must reach its end for Start to continue.
	/// </summary>
	public static bool InterstitialStateComp = false;
	
	private JSONObject m_SendResponse;
	
	// Use this for initialization
	IEnumerator Start () {

		// The orientation goes into the window parameter of the request started below, with
		// market, a fixed version=2 and the language query.
		string display_mode = "portrait";
		if (App.GameControl.LandscapeMode)
		{
			display_mode = "landscape";
		}

		//インタステースをgetする ACTION4.14

		StartCoroutine( getInterstitial(Property.ApiUrl + "ads/intchk" +
		                                "?app="  + Property.BundleIdentifier +
		                                "&window=" + display_mode +
		                                "&market=" + GameControllerBase.MarketName() +
		                                "&version=2" +
		                                "&lang=" + ApplicationManager.CurrentLangQuery  ));
		
		
		
		
		
		// Only an object whose name contains the suffix for the current orientation, e.g. "
		// Landscape" in landscape mode, runs the setup below; any other deactivates itself.
		string display_suffix = " Portrait";
		if (App.GameControl.LandscapeMode)
		{
			display_suffix = " Landscape";
		}
		
		if (! this.name.Contains(display_suffix)) {
			NGUITools.SetActive( this.gameObject, false);
		}

		else{
			
			// Outside release builds a TestAdd prefab is added: under Anchor Bottom at y = 40 when
			// App.GameControl.AddisUp is false, otherwise under Anchor Top at y = -40.
			if (!Property.release) {
				if ( ! App.GameControl.AddisUp){
					//大画面
					var anchor_bottom = transform.FindChild("Anchor Bottom");
					
					if (anchor_bottom != null) {
						var test_add = NGUITools.AddChild( anchor_bottom.gameObject , (GameObject)Resources.Load("Prefabs/UI/TestAdd"));
						test_add.transform.localPosition = new Vector3(0,40,0);
					}
				}else{
					//小画面
					var anchor_top = transform.FindChild("Anchor Top");
					
					if (anchor_top != null) {
						var test_add = NGUITools.AddChild( anchor_top.gameObject , (GameObject)Resources.Load("Prefabs/UI/TestAdd"));
						test_add.transform.localPosition = new Vector3(0,-40,0);
					}
				}
			}

			// Until these loads run, GetCommonMessage and GetGameMessage return null; panels not
			// found are logged and left null.
			m_CommonMessageData = LoadMessageData("Message/Common");
			m_GameMessageData = LoadMessageData("Message/Game");
			
			m_FortuneTelling = GetUIController<UIFortuneTelling>("Anchor Center/Panel FortuneTelling" + display_suffix);
			
			m_RecommendApp	 = GetUIController<UIRecommendApp>("Anchor Center/Panel RecommendApp");
			m_SNSMenu		 = GetUIController<UISNS>("Anchor Center/Panel SNS");
			
			m_TutorialDialog = GetUIController<UIDialog>("Anchor Center/Panel TutorialDialog");
			
			m_BestScore	 = GetUIController<UIBestScore>("Anchor Center/Panel BestScore");
			
			m_Dialog	 = GetUIController<UIDialog>("Anchor Center/Panel Dialog");
			m_HowToUI	 = GetUIController<UIHowTo>("Anchor Center/Panel HowTo");
			m_GooglePlus	 = GetUIController<UIGooglePlus>("Anchor Center/Panel GooglePlus");
			m_NameAlert	 = GetUIController<UIAlertName>("Anchor Center/Panel NameAlert");
			
			//インタースティシャルの取得完了するのまで待つ
			while(!InterstitialStateComp){
				yield return null;
			}
			
			
			//オンラインでないの場合
			//ネットワークが切断された。または、ネットワーク設定を行っていない。
			//占い画面を表示しない
			if (!Native.IsConnectedNetwork() 
				||  !CheckOpenFortuneTelling(InterstitialState == INTERSTITIAL_STATE.ALWAYS) 
				|| InterstitialState == INTERSTITIAL_STATE.DISABLE ){
				// The tests run left to right. When offline, CheckOpenFortuneTelling is skipped
				// and the play date is not saved. DISABLE is tested after it, so the date is still
				// saved in that case. Example: online, DAY, last play on an earlier day leads to
				// the fortune screen.
				App.State.Change(ApplicationManager.STATE.GAME);
				SetUICameraFortuneEnd(true);
			}
			//占い画面を表示する
			else{
				App.State.Change(ApplicationManager.STATE.FORTUNETELLING);
				SetUICameraFortuneEnd(false);
			}
		}
	}
	
	
	
	/// <summary>
	/// true clears depth only, so the camera draws over what is already rendered; false clears to a
	/// solid color.
	/// </summary>
	public void SetUICameraFortuneEnd(bool iState)
	{
		if( iState )
		{
			UICamera.camera.clearFlags = CameraClearFlags.Depth;
		}
		else
		{
			UICamera.camera.clearFlags = CameraClearFlags.SolidColor;
		}
	}
	
	//ゲーム起動して、一度目或いは1日後に起動すると「true」返す
	//-force == true　強制占い画面を表示する
	
	bool CheckOpenFortuneTelling(bool force)
	{
		// Compares calendar year, month and day, not elapsed time, so a last play at 23:50 and a
		// launch at 00:10 count as a new day. Both branches store now and save, so a second call
		// on the same day returns false unless force is set.
		DateTime now = DateTime.Now;
		
		if ( force ||
		(now.Year != SaveData.SystemSaveData.OldPlayDate.Year 
		 || ( now.Month != SaveData.SystemSaveData.OldPlayDate.Month 
		 || now.Day != SaveData.SystemSaveData.OldPlayDate.Day )))
		{
			SaveData.SystemSaveData.OldPlayDate = now;
			SaveData.Save();
			return true;
		}
		
		SaveData.SystemSaveData.OldPlayDate = now;
		SaveData.Save();
		return false;
	}
	
	
	
	
	/// <summary>
	/// name may be a slash-separated path below this object; returns null when the child is missing
	/// or has no T component.
	/// </summary>
	private T GetUIController<T>(string name) where T : UIController {
		var tf = transform.FindChild(name);
		if (tf == null) {
			Debug.LogError("Panel:" + name + " not Found.");
			return (null);
		}
		return (tf.gameObject.GetComponent<T>());
	}
	
	
	
	/// <summary>
	/// Falls back to "_en" for languages other than Japanese, Chinese and Korean. For example,
	/// "Message/Common" in Japanese loads "Message/Common_ja.msg". If no asset matches,
	/// Resources.Load returns null and the getters below return null.
	/// </summary>
	private MessageData LoadMessageData(string path) {
		string lang = "_en";
		
		switch(Property.language) {
		case SystemLanguage.Japanese:
			lang = "_ja"; break;
		case SystemLanguage.Chinese:
			lang = "_ch"; break;
		case SystemLanguage.Korean:
			lang = "_kr"; break;
		}
		return ((MessageData)Resources.Load(path + lang + ".msg", typeof(MessageData)));
	}
	
	/// <summary>
	/// The message is URL-escaped into the text parameter of a tweet-compose link.
	/// </summary>
	public void PostTwitter(string message, System.Action action = null) {
		string needle = "https://twitter.com/intent/tweet?text={0}";
		string url = string.Format (needle ,System.Uri.EscapeDataString(message));
		Application.OpenURL (url);
	}

	/// <summary>
	/// The link opens only when Native reports the package as installed; otherwise nothing happens.
	/// </summary>
	public void PostLine(string message, System.Action action = null) {

		string lineScheme = "jp.naver.line.android";
		if (Native.checkInstallPackage(lineScheme)) {
			string needle = "line://msg/text/{0}";
			string url = string.Format (needle, System.Uri.EscapeDataString (message));
			Native.OpenURL (url);
		}
	}
	
	public void PostGooglePlus(string message) {
		
		Native.postGooglePlus (message );
		
	}

	
	/// <summary>
	/// The message is passed on as the URL exactly as given, and only if the package is reported
	/// installed.
	/// </summary>
	public void PostWhatsApp(string message, System.Action action = null) {
		string whatsappScheme = "com.whatsapp";

			if( Native.checkInstallPackage(whatsappScheme)
		)
		{
			string url = message;
			Native.OpenWhatsAppURL (url);
		}
	}
	
	public string GetCommonMessage(Message.Common_msg id) {
		if (m_CommonMessageData == null) {
			return (null);
		}
		return (m_CommonMessageData.GetString((int)id));
	}
	
	public string GetGameMessage(Message.Game_msg id) {
		if (m_GameMessageData == null) {
			return (null);
		}
		return (m_GameMessageData.GetString((int)id));
	}

	/// <summary>
	/// Parsing ignores case; an unknown name makes Enum.Parse throw rather than return null.
	/// </summary>
	public string GetGameMessage(string id) {
		if (m_GameMessageData == null) {
			return (null);
		}
		return (m_GameMessageData.GetString((int)System.Enum.Parse(typeof(Message.Game_msg),id,true)));
	}

	/// <summary>
	/// True only when the sprite is exactly opaque; mid-fade values and a missing object or sprite
	/// give false.
	/// </summary>
	public bool CheckFadeOut() {
		if (m_FadeUI == null) {
			return (false);
		}
		UISprite sprite = m_FadeUI.GetComponent<UISprite>();
		if (sprite == null) {
			return (false);
		}
		return (sprite.alpha == 1);
	}
	
	public bool CheckFadeIn() {
		if (m_FadeUI == null) {
			return (false);
		}
		UISprite sprite = m_FadeUI.GetComponent<UISprite>();
		if (sprite == null) {
			return (false);
		}
		return (sprite.alpha == 0);
	}
	
	/// <summary>
	/// The collider stays enabled after fading out until FadeIn disables it; callback runs once the
	/// animation stops.
	/// </summary>
	public void FadeOut(System.Action callback = null,float speed = 1.0f) {
		StartCoroutine(AnimationPlay(m_FadeUI, "FadeOut",callback , speed));
		BoxCollider collider = m_FadeUI.GetComponent<BoxCollider>();
		if (collider != null) {
			collider.enabled = true;
		}
	}
	
	public void FadeIn(System.Action callback = null,float speed = 1.0f) {
		StartCoroutine(AnimationPlay(m_FadeUI, "FadeIn",callback , speed));
		BoxCollider collider = m_FadeUI.GetComponent<BoxCollider>();
		if (collider != null) {
			collider.enabled = false;
		}
	}
	
	/// <summary>
	/// Sets alpha without animation; the collider is enabled for any alpha of at least
	/// float.Epsilon, so alpha 0 disables it and 0.01 enables it.
	/// </summary>
	public void DispFade(float alpha) {
		
		if (m_FadeUI == null) {
			return;
		}
		AnimatedAlpha ea = m_FadeUI.GetComponent<AnimatedAlpha>();
		if (ea == null) { return; }
		
		BoxCollider collider = m_FadeUI.GetComponent<BoxCollider>();
		if (collider != null) {
			collider.enabled = (alpha >= float.Epsilon);
		}
		ea.alpha = alpha;
	}
	
	/// <summary>
	/// Speed is applied after Play. The coroutine polls isPlaying each frame and then runs
	/// callback; with a null ui_object the callback runs at once.
	/// </summary>
	private IEnumerator AnimationPlay(GameObject ui_object, string animation_name,System.Action callback = null,float speed = 1.0f) {
		if (ui_object != null) {
			ui_object.animation.Play(animation_name);
			ui_object.animation[animation_name].speed = speed;
			while (ui_object.animation.isPlaying) {
				yield return (null);
			}
		}
		
		if (callback != null) {
			callback();
		}
	}
	
	/// <summary>
	/// Same wait at default speed, ending with SendMessage of method to callback_target.
	/// </summary>
	private IEnumerator AnimationPlay(GameObject ui_object, string animation_name,GameObject callback_target , string method) {
		if (ui_object != null) {
			ui_object.animation.Play(animation_name);
			while (ui_object.animation.isPlaying) {
				yield return (null);
			}
		}
		
		if (callback_target != null) {
			callback_target.SendMessage(method);
		}
	}
	
	/// <summary>
	/// リザルト画面を生成
    /// </summary>
    public UIResultClear CreateResult(string score, int rank,bool isHighScore = false) {
		// Uses the prefab for the current orientation under Anchor Center; returns null when the
		// anchor, the instance or its UIResultClear is missing.
		Transform tf = transform.FindChild("Anchor Center");
		if (tf == null) {
			return (null);
		}
		
		GameObject created;
		if(App.GameControl.LandscapeMode)
		{
			created = NGUITools.AddChild(tf.gameObject, m_ResultClearUI_Prefab_Landscape);
		}
		else
		{
			created = NGUITools.AddChild(tf.gameObject, m_ResultClearUI_Prefab_Portrait);
		}
		if (created == null) {
			return (null);
		}	
		UIResultClear result = created.GetComponent<UIResultClear>();
		if (result == null) {
			return (null);
		}
		result.SetScoreAndRank(score, rank , isHighScore);
		return (result);
	}
	
	public UIResultClear CreateResult(string score, string rank,bool isHighScore = false) {
		Transform tf = transform.FindChild("Anchor Center");
		if (tf == null) {
			return (null);
		}
		
		GameObject created;
		if(App.GameControl.LandscapeMode)
		{
			created = NGUITools.AddChild(tf.gameObject, m_ResultClearUI_Prefab_Landscape);
		}
		else
		{
			created = NGUITools.AddChild(tf.gameObject, m_ResultClearUI_Prefab_Portrait);
		}
		
		
		// This overload also forces the instance active and sets its local z to 3.
		NGUITools.SetActive(created , true);
		
		Vector3 pos = created.transform.localPosition;
		created.transform.localPosition = new Vector3(pos.x , pos.y , 3);
		
		UIResultClear result = created.GetComponent<UIResultClear>();
		if (result == null) {
			return (null);
		}
		result.SetScoreAndRank(score, rank , isHighScore);
		return (result);
	}
	
	public UIResultClear CreateOver() {
		
	
		
		Transform tf = transform.FindChild("Anchor Center");
		if (tf == null) {
			return (null);
		}
		
		GameObject created;
		if(App.GameControl.LandscapeMode)
		{
			created = NGUITools.AddChild(tf.gameObject, m_GameOverUI_Prefab_Landscape);
		}
		else
		{
			created = NGUITools.AddChild(tf.gameObject, m_GameOverUI_Prefab_Portrait);
		}
		
		
		Vector3 pos = created.transform.localPosition;
		created.transform.localPosition = new Vector3(pos.x , pos.y , 3);
		
		UIResultClear result = created.GetComponent<UIResultClear>();
		if (result == null) {
			return (null);
		}
		// Game-over screens reuse UIResultClear with empty score and rank strings.
		result.SetScoreAndRank("" ,"" , false );
		return (result);
	}

	public UIResultClear CreateOver(string score, string rank,bool isHighScore = false) {
		
		
		
		Transform tf = transform.FindChild("Anchor Center");
		if (tf == null) {
			return (null);
		}
		
		GameObject created;
		if(App.GameControl.LandscapeMode)
		{
			created = NGUITools.AddChild(tf.gameObject, m_GameOverUI_Prefab_Landscape);
		}
		else
		{
			created = NGUITools.AddChild(tf.gameObject, m_GameOverUI_Prefab_Portrait);
		}
		
		Vector3 pos = created.transform.localPosition;
		created.transform.localPosition = new Vector3(pos.x , pos.y , 3);
		
		UIResultClear result = created.GetComponent<UIResultClear>();
		if (result == null) {
			return (null);
		}
		result.SetScoreAndRank(score ,rank , false );
		return (result);
	}

	public string GetCommonMessage(string key){
		
		// Parses key with case sensitivity, then reads through App.UI's enum overload rather than
		// through this instance.
		Message.Common_msg p = (Message.Common_msg)System.Enum.Parse(typeof(Message.Common_msg),key);
		
		return App.UI.GetCommonMessage(p);
		
	}
	
	public UIMenu Menu {
		get { return m_MenuUI; }
	}
	
	public UIRanking Ranking  {
		get { return m_RankingUI; }
	}
	public UIHowTo HowTo  {
		get { return m_HowToUI; }
	}
	public UIAlertName NameAlert  {
		get { return m_NameAlert; }
	}
	public UIPauseMenu PauseMenu {
		get { return m_PauseMenu; }
	}
	public UIResult Result {
		get { return m_Result; }
	}
	
	public UIFortuneTelling FortuneTelling {
		get { return m_FortuneTelling; }
	}
	public UIRecommendApp RecommendApp {
		get { return m_RecommendApp; }
	}
	
	public UIGooglePlus GooglePlus {
		get { return m_GooglePlus; }
	}
	
	public UIRobby Robby {
		get { return m_Robby; }
	}

	public UIDialog Dialog {
		get { return m_Dialog; }
	}

	public UISNS SNSMenu {
		get { return m_SNSMenu; }
	}
	
	public UISetting Setting {
		get { return m_Setting; }
	}
	
	public UIStatus Status {
		get { return m_Status; }
	}
	
	public UIDialog TutorialDialog {
		get { return (m_TutorialDialog); }
	}
	
	public UIBestScore BestScore {
		get { return (m_BestScore); }
	}
	/// <summary>
	/// On the first read with no camera assigned, looks for a child named "Camera" and caches it.
	/// If there is none, returns null and searches again on the next read.
	/// </summary>
	public GameObject UICamera {
		get { 
			if (m_UICamera == null) {
				var cam_tf = transform.FindChild( "Camera") ;
				if(cam_tf != null)
					m_UICamera = cam_tf.gameObject;
			}
			return(m_UICamera); 
		}
	}
	
	
	//レスポンスのテキストを取得する
	public IEnumerator getInterstitial (string url ) {
		
		// When offline, only the completion flag is set, and InterstitialState keeps its earlier
		// value.
		if(!Native.IsConnectedNetwork())
		{
			InterstitialStateComp = true;
			yield break;
		}
		
		WWW www = new WWW (url);
		yield return www;
		
		
		m_SendResponse = new JSONObject(www.text);
		
		// Only an error-free response with a status field changes the state; any status other than
		// ALWAYS or DAY maps to DISABLE.
		if (string.IsNullOrEmpty (www.error) && m_SendResponse != null && m_SendResponse.HasField("status"))
		{
			InterstitialStateName = m_SendResponse.GetField("status").str;
			
			if (InterstitialStateName == "ALWAYS" )
			{
				InterstitialState = INTERSTITIAL_STATE.ALWAYS;
			}
			else if (InterstitialStateName == "DAY" )
			{
				InterstitialState = INTERSTITIAL_STATE.DAY;
			}
			else
			{
				// Default
				InterstitialState = INTERSTITIAL_STATE.DISABLE;
			}
		}
		
		//インタースティシャルの取得完了
		InterstitialStateComp = true;
	}
}
