/*
 * Configures one stage slot on the map from a MapInfo: stars for rarity, lock or boss animations,
 * bonus icons and the stage name text. Clicks on the slot and on its start button are both
 * forwarded to one delegate. SetMapInfo must run before any click, because the handlers pass the
 * stored mapInfo. SetOnClickDelegate can be called at any time, and clicks that arrive while no
 * delegate is set do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class StageButtonNew : MonoBehaviour {
    
	public Button button;
	public Button startButton;
	public Image bonus1;
	public Image bonus2;

	public GameObject stageSlotTypeA;

	// 별점 이미지(3성)
	public Image star1;
	public Image star2;
	public Image star3;

	int count = 0;

	// 이동방향
	int currentMoveType = 0;
	int nextMoveType = 0;

	[HideInInspector]
	public MapInfo mapInfo;

	public Animator questAnim;
	public Animator newAnim;

	public Text txtStage;
    public Text txtStageName;

	/// <summary>
	/// isStart is false for a tap on the slot itself and true for the start button, so one handler
	/// can tell selecting a stage from launching it.
	/// </summary>
	public delegate void OnClickStageDelegate (MapInfo mapInfo, StageButtonNew stageButton, bool isStart = false);
	public OnClickStageDelegate	onClickDelegate;

	public Animator slotAnim;

	void Start()
	{
	}

	/// <summary>
	/// The map builds each button from its own stage only, with no next stage.
	/// </summary>
	public void SetMapInfo(MapInfo mapInfo)
	{
		SetMapInfo(mapInfo, null);
	}

	public void SetMapInfo(MapInfo mapInfo, MapInfo nextMapInfo)
	{
		this.mapInfo = mapInfo;
		// Listeners are appended on each call rather than replaced, so SetMapInfo should run once
		// per button or each click reaches the delegate more than once.
		button.onClick.AddListener (() => 
		{
			OnClickStage ();
		});

		startButton.onClick.AddListener (() => 
			{
				OnClickStart ();
			});

		currentMoveType = typeSetting (mapInfo);
		nextMoveType = typeSetting (nextMapInfo);

		//별점 설정
		if (star1 != null) 
		{
			star1.enabled = false;
		}

		if (star2 != null) 
		{
			star2.enabled = false;
		}

		if (star3 != null) 
		{
			star3.enabled = false;
		}

		// A stage with stage info is playable. Rarity 0 plays the new mark instead of lighting
		// stars, and rarity 1 to 3 lights that many stars, so rarity 2 shows star1 and star2.
		if (mapInfo.isStageInfo) {

			switch (mapInfo.stageInfo.rarity) 
			{
				case 0:
					newAnim.Play ("new_mark_temp_on");

					break;
				case 1:
					star1.enabled = true;
					
					break;
				case 2:
					star1.enabled = true;
					star2.enabled = true;
					
					break;
				case 3:
					star1.enabled = true;
					star2.enabled = true;
					star3.enabled = true;
					
					break;
			}

			// Type 3 is the boss slot: it is made visible only when its stage info exists, and the
			// else branch below hides it otherwise.
			if (mapInfo.stageType == 3) {
				this.gameObject.SetActive (true);
			}

			if (mapInfo.stageType == 3) {
				// The stage whose seq equals the user's top stage seq gets the highlighted
				// animation; for normal slots, ani03 is played after ani01 so it is the one left
				// for that stage.
				if (mapInfo.stageInfo.stageSeq == UserInfo.Instance ().GetTopStageSeq ()) {
					slotAnim.Play ("Stage_boss_ani_02");
				} else {
					slotAnim.Play ("Stage_boss_ani_01");
				}
			} else {
				slotAnim.Play ("Mapsel_stage_ani01");
				if (mapInfo.stageInfo.stageSeq == UserInfo.Instance ().GetTopStageSeq ()) {
					slotAnim.Play ("Mapsel_stage_ani03");
				}
			}

			button.enabled = true;
		} 
		else 
		{
			// Without stage info the slot is locked and its button is disabled.
			if (mapInfo.stageType == 3) {
				this.gameObject.SetActive (false);
			} else {
				slotAnim.Play ("Mapsel_stage_ani02");
			}


			button.enabled = false;
		}

		if (bonus1 != null) 
		{
			bonus1.enabled = false;
		}

		if (bonus2 != null) 
		{
			bonus2.enabled = false;
		}

		// The bonus frame (bonus1's parent) is shown for any stageType above 0, but only types 1
		// and 2 light an icon inside it; types 3 and 4 leave both icons off.
		if (mapInfo.stageType > 0) 
		{
			if (bonus1 != null) 
			{
				bonus1.transform.parent.gameObject.SetActive (true);
			}
		} 
		else 
		{
			if (bonus1 != null) 
			{
				bonus1.transform.parent.gameObject.SetActive (false);
			}
		}

		switch (mapInfo.stageType) 
		{
			case 1:
				if (bonus1 != null) 
				{
					bonus1.enabled = true;
				}
				break;
			case 2:
				if (bonus2 != null) 
				{
					bonus2.enabled = true;
				}
				break;
			case 3:
				break;
			case 4:
				break;
		}

		if (txtStage != null) 
		{
			txtStage.text = mapInfo.stageName;
		}

        if (txtStageName != null)
        {
            txtStageName.text = mapInfo.stageName;
        }
    }

	public void SetOnClickDelegate(OnClickStageDelegate onClickDelegate)
	{
		this.onClickDelegate = onClickDelegate;
	}

	public void OnClickStage()
	{
		if (onClickDelegate != null) {
			onClickDelegate (mapInfo, this, false);
		}
	}

	public void OnClickStart()
	{
		if (onClickDelegate != null) {
			onClickDelegate (mapInfo, this, true);
		}
	}

	/// <summary>
	/// Returns 0 for null, 1 without stage info, 3 when rarity is 0 and 2 for any other rarity.
	/// </summary>
	int typeSetting (MapInfo mapInfo)
	{
		int type = 0;

		if (mapInfo != null) 
		{
			if (mapInfo.isStageInfo) {
				if (mapInfo.stageInfo.rarity == 0) 
				{
					type = 3;
				} else 
				{
					type = 2;
				}
			}
			else 
			{
				type = 1;
			}
		}
		return type;
	}
}
