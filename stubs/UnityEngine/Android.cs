// Stand-in for the Unity engine: the Android Java bridge, answered by a stand-in device (its own name,
// permissions and certificate; never the values the game checks for).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string kind;
        /// <summary>
        /// args are ignored and no Java object is made; className only picks which of the fixed
        /// answers below apply.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { kind = className; }

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, methodName switch
        {
            "getPackageName" when kind == "activity" => "org.example.standin",
            "getPackageManager" when kind == "activity" => new AndroidJavaObject("manager"),
            "getPackageInfo" when kind == "manager" => new AndroidJavaObject("info"),
            "toByteArray" when kind == "signature" => System.Text.Encoding.UTF8.GetBytes("stand-in device certificate"),
            _ => null,
        });

        public T Get<T>(string fieldName) => Answer<T>(fieldName, kind != "info" ? null : fieldName switch
        {
            "requestedPermissions" => new[] { "android.permission.INTERNET" },
            "signatures" => new[] { new AndroidJavaObject("signature") },
            _ => null,
        });

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, (kind + "." + fieldName) switch
        {
            "com.unity3d.player.UnityPlayer.currentActivity" => new AndroidJavaObject("activity"),
            "android.content.pm.PackageManager.GET_PERMISSIONS" => 4096,
            "android.content.pm.PackageManager.GET_SIGNATURES" => 64,
            _ => null,
        });

        T Answer<T>(string member, object value)
        {
            if (value is T t) return t;
            // Unanswered members or types log a warning and give default instead of calling into
            // Java.
            Debug.LogWarning($"Android stand-in: no answer for {kind}.{member} as {typeof(T).Name}");
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
