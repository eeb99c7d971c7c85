/*
 * Shows the five latest Unity log messages, each prefixed with Time.time, in a 140-pixel strip at
 * the bottom of the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logger : MonoBehaviour {
    /// <summary>
    /// Static, so all instances share the same messages. The 6 is only the starting capacity.
    /// </summary>
    static Queue<string> queue = new Queue<string>(6);
    
    void OnEnable() {
        Application.logMessageReceived += HandleLog;
    }
    
    void OnDisable() {
        Application.logMessageReceived -= HandleLog;
    }
    
    void OnGUI() {
        GUILayout.BeginArea(new Rect(0, Screen.height - 140, Screen.width, 140));
        foreach(string str in queue) {
            GUILayout.Label(str);
        }
        GUILayout.EndArea();
    }

    void HandleLog(string message, string stackTrace, LogType type) {
        queue.Enqueue(Time.time + " - " + message);
        if (queue.Count > 5) {
            queue.Dequeue();
        }
    }
}
