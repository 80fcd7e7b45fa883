// Stand-in for the Unity engine: AndroidJavaObject, a Java object of an Android plug-in. There is no Java VM
// here: the object keeps its class name and the calls made on it, and nothing runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        internal string ClassName { get; private set; }

        /// <summary>The methods called, oldest first, each with its arguments.</summary>
        internal readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();

        public void Call(string methodName, params object[] args) { Calls.Add(new KeyValuePair<string, object[]>(methodName, args)); }
    }
}
