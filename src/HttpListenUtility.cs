/*
 * Runs a small HTTP server that turns GET query strings into key/value pairs for one callback.
 * StartListen builds the listener, binds the port on all hosts and begins the first asynchronous
 * accept; GetContext handles each request and re-arms the accept until StopListen closes the
 * listener and drops the callback. Port, callback and listener are static, so only one server runs
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
public static class HttpListenUtility
{
    private static int port;

    public static int Port
    {
        get { return port; }

    }

    private static Action<Dictionary<string, string>> OnReceiveGetContent;
    private static HttpListener httpListener;

    public static void StartListen(int _port, Action<Dictionary<string, string>> _OnReceiveGetContent)
    {
        // Creates a listener only when none exists; after StopListen nulls it, a fresh one is
        // built.
        httpListener.IsNullTodo(()=> {
            httpListener = new HttpListener();
            Debug.Log("Listen is Null.Set new one");
        });
        httpListener.IsListening.IsTrueTodo(() => {
            Debug.LogWarning("已经启动,无法再次启动!");
        });
        if (httpListener.IsListening)
            return;
        port = _port;
        OnReceiveGetContent = _OnReceiveGetContent;
        // The + host matches any host name on this port.
        httpListener.Prefixes.Add(string.Format("http://+:{0}/", Port));
        httpListener.Start();
        httpListener.BeginGetContext(GetContext, httpListener);
        Debug.Log("Listen is runing.");
        Debug.Log(httpListener.IsListening);
    }
    public static void StopListen()
    {
        (httpListener != null && httpListener.IsListening).IsTrueTodo(() =>
        {
            Debug.Log("Stop Listen");
        }, ()=> {
            Debug.LogWarning("未启动,无法停止!");
        });
        httpListener.IsNullTodo(null, ()=> {
            httpListener.Stop();
            httpListener.Close();
            httpListener = null;
            OnReceiveGetContent = null;
            Debug.Log("Stoped");
        });
    }


    private static void GetContext(IAsyncResult ar)
    {
        HttpListener listener = ar.AsyncState as HttpListener;
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(ar);
        }
        catch (Exception) when (!listener.IsListening)
        {
            // StopListen closed the listener while this request was still awaited.
            return;
        }
        // Re-arms the accept before handling this request, so the next one is not missed while
        // this one is processed.
        listener.BeginGetContext(GetContext, listener);
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;

        response.ContentType = "html";
        response.ContentEncoding = Encoding.UTF8;
        try
        {
            // Only GET requests with a query are parsed; any other request still gets OK.
            request.HttpMethod.Equals("GET").IsTrueTodo(() =>
            {
                //判断是否有value
                int getStartIndex = request.RawUrl.IndexOf('?');
                (getStartIndex > -1).IsTrueTodo(() =>
                {
                    string entity = request.RawUrl.Substring(getStartIndex + 1, request.RawUrl.Length - getStartIndex - 1);
                    string[] rawEntity = entity.Split('&');
                    Dictionary<string, string> dic_GetData = new Dictionary<string, string>();
                    // Only pairs with exactly one = are kept and nothing is URL-decoded:
                    // ?a=1&b&c=2=3 yields just a→1. A repeated key makes Add throw, and the
                    // exception message is sent back instead of OK.
                    rawEntity.ForEach((int i) => {
                        string[] rawStr = rawEntity[i].Split('=');
                        (rawStr.Length == 2).IsTrueTodo(() =>
                        {
                            dic_GetData.Add(rawStr[0], rawStr[1]);
                        });
                    });
                    // The callback runs inside the asynchronous accept callback, not on Unity's
                    // main thread.
                    OnReceiveGetContent.IsNullTodo(null, () => {
                        OnReceiveGetContent(dic_GetData);
                    });
                });

            });
            OutputMessage(response, "OK");
        }
        catch (Exception e)
        {
            OutputMessage(response, e.Message);
        }

    }

    private static void OutputMessage(HttpListenerResponse response, string message)
    {
        // Disposing the output stream ends the response, so each request is answered with one
        // message.
        using (Stream stream = response.OutputStream)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(message);
            stream.Write(buffer, 0, buffer.Length);
        }
    }
}
