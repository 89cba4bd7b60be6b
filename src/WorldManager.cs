/*
 * Routes stage and star queries to the data that matches the current worldMode. Each getter and
 * setter switches on the static worldMode and forwards either to one of nine per-mode stage data
 * classes (world number, stage number, stage table, stage total) or to one of nine star lists held
 * by SaveData.instance. LoadStageData fills empty star lists from oRMAccess, SaveStarData replaces
 * a list and persists it through StageSave, and the sum helpers add the lists up. worldMode must
 * be set before any call, because every result depends on it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// Every static method below reads this, so changing it redirects all later reads and writes to
    /// another mode's data.
    /// </summary>
    public static Mode worldMode = Mode.Normal;

    /// <summary>
    /// Each member's integer value, Normal 0 through Friday 8, equals the index passed to StageSave
    /// in SaveStarData and to GetStageList in LoadStageData. Reordering or inserting members would
    /// pair a mode with another mode's saved rows.
    /// </summary>
    public enum Mode
    {
        Normal,
        Difficult,
        Event1,
        Saturday_Sunday,    //土日
        Monday,             //週間イベント
        Tuesday,            //週間イベント
        Wednesday,          //週間イベント
        Thursday,			//週間イベント
        Friday				//週間イベント
    }

    /// <summary>
    /// Device ids compared with Global.deviceId in InitDebugDevice.
    /// </summary>
    private const string debugDeviceId1 = "00000000000001";
    private const string debugDeviceId2 = "000000000000002";
    private const string debugDeviceId3 = "00000000000001";
    private const string debugDeviceId4 = "00000000000001";
    private const string debugDeviceId5 = "00000000000001";

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Sums the current mode's star list; for example [3, 2, 0] gives 5, and an empty list gives 0.
    /// A mode outside the switch returns -1, which callers can tell apart from an empty list.
    /// </summary>
    public static int getStageStarsNum() {
        int starTotal = 0;

        switch (worldMode) {
            case Mode.Normal:
            // Normal stars live on SaveData.instance.data, while every other mode uses
            // stageStarsData; the same split appears in each method here.
            for (int i = 0; i < SaveData.instance.data.stageStars.Count; ++i) {

                starTotal += SaveData.instance.data.stageStars[i];
            }

            break;
            case Mode.Difficult:
            for (int i = 0; i < SaveData.instance.stageStarsData.difficult.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.difficult[i];
            }

            break;
            case Mode.Saturday_Sunday:
            for (int i = 0; i < SaveData.instance.stageStarsData.saturday_sunday.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.saturday_sunday[i];
            }

            break;
            case Mode.Monday:
            for (int i = 0; i < SaveData.instance.stageStarsData.monday.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.monday[i];
            }

            break;
            case Mode.Tuesday:
            for (int i = 0; i < SaveData.instance.stageStarsData.tuesday.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.tuesday[i];
            }

            break;
            case Mode.Wednesday:
            for (int i = 0; i < SaveData.instance.stageStarsData.wednesday.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.wednesday[i];
            }

            break;
            case Mode.Thursday:
            for (int i = 0; i < SaveData.instance.stageStarsData.thursday.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.thursday[i];
            }
            break;
            case Mode.Friday:
            for (int i = 0; i < SaveData.instance.stageStarsData.friday.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.friday[i];
            }

            break;
            case Mode.Event1:
            for (int i = 0; i < SaveData.instance.stageStarsData.eventStage1.Count; ++i) {
                starTotal += SaveData.instance.stageStarsData.eventStage1[i];
            }

            break;

            // Reached only for an int cast to Mode that matches no member.
            default:
            starTotal = -1;
            break;
        }

        return starTotal;
    }

    /// <summary>
    /// Totals all nine star lists whatever worldMode is, so the result equals the sum of
    /// getStageStarsNum over every mode.
    /// </summary>
    public static int getStageStarsNumAll() {
        int starTotal = 0;

        for (int i = 0; i < SaveData.instance.data.stageStars.Count; ++i) {

            starTotal += SaveData.instance.data.stageStars[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.difficult.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.difficult[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.saturday_sunday.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.saturday_sunday[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.monday.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.monday[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.tuesday.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.tuesday[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.wednesday.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.wednesday[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.thursday.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.thursday[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.friday.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.friday[i];
        }


        for (int i = 0; i < SaveData.instance.stageStarsData.eventStage1.Count; ++i) {
            starTotal += SaveData.instance.stageStarsData.eventStage1[i];
        }


        return starTotal;
    }

    /// <summary>
    /// Replaces the current mode's star list with starDataTemp and calls StageSave with that mode's
    /// index, the stage number and starTotal. The stored list is cleared before the new reference
    /// is assigned, so passing the same instance that GetStageStars returned would empty it first.
    /// Returns false and saves nothing when worldMode matches no case.
    /// </summary>
    public static bool SaveStarData(List<int> starDataTemp, int stageNumber, int starTotal) {
        switch (worldMode) {
            case Mode.Normal:
            SaveData.instance.data.stageStars.Clear();
            // starDataTemp itself is stored, not a copy, so later changes the caller makes to it
            // show up in SaveData.
            SaveData.instance.data.stageStars = starDataTemp;
            SaveData.instance.StageSave(0, stageNumber, starTotal);
            break;
            case Mode.Difficult:

            SaveData.instance.stageStarsData.difficult.Clear();
            SaveData.instance.stageStarsData.difficult = starDataTemp;
            // Index 1, as in LoadStageData, ties Difficult to its saved rows.
            SaveData.instance.StageSave(1, stageNumber, starTotal);
            break;
            case Mode.Event1:
            SaveData.instance.stageStarsData.eventStage1.Clear();
            SaveData.instance.stageStarsData.eventStage1 = starDataTemp;
            // Event1 uses save index 2, matching its enum value.
            SaveData.instance.StageSave(2, stageNumber, starTotal);
            // Runs after the assignment and the StageSave call, so getStageStarsNum, still in
            // Event1 mode, sums the new list and passes that total on.
            EventWindow.SaveUserEventData(getStageStarsNum());
            break;
            case Mode.Saturday_Sunday:
            SaveData.instance.stageStarsData.saturday_sunday.Clear();
            SaveData.instance.stageStarsData.saturday_sunday = starDataTemp;
            SaveData.instance.StageSave(3, stageNumber, starTotal);
            break;
            case Mode.Monday:
            SaveData.instance.stageStarsData.monday.Clear();
            SaveData.instance.stageStarsData.monday = starDataTemp;
            SaveData.instance.StageSave(4, stageNumber, starTotal);
            break;
            case Mode.Tuesday:
            SaveData.instance.stageStarsData.tuesday.Clear();
            SaveData.instance.stageStarsData.tuesday = starDataTemp;
            SaveData.instance.StageSave(5, stageNumber, starTotal);
            break;
            case Mode.Wednesday:
            SaveData.instance.stageStarsData.wednesday.Clear();
            SaveData.instance.stageStarsData.wednesday = starDataTemp;
            SaveData.instance.StageSave(6, stageNumber, starTotal);
            break;
            case Mode.Thursday:
            SaveData.instance.stageStarsData.thursday.Clear();
            SaveData.instance.stageStarsData.thursday = starDataTemp;
            SaveData.instance.StageSave(7, stageNumber, starTotal);
            break;
            case Mode.Friday:
            SaveData.instance.stageStarsData.friday.Clear();
            SaveData.instance.stageStarsData.friday = starDataTemp;
            SaveData.instance.StageSave(8, stageNumber, starTotal);
            break;
            default:
            return false;
        }

        return true;
    }
    //-----------------------------------------------------------------------
    //  ステージデータ読み込み
    //-----------------------------------------------------------------------
    public static void LoadStageData() {
        // For each mode index from 0 to 8, reads that index's rows from oRMAccess. Only if the
        // matching star list is empty does it append each row's Stage_Data in row order. Lists
        // that already hold entries are left alone, so a second call does not duplicate stars,
        // though the rows are still queried every time.
        List<Tbl_Stage> list = null;

        // Normal
        list = SaveData.instance.oRMAccess.GetStageList(0);

        // Normalのロード
        if (SaveData.instance.data.stageStars.Count < 1) {
            // One star entry per row, so the list length equals the number of rows returned for
            // index 0.
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.data.stageStars.Add(list[i].Stage_Data);
            }
        }

        // Difficult
        list = SaveData.instance.oRMAccess.GetStageList(1);

        // Difficultのロード
        if (SaveData.instance.stageStarsData.difficult.Count < 1) {
            // A non-empty Difficult list keeps its saved values, even if the number of rows for
            // index 1 differs from its length.
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.difficult.Add(list[i].Stage_Data);
            }
        }

        // Event1
        list = SaveData.instance.oRMAccess.GetStageList(2);

        // Event1のロード
        if (SaveData.instance.stageStarsData.eventStage1.Count < 1) {
            // Index 2 is Event1, matching Mode.Event1's value rather than its place among the day
            // modes.
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.eventStage1.Add(list[i].Stage_Data);
            }
        }

        // Saturday_Sunday
        list = SaveData.instance.oRMAccess.GetStageList(3);

        // Saturday_Sundayのロード
        if (SaveData.instance.stageStarsData.saturday_sunday.Count < 1) {
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.saturday_sunday.Add(list[i].Stage_Data);
            }
        }

        // Monday
        list = SaveData.instance.oRMAccess.GetStageList(4);

        // Mondayのロード
        if (SaveData.instance.stageStarsData.monday.Count < 1) {
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.monday.Add(list[i].Stage_Data);
            }
        }

        // Tuesday
        list = SaveData.instance.oRMAccess.GetStageList(5);

        // Tuesdayのロード
        if (SaveData.instance.stageStarsData.tuesday.Count < 1) {
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.tuesday.Add(list[i].Stage_Data);
            }
        }

        // Wednesday
        list = SaveData.instance.oRMAccess.GetStageList(6);

        // Wednesdayのロード
        if (SaveData.instance.stageStarsData.wednesday.Count < 1) {
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.wednesday.Add(list[i].Stage_Data);
            }
        }

        // Thursday
        list = SaveData.instance.oRMAccess.GetStageList(7);

        // Thursdayのロード
        if (SaveData.instance.stageStarsData.thursday.Count < 1) {
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.thursday.Add(list[i].Stage_Data);
            }
        }

        // Friday
        list = SaveData.instance.oRMAccess.GetStageList(8);

        // Fridayのロード
        if (SaveData.instance.stageStarsData.friday.Count < 1) {
            for (int i = 0; i < list.Count; i++) {
                SaveData.instance.stageStarsData.friday.Add(list[i].Stage_Data);
            }
        }
    }
    //-----------------------------------------------------------------------
    //  ワールドナンバー
    //-----------------------------------------------------------------------
    public static int GetWorldNumber() {
        // Reads the world number held by the current mode's data class; -1 when worldMode matches
        // no case.
        int worldNumber;

        switch (worldMode) {
            case Mode.Normal:
            // StageData serves both as Normal's per-mode holder and as the source of the
            // DataOffset used by every mode.
            worldNumber = StageData.worldNumber;
            break;
            case Mode.Difficult:
            worldNumber = DifficultStageData.worldNumber;
            break;
            case Mode.Saturday_Sunday:
            worldNumber = SundayEventStageData.worldNumber;
            break;
            case Mode.Monday:
            worldNumber = MondayEventStageData.worldNumber;
            break;
            case Mode.Tuesday:
            worldNumber = TuesdayEventStageData.worldNumber;
            break;
            case Mode.Wednesday:
            worldNumber = WednesdayEventStageData.worldNumber;
            break;
            case Mode.Thursday:
            worldNumber = ThursdayEventStageData.worldNumber;
            break;
            case Mode.Friday:
            worldNumber = FridayEventStageData.worldNumber;
            break;
            case Mode.Event1:
            worldNumber = Event1StageData.worldNumber;
            break;
            default:
            worldNumber = -1;
            break;
        }

        return worldNumber;
    }

    /// <summary>
    /// Counterpart of GetWorldNumber: writes into the current mode's data class, and does nothing
    /// for an unmatched mode.
    /// </summary>
    public static void SetWorldNumber(int worldNumber) {
        switch (worldMode) {
            case Mode.Normal:
            StageData.worldNumber = worldNumber;
            break;
            case Mode.Difficult:
            DifficultStageData.worldNumber = worldNumber;
            break;
            case Mode.Saturday_Sunday:
            SundayEventStageData.worldNumber = worldNumber;
            break;
            case Mode.Monday:
            MondayEventStageData.worldNumber = worldNumber;
            break;
            case Mode.Tuesday:
            TuesdayEventStageData.worldNumber = worldNumber;
            break;
            case Mode.Wednesday:
            WednesdayEventStageData.worldNumber = worldNumber;
            break;
            case Mode.Thursday:
            ThursdayEventStageData.worldNumber = worldNumber;
            break;
            case Mode.Friday:
            FridayEventStageData.worldNumber = worldNumber;
            break;
            case Mode.Event1:
            Event1StageData.worldNumber = worldNumber;
            break;
            default:
            break;
        }
    }
    //-----------------------------------------------------------------------
    //  ステージナンバー
    //-----------------------------------------------------------------------
    public static int GetStageNumber() {
        // Returns the current mode's selected stage number as stored, with no offset;
        // GetStageNumberAsServer gives the offset form.
        switch (worldMode) {
            case Mode.Normal:
            return StageData.stageNumber;
            case Mode.Difficult:
            return DifficultStageData.stageNumber;
            // Saturday_Sunday reads SundayEventStageData, the class used for that mode throughout
            // this file.
            case Mode.Saturday_Sunday:
            return SundayEventStageData.stageNumber;
            case Mode.Monday:
            return MondayEventStageData.stageNumber;
            case Mode.Tuesday:
            return TuesdayEventStageData.stageNumber;
            case Mode.Wednesday:
            return WednesdayEventStageData.stageNumber;
            case Mode.Thursday:
            return ThursdayEventStageData.stageNumber;
            case Mode.Friday:
            return FridayEventStageData.stageNumber;
            case Mode.Event1:
            return Event1StageData.stageNumber;
            default:
            break;
        }
        // -1 for an unmatched mode; passed on to GetStageData(int, offset), it would produce a
        // negative index.
        return -1;
    }

    /// <summary>
    /// Same stage number, shifted by a per-mode base so that modes occupy separate ranges: Normal
    /// 0, Difficult 2000, Monday 3000 through Friday 7000, Saturday_Sunday 8000, Event1 10000. For
    /// example, Tuesday stage 12 gives 4012. The ranges stay apart only while stage numbers stay
    /// below the 1000 gap between neighbours, and Normal's stay below 2000.
    /// </summary>
    public static int GetStageNumberAsServer() {
        switch (worldMode) {
            case Mode.Normal:
            return StageData.stageNumber;
            case Mode.Difficult:
            return DifficultStageData.stageNumber + 2000;
            case Mode.Saturday_Sunday:
            return SundayEventStageData.stageNumber + 8000;
            case Mode.Monday:
            return MondayEventStageData.stageNumber + 3000;
            case Mode.Tuesday:
            return TuesdayEventStageData.stageNumber + 4000;
            case Mode.Wednesday:
            return WednesdayEventStageData.stageNumber + 5000;
            case Mode.Thursday:
            return ThursdayEventStageData.stageNumber + 6000;
            case Mode.Friday:
            return FridayEventStageData.stageNumber + 7000;
            case Mode.Event1:
            return Event1StageData.stageNumber + 10000;
            default:
            break;
        }
        return -1;
    }
    //-----------------------------------------------------------------------
    //  ワールド内の全ステージデータ取得
    //-----------------------------------------------------------------------
    public static string[] GetStageData() {
        // Returns the current mode's flat stage table by reference; null for an unmatched mode.
        switch (worldMode) {
            case Mode.Normal:
            // The tables are shared static arrays, so writing into a returned array changes what
            // every later read sees.
            return StageData.data;
            case Mode.Difficult:
            return DifficultStageData.data;
            case Mode.Saturday_Sunday:
            return SundayEventStageData.data;
            case Mode.Monday:
            return MondayEventStageData.data;
            case Mode.Tuesday:
            return TuesdayEventStageData.data;
            case Mode.Wednesday:
            return WednesdayEventStageData.data;
            case Mode.Thursday:
            return ThursdayEventStageData.data;
            case Mode.Friday:
            return FridayEventStageData.data;
            case Mode.Event1:
            return Event1StageData.data;
            default:
            break;
        }
        // A null here makes GetStageData(int, offset) throw NullReferenceException.
        return null;
    }
    //-----------------------------------------------------------------------
    //  ステージデータ取得
    //-----------------------------------------------------------------------
    public static string GetStageData(int stageNumber, StageData.DataOffset offset) {
        // The table stores DataOffset.Total strings per stage, back to back, and stageNumber here
        // is zero-based. For example, if Total were 5, stage 2's field at offset 1 would sit at
        // index 11. Every mode's table must follow StageData's layout, because
        // StageData.DataOffset is used for all of them; a null table or an index past the end
        // throws.
        return GetStageData()[stageNumber * (int)StageData.DataOffset.Total + (int)offset];
    }
    //-----------------------------------------------------------------------
    //  ステージナンバーをセット
    //-----------------------------------------------------------------------
    public static void SetStageNumber(int stageNumber) {
        // Writes the selected stage number into the current mode's data class; an unmatched mode
        // changes nothing.
        switch (worldMode) {
            case Mode.Normal:
            StageData.stageNumber = stageNumber;
            break;
            case Mode.Difficult:
            DifficultStageData.stageNumber = stageNumber;
            break;
            case Mode.Saturday_Sunday:
            SundayEventStageData.stageNumber = stageNumber;
            break;
            case Mode.Monday:
            MondayEventStageData.stageNumber = stageNumber;
            break;
            case Mode.Tuesday:
            TuesdayEventStageData.stageNumber = stageNumber;
            break;
            case Mode.Wednesday:
            WednesdayEventStageData.stageNumber = stageNumber;
            break;
            case Mode.Thursday:
            ThursdayEventStageData.stageNumber = stageNumber;
            break;
            case Mode.Friday:
            FridayEventStageData.stageNumber = stageNumber;
            break;
            case Mode.Event1:
            Event1StageData.stageNumber = stageNumber;
            break;
            default:
            break;
        }
    }
    //-----------------------------------------------------------------------
    //  ステージスターを配列で取得
    //-----------------------------------------------------------------------
    public static List<int> GetStageStars() {
        // Returns the live list from SaveData, not a copy, so adding or changing entries through
        // it alters saved state directly.
        switch (worldMode) {
            case Mode.Normal:
            return SaveData.instance.data.stageStars;
            case Mode.Difficult:
            return SaveData.instance.stageStarsData.difficult;
            case Mode.Saturday_Sunday:
            return SaveData.instance.stageStarsData.saturday_sunday;
            case Mode.Monday:
            return SaveData.instance.stageStarsData.monday;
            case Mode.Tuesday:
            return SaveData.instance.stageStarsData.tuesday;
            case Mode.Wednesday:
            return SaveData.instance.stageStarsData.wednesday;
            case Mode.Thursday:
            return SaveData.instance.stageStarsData.thursday;
            case Mode.Friday:
            return SaveData.instance.stageStarsData.friday;
            case Mode.Event1:
            return SaveData.instance.stageStarsData.eventStage1;
            default:
            break;
        }
        // null for an unmatched mode, unlike GetStageStarsCount, which returns -1.
        return null;
    }

    public static int GetStageStarsCount() {
        // Count of the current mode's star list; -1 for an unmatched mode, which differs from the
        // 0 of an empty list.
        switch (worldMode) {
            case Mode.Normal:
            return SaveData.instance.data.stageStars.Count;
            case Mode.Difficult:
            return SaveData.instance.stageStarsData.difficult.Count;
            case Mode.Saturday_Sunday:
            return SaveData.instance.stageStarsData.saturday_sunday.Count;
            case Mode.Monday:
            return SaveData.instance.stageStarsData.monday.Count;
            case Mode.Tuesday:
            return SaveData.instance.stageStarsData.tuesday.Count;
            case Mode.Wednesday:
            return SaveData.instance.stageStarsData.wednesday.Count;
            case Mode.Thursday:
            return SaveData.instance.stageStarsData.thursday.Count;
            case Mode.Friday:
            return SaveData.instance.stageStarsData.friday.Count;
            case Mode.Event1:
            return SaveData.instance.stageStarsData.eventStage1.Count;
            default:
            break;
        }
        return -1;
    }
    //-----------------------------------------------------------------------
    //  ステージ名を取得
    //-----------------------------------------------------------------------
    public static string GetStageName() {
        // Per-mode name prefix; an unmatched mode yields the literal "error".
        switch (worldMode) {
            case Mode.Normal:
            return "Stage_";
            case Mode.Difficult:
            return "DifficultStage_";
            case Mode.Saturday_Sunday:
            return "SundayEventStage_";
            case Mode.Monday:
            return "MondayEventStage_";
            case Mode.Tuesday:
            return "TuesdayEventStage_";
            case Mode.Wednesday:
            return "WednesdayEventStage_";
            case Mode.Thursday:
            return "ThursdayEventStage_";
            case Mode.Friday:
            return "FridayEventStage_";
            case Mode.Event1:
            return "Event1Stage_";
            default:
            break;
        }
        return "error";
    }
    //-----------------------------------------------------------------------
    //  ワールド内ステージ総数を取得
    //-----------------------------------------------------------------------
    public static int GetStageTotal() {
        // Stage total as declared by the current mode's data class, which can differ from
        // GetStageStarsCount when fewer star entries are stored.
        switch (worldMode) {
            case Mode.Normal:
            return StageData.stageTotal;
            case Mode.Difficult:
            return DifficultStageData.stageTotal;
            case Mode.Saturday_Sunday:
            return SundayEventStageData.stageTotal;
            case Mode.Monday:
            return MondayEventStageData.stageTotal;
            case Mode.Tuesday:
            return TuesdayEventStageData.stageTotal;
            case Mode.Wednesday:
            return WednesdayEventStageData.stageTotal;
            case Mode.Thursday:
            return ThursdayEventStageData.stageTotal;
            case Mode.Friday:
            return FridayEventStageData.stageTotal;
            case Mode.Event1:
            return Event1StageData.stageTotal;
            default:
            break;
        }
        return -1;
    }

    //-----------------------------------------------------------------------
    //  ステージのrestTouchTotalを取得
    //-----------------------------------------------------------------------
    public static int GetRestTouchTotal(int stageNumber) {
        // stageNumber is one-based here: 1 is subtracted before Get, so stage 1 reads record 0,
        // unlike GetStageData(int, offset), which takes a zero-based index. The TouchTotal field
        // goes through int.Parse, so a non-numeric field throws FormatException.
        switch (worldMode) {
            case Mode.Normal:
            // Example: GetRestTouchTotal(3) in Normal mode reads record 2's TouchTotal string, say
            // "15", and returns 15.
            return int.Parse(StageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Difficult:
            return int.Parse(DifficultStageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Saturday_Sunday:
            return int.Parse(SundayEventStageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Monday:
            return int.Parse(MondayEventStageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Tuesday:
            return int.Parse(TuesdayEventStageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Wednesday:
            return int.Parse(WednesdayEventStageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Thursday:
            return int.Parse(ThursdayEventStageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Friday:
            return int.Parse(FridayEventStageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            case Mode.Event1:
            return int.Parse(Event1StageData.Get(stageNumber - 1, StageData.DataOffset.TouchTotal));
            default:
            break;
        }
        // Reached only for an unmatched mode, and no parsing happens then.
        return -1;
    }

    public static string GetBackgroundSpriteName() {
        // Every defined mode maps to the same sprite name, and an unmatched mode gets an empty
        // string.
        switch (worldMode) {
            case Mode.Normal:
            return "bg_3";
            case Mode.Difficult:
            return "bg_3";
            case Mode.Saturday_Sunday:
            return "bg_3";
            case Mode.Monday:
            return "bg_3";
            case Mode.Tuesday:
            return "bg_3";
            case Mode.Wednesday:
            return "bg_3";
            case Mode.Thursday:
            return "bg_3";
            case Mode.Friday:
            return "bg_3";
            case Mode.Event1:
            return "bg_3";
            default:
            break;
        }
        return string.Empty;
    }

    public static void SetStageSelect() {
        // Sets the selected stage to the last index of the star list for Normal, Difficult and
        // Event1 only; the weekday and weekend modes keep their stage numbers. With 10 entries the
        // stage number becomes 9, and with an empty list it becomes -1.
        StageData.stageNumber = SaveData.instance.data.stageStars.Count - 1;
        DifficultStageData.stageNumber = SaveData.instance.stageStarsData.difficult.Count - 1;
        Event1StageData.stageNumber = SaveData.instance.stageStarsData.eventStage1.Count - 1;
    }

    public static void InitDebugDevice() {
        // When Global.deviceId equals any of the five constants, the Normal, Difficult and Event1
        // star lists are replaced with new lists holding 1 for each stage up to that mode's
        // stageTotal; for example, a stageTotal of 30 gives thirty 1s. Other modes are untouched,
        // and nothing here calls StageSave.
        if (Global.deviceId == debugDeviceId1 || Global.deviceId == debugDeviceId2 || Global.deviceId == debugDeviceId3 || Global.deviceId == debugDeviceId4 || Global.deviceId == debugDeviceId5) {
            // The old list is cleared before it is replaced, so any other holder of its reference
            // sees it empty.
            SaveData.instance.data.stageStars.Clear();
            SaveData.instance.data.stageStars = new List<int>();
            // Counts from 1 to stageTotal inclusive, giving exactly stageTotal entries; a
            // stageTotal of 0 leaves the list empty.
            for (int i = 1; i <= StageData.stageTotal; ++i) {
                SaveData.instance.data.stageStars.Add(1);
            }

            SaveData.instance.stageStarsData.difficult.Clear();
            SaveData.instance.stageStarsData.difficult = new List<int>();
            for (int i = 1; i <= DifficultStageData.stageTotal; ++i) {
                SaveData.instance.stageStarsData.difficult.Add(1);
            }

            SaveData.instance.stageStarsData.eventStage1.Clear();
            SaveData.instance.stageStarsData.eventStage1 = new List<int>();
            for (int i = 1; i <= Event1StageData.stageTotal; ++i) {
                SaveData.instance.stageStarsData.eventStage1.Add(1);
            }
        }
    }
}
