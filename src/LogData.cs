/*
 * Records one log message with its stack trace, its level and the local time the record was
 * created.
 */
using UnityEngine;

public class LogData
{
    public string logStr;
    public string stack;
    public LogType type;
    public System.DateTime logTime;

    public LogData(string logStr, string stack, LogType type)
    {
        this.logStr = logStr;
        this.stack = stack;
        this.type = type;
        this.logTime = System.DateTime.Now;
    }
}
