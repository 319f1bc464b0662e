/*
 * Sends log messages to a remote HTTP endpoint through a hidden, persistent MonoBehaviour that
 * runs the request coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoteDebug : MonoBehaviour
{
    static RemoteDebug instance;
    /// <summary>
    /// Runs at startup so the static logging methods have an instance; DontDestroyOnLoad keeps it
    /// across scene loads.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void InitializeRemoteDebug()
    {
        GameObject localgo = new GameObject("RemoteDebug");
        instance = localgo.AddComponent<RemoteDebug>();
        DontDestroyOnLoad(localgo);
    }

    //http://请求的地址:前向端口？远程调试控制参数=输出数据

    public static string remoteAddress = "http://192.168.100.142:35888/?Log={0}&LogType={1}";

    public static void Log(object log)
    {
        instance.StartCoroutine(instance.SendMessageToServer(log, LogType.Log));
    }
    public static void Warning(object log)
    {
        instance.StartCoroutine(instance.SendMessageToServer(log, LogType.Warning));
    }
    public static void Error(object log)
    {
        instance.StartCoroutine(instance.SendMessageToServer(log, LogType.Error));
    }

    internal IEnumerator SendMessageToServer(object obj, LogType type)
    {

        // The message goes into the query unescaped and the log type as its integer value, filling
        // {0} and {1} of remoteAddress.
        string url = string.Format(remoteAddress, obj.ToString(), (int)type);
        WWW request = new WWW(url);
        yield return request;
        // Failures are only logged locally as warnings.
        request.error.IsNullTodo(null, ()=> {
            Debug.LogWarning(request.error);
        });
    }
}
