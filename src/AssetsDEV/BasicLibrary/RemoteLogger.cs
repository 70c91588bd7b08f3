/*
 * Captures Unity log messages, keeps those the global remote log level allows, and batches them
 * for upload. Awake hooks HandleLog to Application.logMessageReceived. HandleLog buffers each kept
 * message once the player id is positive. When more than five seconds have passed since the last
 * send, it joins the buffer into one delimited string, passes it to
 * ServerController.RemoteDebugLog and starts a new buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class RemoteLogger : Singleton<RemoteLogger>
{
    public class DebugData 
    {
        public string logString;
        public string stackTrace;
        public LogType type;
        public DateTime timestamp;
    }  
    
    public List<DebugData> list = new List<DebugData>();
    private float currTime = 0;
    private float initTime = 0;
    private void Awake()
    {
        Application.logMessageReceived += HandleLog;
    }

    private void Start()
    {
        initTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Sending happens only inside a log call, so buffered messages wait for the next kept message
    /// after five seconds. Messages logged while the player id is not positive are dropped rather
    /// than buffered.
    /// </summary>
    private void HandleLog(string logString, string stackTrace, LogType type)
    {     
        if (GC.I().remoteLogLevel == LOG_TYPE.NONE)
        {
            return;
        }

        // ERROR keeps only Error and Exception. WARNING, checked below, drops only plain Log, so
        // Warning, Assert, Error and Exception pass.
        if (GC.I().remoteLogLevel == LOG_TYPE.ERROR && type != LogType.Exception && type != LogType.Error)
        {
            return;
        }

        if (GC.I().remoteLogLevel == LOG_TYPE.WARNING && type == LogType.Log)
        {
            return;
        }

        currTime = Time.realtimeSinceStartup - initTime;
        
            
        if(Singleton<PlayerController>.I.id > 0)
        {
            DebugData data = new DebugData();
            data.logString = logString;
            data.stackTrace = stackTrace;
            data.type = type;
            data.timestamp = System.DateTime.Now;
            list.Add(data);
            if(currTime > 5f && list.Count > 0)
            {
                initTime = Time.realtimeSinceStartup;
                currTime = 0f;
                string logsStr = string.Empty;
                for (int i = 0; i < list.Count; i++)
                {
                    logsStr += "message[/:/]" + list[i].logString + "[/=/]";
                    logsStr += "stackTrace[/:/]" + list[i].stackTrace + "[/=/]";
                    logsStr += "type[/:/]" + list[i].type.ToString() + "[/=/]";
                    logsStr += "timestamp[/:/]" + list[i].timestamp.ToString("yyyy-MM-dd HH:mm:ss") + "[/=/]";
                    logsStr += "[/|/]";
                }   

                Singleton<ServerController>.I.RemoteDebugLog(logsStr, null, null);
                list.Clear();
                list = new List<DebugData>();
            }
        }
    }
}
