/*
 * Stores one object as JSON in PlayerPrefs and reads it back. The fileName arguments are not used,
 * so every Save, Load and Exist share the single userData key, and each Save replaces the last
 * one.
 */
using UnityEngine;

public static class FileUtility
{
    private const string userDataName = "userData";

    public static string GetUrl()
    {
        return Application.persistentDataPath + "/";
    }

    public static void Save<T>(T data, string fileName)
    {
        string sjson = JsonUtility.ToJson(data);
        PlayerPrefs.SetString(userDataName, sjson);
    }

    public static T Load<T>(string fileName)
    {
        string sjson = PlayerPrefs.GetString(userDataName);
        return JsonUtility.FromJson<T>(sjson);
    }

    public static bool Exist(string fileName)
    {
        string userData = PlayerPrefs.GetString(userDataName);
        if(string.IsNullOrEmpty(userData)){
            Debug.LogError("错误,无存档!");
            return false;
        }
        return true;
    }

}
