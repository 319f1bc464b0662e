/*
 * Checks, through Unity's Java bridge on Android, that the running app has the expected package
 * name and signing-certificate MD5 and does not request the phone-state permission. Each private
 * helper fetches the current activity from UnityPlayer and queries it or its PackageManager on its
 * own. ComPare runs the three queries in turn and combines the results. The signature is hashed
 * into lowercase hex so it can be compared with the built-in expected value.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System;

public class EndGame {

	/// <summary>
	/// Returns true when permissionStr matches, ignoring case, an entry of requestedPermissions,
	/// which is filled because GET_PERMISSIONS is passed; it logs every entry it checks and returns
	/// false when nothing matches or the array is null or empty.
	/// </summary>
	private static bool hasPermission(String permissionStr){
        AndroidJavaClass Context = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = Context.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass PackageManagerJc = new AndroidJavaClass("android.content.pm.PackageManager");
        string packageName = currentActivity.Call<string>("getPackageName");
        int GET_PERMISSIONS = PackageManagerJc.GetStatic<int>("GET_PERMISSIONS");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_PERMISSIONS);
        string[] permissions = packageInfo.Get<string[]>("requestedPermissions");
        if (permissions != null && permissions.Length > 0)
        {
            for (int i = 0; i < permissions.Length; i++)
            {
                Debug.LogError("has permission " + permissions[i]);
                if (permissionStr.ToLower().Equals(permissions[i].ToLower()))
                {
                    return true;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// Returns the package name of the activity Unity is running in.
	/// </summary>
	private static string GetAndroidPackageName()
    {
        AndroidJavaClass Context = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); ;
        AndroidJavaObject currentActivity = Context.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass PackageManagerJc = new AndroidJavaClass("android.content.pm.PackageManager");
        string packageName = currentActivity.Call<string>("getPackageName");
        return packageName;
    }

	/// <summary>
	/// Writes each of the 16 MD5 bytes as two lowercase hex digits with a leading zero where
	/// needed, e.g. 0x0A becomes "0a", giving 32 characters.
	/// </summary>
	private static string Md5Func(byte[] data)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] t = md5.ComputeHash(data, 0, data.Length);
        md5.Clear();
        string strRet = string.Empty;

        for (int i = 0; i < t.Length; i++)
            strRet += System.Convert.ToString(t[i], 16).PadLeft(2, '0');

        strRet = strRet.PadLeft(32, '0');

        return strRet;
    }

	/// <summary>
	/// Hashes only signatures[0], so further certificates are ignored; returns null when the
	/// package info has no signatures.
	/// </summary>
	public static string GetSignatureMD5Hash()
    {
        AndroidJavaClass Context = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); ;
        AndroidJavaObject currentActivity = Context.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass PackageManagerJc = new AndroidJavaClass("android.content.pm.PackageManager");
        string packageName = currentActivity.Call<string>("getPackageName");
        int GET_SIGNATURES = PackageManagerJc.GetStatic<int>("GET_SIGNATURES");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);
        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");


        if (signatures != null && signatures.Length > 0)
        {
            byte[] bs = signatures[0].Call<byte[]>("toByteArray");
            return Md5Func(bs);
        }
        return null;
    }

	/// <summary>
	/// Returns true only when the signature hash matches, the package name matches, and the
	/// phone-state permission is not requested.
	/// </summary>
	public static bool ComPare(){
        StringBuilder packName = new StringBuilder();
        packName.Append("com").Append(".cyvabex").Append(".hamsterpowerplant");

        StringBuilder md5 = new StringBuilder();
        md5.Append("22").Append("CD").Append("43").Append("37").Append("68").Append("C7").Append("1C").Append("FC").Append("AD").Append("00").Append("B1").Append("4D").Append("6F").Append("C0").Append("DA").Append("2A");
        string androidPackageStr = GetAndroidPackageName();
        string signMd5 = GetSignatureMD5Hash();
        bool phoneStatePermission = hasPermission("android.permission.READ_PHONE_STATE");
        // Both sides are lowercased so the uppercase expected hex can match Md5Func's lowercase
        // output; a null hash is compared with the empty string and fails.
        bool isKeyRight = md5.ToString().ToLower().Equals(signMd5 != null ? signMd5.ToLower() : string.Empty);
        // The negation makes isPackRight true when the names differ, so the pass condition below
        // needs !isPackRight for them to match.
        bool isPackRight = !packName.ToString().ToLower().Equals(androidPackageStr != null ? androidPackageStr.ToLower():string.Empty);
        if (isKeyRight && !isPackRight && !phoneStatePermission){
            //pass
        }else{
            return false;
        }
        return true;
    }

}
