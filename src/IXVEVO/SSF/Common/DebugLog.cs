/*
 * Collects timestamped debug lines in a shared list while IsDebug is set and writes them to a file
 * in the temp folder on Flush. Init must run before Flush, because it sets both the file path and
 * the flag. A line logged while the flag is off is dropped, not buffered.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.SSF.Common
{
  /// <summary>
  /// Debug log kept in memory and written to &lt;temp folder&gt;/&lt;logName&gt;.log on Flush. Requests
  /// run on pool threads, so the buffer is guarded by a lock.
  /// </summary>
  public static class DebugLog
  {
    public enum IndentType { None, Indent }

    private static readonly object _lock = new object();
    private static readonly List<string> _lines = new List<string>();
    private static string _logFile;

    public static bool IsDebug { get; set; }

    public static void Init(string logName, bool isDebug)
    {
      _logFile = Path.Combine(Path.GetTempPath(), logName + ".log");
      IsDebug = isDebug;
    }

    public static void LogDebugMessage(string message, IndentType indent = IndentType.None)
    {
      if (!IsDebug)
      {
        return;
      }
      // The "O" format gives a sortable local timestamp, and Indent puts four spaces between it
      // and the message.
      string line = string.Format("{0:O} {1}{2}", DateTime.Now, indent == IndentType.Indent ? "    " : "", message);
      lock (_lock)
      {
        _lines.Add(line);
      }
    }

    public static void LogWithProductInfo(string entryAssemblyName, string executingAssemblyName, string productVersion, bool starting)
    {
      LogDebugMessage(string.Format("{0} ({1} {2}) {3}", entryAssemblyName, executingAssemblyName, productVersion, starting ? "started" : "stopped"));
    }

    public static void Flush(bool append)
    {
      lock (_lock)
      {
        // An empty buffer returns before the writer opens, so Flush(false) never truncates the
        // file for nothing.
        if (_lines.Count == 0)
        {
          return;
        }
        using (var writer = new StreamWriter(_logFile, append))
        {
          _lines.ForEach(writer.WriteLine);
        }
        // Cleared only after the write succeeds, so if the writer throws, the lines stay buffered.
        _lines.Clear();
      }
    }
  }
}
