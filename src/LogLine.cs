/*
 * Shows one log entry as a tinted text line. The first click forwards the entry to LoggerMgr and
 * opens a 0.2-second window. A second click inside that window copies the type, message and stack
 * to the clipboard instead.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LogLine : MonoBehaviour
{
    private LogData _data;
    public LogData data
    {
        get => this._data;
        set
        {
            // Setting data also refreshes the label text and picks its colour: yellowish for
            // warnings, reddish for exceptions, errors and asserts.
            this._data = value;
            text.text = _data.logStr;
            if (_data.type == LogType.Warning)
            {
                text.color = new Color(1f, 1f, 0.5f);
            }
            else if (_data.type == LogType.Exception || _data.type == LogType.Error || _data.type == LogType.Assert)
            {
                text.color = new Color(1f, 0.5f, 0.5f);
            }
            else
            {
                text.color = new Color(255, 255, 255) / 255;
            }
        }
    }

    public TextMeshProUGUI text;

    bool wasClicked = false;

    public void onClick()
    {
        // wasClicked is true only while CheckDoubleClick is waiting, so this branch handles the
        // second click of a double click.
        if (wasClicked)
        {
            $"Type: {_data.type}\n\nTitle:\n{_data.logStr}\n\nStack:\n{_data.stack}"
                .CopyToClipboard();
            MaterialUI.ToastManager.Show("Log was copied to clipboard.");
            wasClicked = false;
        }
        else
        {
            LoggerMgr.Instance.OnLineClick(data);
            StartCoroutine(CheckDoubleClick());
        }
    }


    IEnumerator CheckDoubleClick()
    {
        wasClicked = true;
        yield return new WaitForSeconds(0.2f);
        wasClicked = false;
    }
}
