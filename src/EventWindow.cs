/*
 * Builds a scrollable list of stage buttons for weekday stages and one timed event, stacking the
 * visible ones down from a fixed top position and resizing the panel's clip range to fit. Start
 * enables weekday buttons from an ad flag record and sets their titles by country, then asks the
 * server for the current event. When one comes back, a second request fetches the server date, and
 * the event button is listed only inside the event's display window. OpenEventWindow fetches the
 * server date again to set each button's remaining-time label and lock state before opening the
 * window. List buttons are shown or hidden through SetWeekActive, which keeps buttonList in order
 * and re-runs the layout.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine.SocialPlatforms;
using System;

public class EventWindow : MonoBehaviour
{
	/// <summary>
	/// Vertical spacing between stacked buttons in panel-local units, and also the amount the clip
	/// range and drag area grow for each extra button.
	/// </summary>
	private const float buttonHeight = 80f;

	private const int buttonClippingButtonCount = 4;

	/// <summary>
	/// Its openFlag is set only after a server date has been applied to the buttons.
	/// </summary>
	public MessageWindow eventWindow;

	public UISprite eventWorldButtonSprite;

	public UISprite eventWindowLogoSprite;

	public GameObject saturdaySundayButton;

	public GameObject mondayButton;

	public GameObject tuesdayButton;

	public GameObject wednesdayButton;

	public GameObject thursdayButton;

	public GameObject fridayButton;

	public GameObject event1Button;

	public GameObject eventWorldButton;

	public GameObject lockSprite;

	public GameObject rankingButton;

	public UIPanel draggablePanel;

	public UIDragPanelContents dragFillter;

	/// <summary>
	/// Visible list buttons in display order, with index 0 at topButtonPosition. SetWeekActive is
	/// the only method that changes it, and it always puts an object named EventButton first.
	/// </summary>
	private List<GameObject> buttonList = new List<GameObject>();

	private readonly Vector3 topButtonPosition = new Vector3(0f, 110f, -50f);

	/// <summary>
	/// Captured in InitEventButton before the first SetWeekActive call, so every layout pass grows
	/// from the scene's own size rather than from an earlier result.
	/// </summary>
	private Vector4 defaultClipRange;

	private Vector3 defaultDragFillterScale;

	/// <summary>
	/// Last date from the server, set by both date success handlers. InitEventButtonDate and both
	/// range checks parse it, so it must be set before they run.
	/// </summary>
	private ServerDateTime serverDateTime;

	/// <summary>
	/// Both date requests store their operation here, so each success handler reads whichever
	/// request was started last.
	/// </summary>
	private JsonOperation operation;

	/// <summary>
	/// Ad flag record 21: state01 to state06 enable the weekday buttons, and percentage equal to 1
	/// enables the event world button.
	/// </summary>
	private MainManager.AdList.Ad adFlag;

	/// <summary>
	/// Static so that the static SaveUserEventData can hold its operation.
	/// </summary>
	private static JsonOperation userStatusOperation;

	/// <summary>
	/// Event strings from the server are read by fixed offsets 0, 3 and 6 as two-digit month, day
	/// and hour. SetEventNon sets eventEndTime to "non" to mark that there is no event.
	/// </summary>
	private string eventEndTime = string.Empty;
	private string eventStartTime = string.Empty;
	/// <summary>
	/// The display pair decides whether the event button is listed. The pair above decides whether
	/// the event is open, which unlocks the button.
	/// </summary>
	private string eventDispEndTime = string.Empty;
	private string eventDispStartTime = string.Empty;
	private JsonOperation operationCheckEvent;
	/// <summary>
	/// Result of CheckEventBetween. InitEventButtonDate unlocks the event button only when this is
	/// true.
	/// </summary>
	private bool eventOpenFlag;

	private void Start()
	{
		InitEventButton();
	}

	private void Update()
	{
	}

	private void OnClick()
	{
	}

	/// <summary>
	/// Runs once from Start. It records the layout defaults, lists the weekday buttons, sets their
	/// titles and configures the event world button. It then starts the event check, whose
	/// callbacks may add the event button after this method returns.
	/// </summary>
	private void InitEventButton()
	{
		defaultClipRange = draggablePanel.clipRange;
		defaultDragFillterScale = dragFillter.transform.localScale;
        // When flag 21 is missing, all six weekday buttons and the event button are hidden.
        adFlag = MainManager.instance.GetAdFlag(21);
        if (adFlag != null)
        {
            // Any nonzero state shows its button. The calls append in this order, so the list runs
            // Monday to Friday and then the weekend button.
            SetWeekActive(mondayButton, adFlag.state01 == 0 ? false : true);
            SetWeekActive(tuesdayButton, adFlag.state02 == 0 ? false : true);
            SetWeekActive(wednesdayButton, adFlag.state03 == 0 ? false : true);
            SetWeekActive(thursdayButton, adFlag.state04 == 0 ? false : true);
            SetWeekActive(fridayButton, adFlag.state05 == 0 ? false : true);
            SetWeekActive(saturdaySundayButton, adFlag.state06 == 0 ? false : true);
        }
        else
        {
            SetWeekActive(mondayButton, false);
            SetWeekActive(tuesdayButton, false);
            SetWeekActive(wednesdayButton, false);
            SetWeekActive(thursdayButton, false);
            SetWeekActive(fridayButton, false);
            SetWeekActive(saturdaySundayButton, false);
            SetWeekActive(event1Button, false);
        }

		if (Global.country == "JP")
		{
			saturdaySundayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "土曜・日曜限定ステージ！";
			mondayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "月曜限定ステージ！";
			tuesdayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "火曜限定ステージ！";
			wednesdayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "水曜限定ステージ！";
			thursdayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "木曜限定ステージ！";
			fridayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "金曜限定ステージ！";
		}
		else
		{
			saturdaySundayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "Saturday And Sunday Stage!";
			mondayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "Monday Stage!";
			tuesdayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "Tuesday Stage!";
			wednesdayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "Wednesday Stage!";
			thursdayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "Thursday Stage!";
			fridayButton.transform.FindChild("Title").GetComponent<UILabel>().text = "Friday Stage!";
		}

        // The event world button appears only when percentage is exactly 1. It stays locked
        // (black, collider off, lock sprite shown) until stageStars holds 14 or more entries.
        if (adFlag != null && adFlag.percentage == 1)
        {
            if (SaveData.instance.data.stageStars.Count >= 14)
            {
                eventWorldButtonSprite.spriteName = "stage_icon_3";
                eventWindowLogoSprite.spriteName = "event";
            }
            else
            {
                eventWorldButtonSprite.spriteName = "frame_9_2";
                eventWorldButtonSprite.color = Color.black;
                eventWorldButtonSprite.GetComponent<BoxCollider>().enabled = false;
                lockSprite.SetActive(true);
            }
        }
        else
        {
            eventWorldButtonSprite.gameObject.SetActive(false);
            lockSprite.gameObject.SetActive(false);
        }

		// The request is asynchronous, so the event button is added or removed later by
		// CheckEvent's callbacks, not here.
		CheckEvent();

		// The ranking button is visible only in Event1 world mode. The state is compared first so
		// that SetActive is called only on a change.
		bool isActive = WorldManager.worldMode == WorldManager.Mode.Event1;
		if (rankingButton.activeSelf != isActive) rankingButton.SetActive(isActive);
	}

	/// <summary>
	/// Unlocks only today's weekday button and labels it with the time left; every other weekday
	/// button gets the lock icon, an empty date and a disabled collider, and is dropped from the
	/// list. The event button is handled the same way by the open flag. Requires serverDateTime to
	/// be set.
	/// </summary>
	private void InitEventButtonDate()
	{
		// Only the date goes into dateTime; the hour is read from dt_h on its own wherever it is
		// needed.
		DateTime dateTime = new DateTime(int.Parse(serverDateTime.dt_y), int.Parse(serverDateTime.dt_M), int.Parse(serverDateTime.dt_d));
		// The weekend button is set in two places: this block handles Sunday and the Saturday
		// block below handles Saturday. Each else skips the other weekend day, so neither block
		// locks what the other unlocked.
		if (dateTime.DayOfWeek == DayOfWeek.Sunday)
		{
			if (Global.country == "JP")
			{
				// Hours left until midnight: dt_h "15" gives 24 - 15 = 9.
				saturdaySundayButton.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + (24 - int.Parse(serverDateTime.dt_h)) + "時間";
			}
			else
			{
				saturdaySundayButton.transform.FindChild("Date").GetComponent<UILabel>().text = (24 - int.Parse(serverDateTime.dt_h)) + " hours left";
			}
			saturdaySundayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			saturdaySundayButton.GetComponent<BoxCollider>().enabled = true;
		}
		else if (dateTime.DayOfWeek != DayOfWeek.Saturday)
		{
			saturdaySundayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			saturdaySundayButton.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			saturdaySundayButton.GetComponent<BoxCollider>().enabled = false;
			SetWeekActive(saturdaySundayButton, false);
		}
		if (dateTime.DayOfWeek == DayOfWeek.Monday)
		{
			if (Global.country == "JP")
			{
				mondayButton.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + (24 - int.Parse(serverDateTime.dt_h)) + "時間";
			}
			else
			{
				mondayButton.transform.FindChild("Date").GetComponent<UILabel>().text = (24 - int.Parse(serverDateTime.dt_h)) + " hours left";
			}
			mondayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			mondayButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			mondayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			mondayButton.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			mondayButton.GetComponent<BoxCollider>().enabled = false;
			SetWeekActive(mondayButton, false);
		}
		if (dateTime.DayOfWeek == DayOfWeek.Tuesday)
		{
			if (Global.country == "JP")
			{
				tuesdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + (24 - int.Parse(serverDateTime.dt_h)) + "時間";
			}
			else
			{
				tuesdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = (24 - int.Parse(serverDateTime.dt_h)) + " hours left";
			}
			tuesdayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			tuesdayButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			tuesdayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			tuesdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			tuesdayButton.GetComponent<BoxCollider>().enabled = false;
			SetWeekActive(tuesdayButton, false);
		}
		if (dateTime.DayOfWeek == DayOfWeek.Wednesday)
		{
			if (Global.country == "JP")
			{
				wednesdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + (24 - int.Parse(serverDateTime.dt_h)) + "時間";
			}
			else
			{
				wednesdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = (24 - int.Parse(serverDateTime.dt_h)) + " hours left";
			}
			wednesdayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			wednesdayButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			wednesdayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			wednesdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			wednesdayButton.GetComponent<BoxCollider>().enabled = false;
			SetWeekActive(wednesdayButton, false);
		}
		if (dateTime.DayOfWeek == DayOfWeek.Thursday)
		{
			if (Global.country == "JP")
			{
				thursdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + (24 - int.Parse(serverDateTime.dt_h)) + "時間";
			}
			else
			{
				thursdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = (24 - int.Parse(serverDateTime.dt_h)) + " hours left";
			}
			thursdayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			thursdayButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			thursdayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			thursdayButton.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			thursdayButton.GetComponent<BoxCollider>().enabled = false;
			SetWeekActive(thursdayButton, false);
		}
		if (dateTime.DayOfWeek == DayOfWeek.Friday)
		{
			if (Global.country == "JP")
			{
				fridayButton.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + (24 - int.Parse(serverDateTime.dt_h)) + "時間";
			}
			else
			{
				fridayButton.transform.FindChild("Date").GetComponent<UILabel>().text = (24 - int.Parse(serverDateTime.dt_h)) + " hours left";
			}
			fridayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			fridayButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			fridayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			fridayButton.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			fridayButton.GetComponent<BoxCollider>().enabled = false;
			SetWeekActive(fridayButton, false);
		}
		if (dateTime.DayOfWeek == DayOfWeek.Saturday)
		{
			if (Global.country == "JP")
			{
				// Saturday counts down to the end of Sunday, so at hour 10 the label shows 48 - 10
				// = 38 hours.
				saturdaySundayButton.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + (48 - int.Parse(serverDateTime.dt_h)) + "時間";
			}
			else
			{
				saturdaySundayButton.transform.FindChild("Date").GetComponent<UILabel>().text = (48 - int.Parse(serverDateTime.dt_h)) + " hours left";
			}
			saturdaySundayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			saturdaySundayButton.GetComponent<BoxCollider>().enabled = true;
		}
		else if (dateTime.DayOfWeek != DayOfWeek.Sunday)
		{
			saturdaySundayButton.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			saturdaySundayButton.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			saturdaySundayButton.GetComponent<BoxCollider>().enabled = false;
			SetWeekActive(saturdaySundayButton, false);
		}

		// Before CheckEvent has answered, eventEndTime is empty and eventOpenFlag is false, so the
		// button is locked rather than parsed.
		if (eventEndTime != "non" && eventOpenFlag)
		{
			int endMonth = int.Parse(eventEndTime.Substring(0, 2));
			int endDay = int.Parse(eventEndTime.Substring(3, 2));
			int endHour = int.Parse(eventEndTime.Substring(6, 2));
			DateTime endDate = new DateTime(int.Parse(serverDateTime.dt_y), endMonth, endDay);
			// An open event that ends before today ends in the next year.
			if (endDate < dateTime) endDate = endDate.AddYears(1);

			var span = endDate - dateTime;
			int days = span.Days;
			// span.Days counts whole days between the two midnights. On 12-28 at hour 20, an end
			// of "01/02 06" moves to the next year: 5 days, so 5 * 24 + 6 - 20 = 106 hours.
			int timeLeft = days * 24 + endHour - int.Parse(serverDateTime.dt_h);
			string unit = Global.country == "JP" ? "時間" : " hours left";
			// At 24 or more hours the label shows whole days from span.Days instead, so the
			// example above shows 5 days.
			if (timeLeft >= 24)
			{
				unit = Global.country == "JP" ? "日" : " days left";
				timeLeft = days;
			}
			if (Global.country == "JP")
			{
				event1Button.transform.FindChild("Date").GetComponent<UILabel>().text = "残り" + timeLeft + unit;
			}
			else
			{
				event1Button.transform.FindChild("Date").GetComponent<UILabel>().text = timeLeft + unit;
			}

			event1Button.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_9_2";
			event1Button.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			// Unlike the weekday branches, this leaves the event button in the list; SetEventNon
			// is what removes it.
			event1Button.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "frame_6_lock3";
			event1Button.transform.FindChild("Date").GetComponent<UILabel>().text = string.Empty;
			event1Button.GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Removing before adding means a repeated call never lists the same button twice, and it moves
	/// EventButton back to the top on each call. Hiding a button that is not listed is harmless,
	/// because List.Remove just returns false. Every call re-runs the layout.
	/// </summary>
	private void SetWeekActive(GameObject weekObject, bool activeFlag)
	{
		if (activeFlag)
		{
			if (!weekObject.activeSelf)
			{
				weekObject.SetActive(activeFlag);
			}
			buttonList.Remove(weekObject);
            if (weekObject.name == "EventButton")
            {
                buttonList.Insert(0, weekObject);
            }
            else
            {
                buttonList.Add(weekObject);
            }
		}
		else
		{
			if (weekObject.activeSelf)
			{
				weekObject.SetActive(activeFlag);
			}
			buttonList.Remove(weekObject);
		}
		UpdateButtonLayout();
	}

	/// <summary>
	/// Entry i goes to y = 110 - 80 * i, so three buttons land at y 110, 30 and -50.
	/// </summary>
	private void UpdateButtonLayout()
	{
		for (int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].transform.localPosition = topButtonPosition + Vector3.down * i * buttonHeight;
        }
        // clipRange is (center x, center y, width, height). The height grows by 80 for each button
        // after the first, with at most 3 extra once 4 or more are listed, and the center moves
        // down by half that growth so the top edge stays in place. For example, 3 buttons give
        // height + 160 and center y - 80. An empty list gives a factor of -1 and shrinks the
        // height by one button.
        draggablePanel.clipRange = new Vector4(defaultClipRange.x, defaultClipRange.y - buttonHeight * (buttonList.Count - 1 >= 4 ? 3 : (buttonList.Count - 1)) * 0.5f, defaultClipRange.z, defaultClipRange.w + buttonHeight * (buttonList.Count - 1 >= 4 ? 3 : (buttonList.Count - 1)));
		// The drag area grows by 80 per extra button with no cap, so dragging reaches the whole
		// list after the clip window stops growing.
		dragFillter.transform.localScale = defaultDragFillterScale + Vector3.up * (buttonList.Count - 1) * buttonHeight;
    }

    /// <summary>
    /// The window does not open here. It opens in LoadWebDateTimeSuccess once the date arrives, and
    /// stays closed if the request fails or returns no JSON.
    /// </summary>
    private void OpenEventWindow()
    {
        LoadWebDateTime();
    }

    private void LoadWebDateTime()
    {
        operation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/battle/loadDateTime", LoadWebDateTimeSuccess, LoadWebDateTimeFailure,
            "device_id", Global.deviceId);
        operation.Start();
    }

    private void LoadWebDateTimeSuccess()
    {
        // With no JSON, serverDateTime and the buttons keep their previous state and the window
        // stays closed.
        if (operation.GetJson<ServerDateTime>() == null) return;
        serverDateTime = operation.GetJson<ServerDateTime>();
        // The buttons are updated before openFlag is set, so the window opens with the current
        // labels.
        InitEventButtonDate();
        eventWindow.openFlag = true;
    }

    private void LoadWebDateTimeFailure()
    {
    }

    /// <summary>
    /// Sends starNum as user_value04, the other four values as "0", and the device clock as
    /// login_datetime in yyyy-MM-dd HH:mm:ss format. No failure callback is passed.
    /// </summary>
    public static void SaveUserEventData(int starNum)
    {
        userStatusOperation = JsonManager.Create(
        "http://203.0.113.10:8080/jewels10freeweb/rest/battle/insertEventUserScore",
        SaveUserEventDataSuccess,
        "device_id", Global.deviceId,
        "user_value01", "0",
        "user_value02", "0",
        "user_value03", "0",
        "user_value04", starNum.ToString(),
        "user_value05", "0",
        "login_datetime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        userStatusOperation.Start();
    }

    private static void SaveUserEventDataSuccess()
    {
    }

    /// <summary>
    /// Server date and time as decimal strings that are parsed with int.Parse where they are used.
    /// dt_M is the month and dt_h is read as the hour of the day.
    /// </summary>
    [Serializable]
    public class ServerDateTime
    {
        public string dt_y;
        public string dt_M;
        public string dt_d;
        public string dt_h;
        public string dt_m;
        public string dt_s;
    }

    /// <summary>
    /// First step of the event chain CheckEvent, CheckEventSuccess, LoadEventDateTime,
    /// LoadEventDateTimeSuccess. A failure or missing JSON at any step ends in SetEventNon.
    /// </summary>
    public void CheckEvent()
    {
        operationCheckEvent = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/battle/LoadCurrentEvent",
            CheckEventSuccess, CheckEventFailure,
            "device_id", Global.deviceId);
        operationCheckEvent.Start();
    }


    private void CheckEventSuccess()
    {
        if (operationCheckEvent.GetJson<EventRankingManager.EventInformation>() == null)
        {
            SetEventNon();
            return;
        }

        var info = operationCheckEvent.GetJson<EventRankingManager.EventInformation>();
        // The operation reference is dropped once its JSON has been read.
        this.operationCheckEvent = null;
        if (info.EventInfoBean == null)
        {
            SetEventNon();
            return;
        }

        // An eventId of zero or less returns without touching any field or button.
        if (info.EventInfoBean.eventId > 0)
        {
            this.eventEndTime = info.EventInfoBean.ttlEndDatetime;
            this.eventStartTime = info.EventInfoBean.ttlStartDatetime;
            this.eventDispEndTime = info.EventInfoBean.eventEndDatetime;
            this.eventDispStartTime = info.EventInfoBean.eventStartDatetime;

            // The event window is judged on a fresh server date, not on the one kept from
            // OpenEventWindow.
            LoadEventDateTime();
        }
    }

    private void CheckEventFailure()
    {
        SetEventNon();
    }

    /// <summary>
    /// Marking "non" makes InitEventButtonDate lock the event button without parsing any event
    /// strings.
    /// </summary>
    private void SetEventNon()
    {
        SetWeekActive(event1Button, false);
        eventEndTime = "non";
    }

    private void LoadEventDateTime()
    {
        operation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/battle/loadDateTime", LoadEventDateTimeSuccess, LoadEventDateTimeFailure,
            "device_id", Global.deviceId);
        operation.Start();
    }

    private void LoadEventDateTimeSuccess()
    {
        if (operation.GetJson<ServerDateTime>() == null)
        {
            SetEventNon();
            return;
        }

        serverDateTime = operation.GetJson<ServerDateTime>();
        // An event whose display range is wider than its open range is listed but stays locked
        // until it opens.
        eventOpenFlag = CheckEventBetween();
        if(CheckEventDispBetween())
        {
            if(!eventWorldButton.activeSelf) eventWorldButton.SetActive(true);
            // The object named EventButton goes to the top of the list through SetWeekActive.
            SetWeekActive(event1Button, true);
            if (Global.country == "JP")
            {
                event1Button.transform.FindChild("Title").GetComponent<UILabel>().text = "イベントステージ！";
            }
            else
            {
                event1Button.transform.FindChild("Title").GetComponent<UILabel>().text = "Event Stage!";
            }
        }
        else
        {
            SetEventNon();
        }
    }

    private void LoadEventDateTimeFailure()
    {
        SetEventNon();
    }

    /// <summary>
    /// True when the server time lies in [start day at startHour, end day at endHour). Dates are
    /// compared in the server year, and hours only on the two boundary days. For start "03/01 10"
    /// and end "03/05 18": 03/01 at hour 9 is false and at hour 10 true; 03/05 at hour 17 is true
    /// and at hour 18 false.
    /// </summary>
    private bool CheckEventBetween()
    {
        // Each string needs at least 8 characters with digits at the parsed offsets, or Substring
        // or int.Parse throws.
        var endMonth = int.Parse(eventEndTime.Substring(0, 2));
        var endDay = int.Parse(eventEndTime.Substring(3, 2));
        var endHour = int.Parse(eventEndTime.Substring(6, 2));

        var startMonth = int.Parse(eventStartTime.Substring(0, 2));
        var startDay = int.Parse(eventStartTime.Substring(3, 2));
        var startHour = int.Parse(eventStartTime.Substring(6, 2));

        // new DateTime throws for a day that does not exist in the server year, such as 02/29
        // outside a leap year.
        DateTime endDate = new DateTime(int.Parse(serverDateTime.dt_y), endMonth, endDay);
        DateTime startDate = new DateTime(int.Parse(serverDateTime.dt_y), startMonth, startDay);
        DateTime today = new DateTime(int.Parse(serverDateTime.dt_y), int.Parse(serverDateTime.dt_M), int.Parse(serverDateTime.dt_d));
        // An event over the new year ends before it starts: in December its end is in the next year,
        // in January its start in the last one.
        if (endDate < startDate)
        {
            // For start 12/20 and end 01/10: on 12/25 the end moves to 01/10 of the next year; on
            // 01/05 the start moves to 12/20 of the year before.
            if (today >= startDate) endDate = endDate.AddYears(1); else startDate = startDate.AddYears(-1);
        }

        if (today >= startDate && today <= endDate)
        {
            if(today == startDate && startHour > int.Parse(serverDateTime.dt_h))
            {
                return false;
            }
            if (today == endDate && endHour <= int.Parse(serverDateTime.dt_h))
            {
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Applies the same rules as CheckEventBetween, including the year wrap and hour bounds, to the
    /// display pair.
    /// </summary>
    private bool CheckEventDispBetween()
    {
        var endMonth = int.Parse(eventDispEndTime.Substring(0, 2));
        var endDay = int.Parse(eventDispEndTime.Substring(3, 2));
        var endHour = int.Parse(eventDispEndTime.Substring(6, 2));

        var startMonth = int.Parse(eventDispStartTime.Substring(0, 2));
        var startDay = int.Parse(eventDispStartTime.Substring(3, 2));
        var startHour = int.Parse(eventDispStartTime.Substring(6, 2));

        DateTime endDate = new DateTime(int.Parse(serverDateTime.dt_y), endMonth, endDay);
        DateTime startDate = new DateTime(int.Parse(serverDateTime.dt_y), startMonth, startDay);
        DateTime today = new DateTime(int.Parse(serverDateTime.dt_y), int.Parse(serverDateTime.dt_M), int.Parse(serverDateTime.dt_d));
        // An event over the new year ends before it starts: in December its end is in the next year,
        // in January its start in the last one.
        if (endDate < startDate)
        {
            if (today >= startDate) endDate = endDate.AddYears(1); else startDate = startDate.AddYears(-1);
        }

        if (today >= startDate && today <= endDate)
        {
            if (today == startDate && startHour > int.Parse(serverDateTime.dt_h))
            {
                return false;
            }
            if (today == endDate && endHour <= int.Parse(serverDateTime.dt_h))
            {
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

}
