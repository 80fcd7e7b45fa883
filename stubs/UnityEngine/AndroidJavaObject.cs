// Stand-in for the Unity engine: AndroidJavaObject, a Java object of an Android plug-in. There is no Java VM
// here: nothing runs.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }

        /// <summary>Calls the Java method: there is no Java VM here, nothing runs.</summary>
        public void Call(string methodName, params object[] args) { }
    }
}
