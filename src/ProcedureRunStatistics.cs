/*
 * Counts steps viewed and media added in one run, timing from construction until EndMeasure, which
 * should precede GetProcedureDuration.
 */
using System;
using UnityEngine;

public class ProcedureRunStatistics
{
    private DateTime startTime = DateTime.Now;
    private DateTime endTime;

    public int stepsViewed;
    public int mediaAdded;

    public void EndMeasure()
    {
        endTime = DateTime.Now;
    }

    public string GetProcedureDuration()
    {
        var duration = endTime - startTime;
        // hh shows only the hours part, so a 25-hour run displays as 01:00:00.
        return duration.ToString(@"hh\:mm\:ss");
    }
}
