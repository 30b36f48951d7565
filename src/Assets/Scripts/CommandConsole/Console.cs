/*
 * Provides an in-game log viewer drawn with Unity's immediate-mode GUI. While the component is
 * enabled, it stores every message, stack trace and type received through
 * Application.logMessageReceived in logs. OnGUI shows either an open button or a draggable window.
 * ConsoleWindow draws that window as a color-coded list, followed by close, clear, collapse and
 * show-on-exception controls. An exception log opens the window automatically when that option is
 * on.
 */
using UnityEngine;
using System.Collections.Generic;

public class Console : MonoBehaviour {

    /// <summary>
    /// One captured log entry, holding the three values passed to HandleLog.
    /// </summary>
    public struct Log {
        public string message;
        public string stackTrace;
        public LogType type;
    }

    private const int _margin = 20;

    /// <summary>
    /// Label color for each log type; all five LogType values have an entry, so the indexer in
    /// ConsoleWindow always finds one.
    /// </summary>
    private static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color> {
		{ LogType.Assert, Color.white },
		{ LogType.Error, Color.red },
		{ LogType.Exception, Color.red },
		{ LogType.Log, Color.white },
		{ LogType.Warning, Color.yellow }
	};

    public List<Log> logs = new List<Log>();
    private Vector2 _scrollPosition;
    private bool _show = false;
    private bool _collapse;
    private bool _showOnExc = true;

    /// <summary>
    /// The window fills the screen minus a 20-pixel margin on each side, sized from the screen at
    /// construction; a 1920x1080 screen gives 1880x1040 at (20, 20).
    /// </summary>
    private Rect _windowRect = new Rect(_margin, _margin, Screen.width - (_margin * 2), Screen.height - (_margin * 2));
    /// <summary>
    /// Drag handle covering the top 20 pixels; its large width spans any window width.
    /// </summary>
    private Rect _titleBarRect = new Rect(0, 0, 10000, 20);

    private GUIContent _clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    private GUIContent _collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");
    private GUIContent _exceptionLabel = new GUIContent("Appear on exception", "Show console when exeption is unhandled.");
    private GUIContent _closeLabel = new GUIContent("Close", "Close the console window.");
    private GUIContent _openLabel = new GUIContent("Open Console", "Open the console window.");

    void OnEnable() {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable() {
        // Removes the handler that OnEnable added, so a disabled console stops collecting logs.
        Application.logMessageReceived -= HandleLog;
    }

    void OnGUI() {
        if (!_show) {
            if (GUILayout.Button(_openLabel)) {
                _show = !_show;
            }

            return;
        }

        // GUILayout.Window returns the rect after any drag, so storing it keeps the window where
        // the user moved it.
        _windowRect = GUILayout.Window(123456, _windowRect, ConsoleWindow, "Console");
    }

    // Logs all messages
    private void ConsoleWindow(int windowID) {

        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition);
        for (int i = 0; i < logs.Count; i++) {
            Log log = logs[i];

            if (_collapse) {
                // Collapse hides only an entry identical to the one just before it, so A, A, B, A
                // shows as A, B, A.
                bool messageSameAsPrevious = i > 0 && log.message == logs[i - 1].message;

                if (messageSameAsPrevious) {
                    continue;
                }
            }

            GUI.contentColor = logTypeColors[log.type];
            GUILayout.Label(log.message + "\n" + log.stackTrace);
        }
        GUILayout.EndScrollView();

        // Resets the tint so the buttons are not drawn in the last log's color.
        GUI.contentColor = Color.white;
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(_closeLabel)) {
            _show = !_show;
        }
        if (GUILayout.Button(_clearLabel)) {
            logs.Clear();
        }

        _collapse = GUILayout.Toggle(_collapse, _collapseLabel, GUILayout.ExpandWidth(false));
        _showOnExc = GUILayout.Toggle(_showOnExc, _exceptionLabel, GUILayout.ExpandWidth(false));

        GUILayout.EndHorizontal();
        GUI.DragWindow(_titleBarRect);
    }

    //Updates message list
    private void HandleLog(string message, string stackTrace, LogType type) {
        logs.Add(new Log() {
            message = message,
            stackTrace = stackTrace,
            type = type
        });

        // Only the Exception type opens the window; Error and Assert logs do not.
        if (_showOnExc && type == LogType.Exception) {
            _show = true;
        }
    }
}
