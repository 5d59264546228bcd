using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;
using UnityEngine;

/// <summary>
/// Writes the parts list to an Excel workbook, a row a part, and reads one back. Both run off the
/// main thread: GetProgress tells how far the running one has got, and
/// ExcelCancellationTokenSource stops it.
/// </summary>
public static class PartsListExcelHandler
{
    private const string SHEET_NAME = "Parts";

    private static float progress;

    /// <summary>
    /// Cancels the export or import that is running.
    /// </summary>
    public static CancellationTokenSource ExcelCancellationTokenSource = new CancellationTokenSource();

    /// <summary>
    /// The part of the running export or import that is done, from 0 to 1.
    /// </summary>
    public static float GetProgress()
    {
        return progress;
    }

    /// <summary>
    /// Writes the rows, each cell as text, to a new workbook at the path, replacing any file there.
    /// False when it could not be written or was cancelled.
    /// </summary>
    public static bool ExportParts(List<string[]> data, string path)
    {
        CancellationToken token = StartRun();
        try
        {
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.Worksheets.Add(SHEET_NAME);
                for (int row = 0; row < data.Count; row++)
                {
                    if (token.IsCancellationRequested)
                    {
                        return false;
                    }
                    for (int column = 0; column < data[row].Length; column++)
                    {
                        sheet.Cell(row + 1, column + 1).SetValue(data[row][column] ?? "");
                    }
                    progress = (row + 1f) / data.Count;
                }
                workbook.SaveAs(path);
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError($"Parts list export to {path} failed: {e.Message}");
            return false;
        }
    }

    /// <summary>
    /// Reads the rows of the workbook's first sheet, each cell as text, and hands them to the
    /// callback: null when the file could not be read or the import was cancelled.
    /// </summary>
    public static void ImportParts(string path, Action<List<string[]>> callback)
    {
        CancellationToken token = StartRun();
        List<string[]> rows = new List<string[]>();
        try
        {
            using (XLWorkbook workbook = new XLWorkbook(path))
            {
                IXLWorksheet sheet = workbook.Worksheets.First();
                List<IXLRow> usedRows = sheet.RowsUsed().ToList();
                int columns = sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
                foreach (IXLRow row in usedRows)
                {
                    if (token.IsCancellationRequested)
                    {
                        callback?.Invoke(null);
                        return;
                    }
                    string[] cells = new string[columns];
                    for (int column = 0; column < columns; column++)
                    {
                        cells[column] = row.Cell(column + 1).GetString();
                    }
                    rows.Add(cells);
                    progress = (float)rows.Count / usedRows.Count;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"Parts list import from {path} failed: {e.Message}");
            callback?.Invoke(null);
            return;
        }
        callback?.Invoke(rows);
    }

    private static CancellationToken StartRun()
    {
        progress = 0;
        ExcelCancellationTokenSource = new CancellationTokenSource();
        return ExcelCancellationTokenSource.Token;
    }
}
