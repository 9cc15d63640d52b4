/*
 * Keeps the best time per line in a dictionary that is loaded from and saved to Prefs as JSON. It
 * also holds the times reached at the main checkpoints in a sorted list, kept in memory only. A
 * stored time of 0 reads back as "no record". TimeCheckpoint writes both collections, and
 * TimeStatsController reads them for the stats popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeModel : MonoBehaviour
{
    /// <summary>
    /// JsonUtility cannot serialize a dictionary, so the records travel as an array inside this
    /// wrapper.
    /// </summary>
    [Serializable]
    public class TimeRecordWrapper
    {
        public LineTime[] records;
    }

    [Serializable]
    public class LineTime
    {
        public int line;
        public float time;

        public LineTime(int line, float time)
        {
            this.line = line;
            this.time = time;
        }
    }

    private Dictionary<int, LineTime> timeRecords = new Dictionary<int, LineTime>();

    private SortedList<int, LineTime> mainCheckpointsTime = new SortedList<int, LineTime>();

    private void Start()
    {
        loadTimeRecords ();
    }

    private void loadTimeRecords ()
    {
        string timeRecordsPref = Prefs.loadTimeRecords();
        TimeRecordWrapper timeRecordWrapper = JsonUtility.FromJson<TimeRecordWrapper>(timeRecordsPref);
        
        // records is null when the stored JSON lacks that field. Each entry goes through
        // setTimeRecord, so a line that appears twice keeps its last value.
        if (timeRecordWrapper.records != null)
        {
            foreach (LineTime lineTime in timeRecordWrapper.records)
            {
                setTimeRecord(lineTime.line, lineTime.time);
            }
        }
    }

    public void saveTimerRecords()
    {
        TimeRecordWrapper timeRecordWrapper = new TimeRecordWrapper();

        LineTime[] records = new LineTime[timeRecords.Count];
        timeRecords.Values.CopyTo(records, 0);

        timeRecordWrapper.records = records;

        string timeRecordsPref = JsonUtility.ToJson(timeRecordWrapper);
        Prefs.saveTimeRecords(timeRecordsPref);
    }

    public float getTimeRecord(int lineNumber)
    {
        return timeRecords.ContainsKey(lineNumber) ? timeRecords[lineNumber].time : 0;
    }

    public void setTimeRecord(int lineNumber, float time)
    {
        // Overwrites without comparing; the caller decides whether the time is better.
        timeRecords[lineNumber] = new LineTime(lineNumber, time);
    }

    public void setTimeForMainCheckpoint (int lineNumber, float time)
    {
        // SortedList.Add throws for a line that already has a time, so each main checkpoint can be
        // logged only once per instance of this model.
        mainCheckpointsTime.Add(lineNumber, new LineTime(lineNumber, time));
    }

    public SortedList<int, LineTime> getMainCheckpointsTime()
    {
        return mainCheckpointsTime;
    }

    public float getMainCheckpointTime(int lineNumber)
    {
        if (mainCheckpointsTime.ContainsKey(lineNumber))
        {
            return mainCheckpointsTime[lineNumber].time;
        }

        return 0;
    }

    public float getMainCheckpointBestTime(int lineNumber)
    {
        // Reads the same best-time dictionary that getTimeRecord uses.
        if (timeRecords.ContainsKey(lineNumber))
        {
            return timeRecords[lineNumber].time;
        }

        return 0;
    }
}
