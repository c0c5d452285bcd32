/*
 * Handles first-time character choice and nickname registration. Awake deserializes both 3D
 * models, subscribes them to clicks and asks the server for male and female figures. Clicking a
 * model not covered by UI swaps the selection, and the SelectCharacter coroutine moves the chosen
 * model forward and switches the name panels while isSelectAnim blocks input. The nickname is
 * checked locally and by the server; only on acceptance are gender and nickname submitted, after
 * which the lobby scene loads. The Android back key offers to quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using renrira;
using LitJson;

public class CharacterSelectController : MonoBehaviour
{
	public Character character;
	public Character characterWoman;
	/// <summary>
	/// Prevents a second quit popup while one is open; cleared when the popup is cancelled.
	/// </summary>
	bool isExitPopup = false;
	/// <summary>
	/// Holds a UserInfo gender constant; it starts as GENDER_MAN, matching the ricky panel shown in
	/// Awake.
	/// </summary>
	int selectCharcter;
	/// <summary>
	/// Set only after the server accepts the nickname, then sent with the character choice.
	/// </summary>
	private string selectNickName;

	public GameObject cancelBtn;
	public GameObject ricky;
	public GameObject stella;
	public GameObject nickNamePopup;
	public InputField inputNickName;
	public GameObject useNickName;

	public Animator selectEffectAnim;
	/// <summary>
	/// True from a model click until SelectCharacter finishes, which is about 2.1 s; further clicks
	/// are dropped.
	/// </summary>
	bool isSelectAnim;

	private bool isManSelect = false;
	private bool isWomanSelect = false;

	/// <summary>
	/// Filled from the view-choose-character reply.
	/// </summary>
	float male = 0;
	float female = 0;
	public Text textMale;
	public Text textFemale;

	void Awake()
	{
		character.Deserialize();
		characterWoman.Deserialize();

		selectCharcter = UserInfo.GENDER_MAN;

		// Both models are subscribed to onClick; the characterType branch below tells
		// the two models apart by name.
		character.onClick += OnClickCharacter;
		characterWoman.onClick += OnClickCharacter;


		cancelBtn.SetActive(false);

		ricky.SetActive(true);

		RequestViewChooseCharacter();
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) && isExitPopup == false)
		{
			isExitPopup = true;
			ShowExitPopup();
		}
	}

	public void OnClickCharacter(Character character)
	{
		if (character != null)
		{
			// The lock is taken before the raycast and released if UI lies under the pointer, so a
			// tap on an overlay does not select a model.
			if (isSelectAnim) return;
			isSelectAnim = true;

			PointerEventData pe = new PointerEventData(EventSystem.current);
			pe.position = Input.mousePosition;
			List<RaycastResult> hits = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pe, hits);

			if(hits.Count > 0){
				isSelectAnim = false;
				return;
			}

			// Any model whose name lacks "FC_C01" counts as the woman.
			int characterType = UserInfo.GENDER_WOMAN;
			print("character.name : " + character.name);
			if (character.name.Contains("FC_C01"))
			{
				characterType = UserInfo.GENDER_MAN;
			}

			// Clicking the already selected model just releases the lock.
			if (selectCharcter == characterType) {
				isSelectAnim = false;
			}
			else {
				selectCharcter = characterType;
				StartCoroutine("SelectCharacter");
			}
		}
	}

	void ShowExitPopup()
	{
		PopupTypeC popup = PopupTypeC.Create(transform);
		PopupTypeC.OnDialogSelect onDialogSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
		{
			// OK quits the app; any other result clears isExitPopup and closes the popup.
			if (resultType == PopupTypeC.RESULT_TYPE.OK)
			{
				Application.Quit();
			}
			else
			{
				isExitPopup = false;
				popup.close();
			}
		};

		string txt_content = Localization.Instance.Get("common_popup_game_end");
		popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.OK_OR_CANCEL, txt_content, onDialogSelect, string.Empty, false, string.Empty);
	}

	public void OnClickButton(int type)
	{
		// Type 0 closes the nickname popup and clears its input, and type 1 opens it. The cancel
		// button is shown or hidden together with the popup.
		switch (type)
		{
			case 0: // A
				if (nickNamePopup.activeSelf == true)
				{
					inputNickName.text = string.Empty;
					nickNamePopup.SetActive(false);
					cancelBtn.SetActive(false);
				}

				break;
			case 1: // B
				if (nickNamePopup.activeSelf == false)
				{
					nickNamePopup.SetActive(true);
					cancelBtn.SetActive(true);
				}

				break;
		}
	}

	public void OnClickNickNameCheck()
	{
		string nickName = inputNickName.text.Trim();

		// UserInfo.checkNickName filters the trimmed name before any request; a rejected name
		// shows the length hint.
		if (UserInfo.checkNickName(nickName))
		{

			RequestCheckNickName(nickName);
		}
		else
		{
			OpenNickNameDialog(Localization.Instance.Get("common_hint_nickname_length"));
		}
	}

	IEnumerator SelectCharacter()
	{
		// Restarts the effect from frame 0 if it is already visible; otherwise activating it
		// starts its animator.
		if (selectEffectAnim.gameObject.activeSelf){
			selectEffectAnim.Play("choice01", 0, 0);
		}
		else {
			selectEffectAnim.gameObject.SetActive(true);
		}

		yield return new WaitForSeconds(1.1f);

		// After 1.1 s the chosen model takes the front position and rotation, the other moves to
		// the side, and the matching name panel is shown.
		if (selectCharcter == UserInfo.GENDER_MAN){
			character.transform.localPosition = new Vector3(7.353f, 8.223f, -12.06f);
			character.transform.localEulerAngles = new Vector3(0, 87.102f, 0);

			characterWoman.transform.localPosition = new Vector3(5.93f, 8.19f, -11.49f);
			characterWoman.transform.localEulerAngles = new Vector3(0, 30.074f, 0);

			ricky.SetActive(true);
			stella.SetActive(false);
		}
		else
		{
			characterWoman.transform.localPosition = new Vector3(7.353f, 8.229f, -12.06f);
			characterWoman.transform.localEulerAngles = new Vector3(0, 87.102f, 0);

			character.transform.localPosition = new Vector3(5.99f, 8.14f, -11.49f);
			character.transform.localEulerAngles = new Vector3(0, 30.074f, 0);

			ricky.SetActive(false);
			stella.SetActive(true);
		}

		// The extra second keeps input locked until the swap has settled.
		yield return new WaitForSeconds(1f);

		isSelectAnim = false;
	}

	private void RequestUpdateCharacterSelect()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		// The gender is sent as its integer constant in string form.
		parameters.Add(Param.CHOOSE_CHARACTER, selectCharcter.ToString());
		parameters.Add(Param.NICKNAME, selectNickName);

		ServerRequest server_request = new ServerRequest(this, transform);
		server_request.OnDone = delegate (WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jd = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(jd[Param.STATUS].ToString(), out status);

				switch (status)
				{
					case -1:
						break;

					case 0:
						// UserInfo is updated only after the server confirms, then the lobby scene
						// loads.
						UserInfo.Instance().selectCharacter = selectCharcter;
						UserInfo.Instance().nickName = selectNickName;

						Statics.LoadScene(SeceneInfo.SECENE_LOBBY, transform);

						break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
				// On error or timeout the progress indicator is stopped and the user stays on this
				// screen to retry.
				Statics.StopProgress();
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
				Statics.StopProgress();
			}

			return;
		};

		server_request.POST(NetworkData.URL_UPDATE_USER, parameters);
	}

	void OpenNickNameDialog(string content)
	{
		PopupTypeC popup = PopupTypeC.Create(transform);
		PopupTypeC.OnDialogSelect onDialogSelect = delegate (PopupTypeC.RESULT_TYPE resultType)
		{
			if (resultType == PopupTypeC.RESULT_TYPE.TOUCH)
			{
				popup.close();
			}
		};

		popup.ShowDialog(PopupTypeC.POPUP_TYPE.TEXT_ONLY, PopupTypeC.POPUP_BTN_TYPE.TOUCH, content, onDialogSelect, string.Empty, false, string.Empty);
	}

	private void RequestCheckNickName(string nickName)
	{

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.NICKNAME, nickName);

		ServerRequest server_request = new ServerRequest(this, transform);
		server_request.OnDone = delegate (WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jd = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(jd[Param.STATUS].ToString(), out status);

				switch (status)
				{
					case -1:
						break;

					// Status 0 accepts the name and chains straight into
					// RequestUpdateCharacterSelect. Status 103 shows the length hint, and status
					// 203 makes useNickName visible.
					case 0:
						useNickName.SetActive(false);
						selectNickName = nickName;
						RequestUpdateCharacterSelect();
						break;

					case 103:
						useNickName.SetActive(false);

						OpenNickNameDialog(Localization.Instance.Get("common_hint_nickname_length"));

						break;

					case 203:
						useNickName.SetActive(true);

						break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}

			return;
		};

		server_request.POST(NetworkData.URL_CHECK_NICKNAME, parameters);
	}

	private void RequestViewChooseCharacter()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// Sends an empty nickname parameter; only the reply's figures are used.
		parameters.Add(Param.NICKNAME, string.Empty);

		ServerRequest server_request = new ServerRequest(this, transform);
		server_request.OnDone = delegate (WWW www, int resultCode)
		{
			if (resultCode == NetworkData.RESULT_OK)
			{
				JsonData jd = JsonMapper.ToObject(www.text.Trim());
				int status = -1;
				int.TryParse(jd[Param.STATUS].ToString(), out status);

				switch (status)
				{
					case -1:
						break;

					case 0:
						// float.Parse throws if either value is missing or not numeric, which
						// would leave male and female unchanged.
						male = float.Parse(jd[Param.MALE].ToString());
						female = float.Parse(jd[Param.FEMALE].ToString());
						break;
				}
			}
			else if (resultCode == NetworkData.RESULT_ERROR)
			{
			}
			else if (resultCode == NetworkData.RESULT_TIMEOUT)
			{
			}

			return;
		};

		server_request.POST(NetworkData.URL_VIEW_CHOOSE_CHARACTER, parameters);
	}
}
