// Stand-in for the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject): records the calls made on a Java object and, instead of starting an activity, prints the intent it is given to the console; written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly string className;
        readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity")
            {
                Console.WriteLine("Share intent: " + args[0]);
            }
            else
            {
                calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            }
        }

        // Calls on a Java object return the object itself (an intent's setters do).
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return this is T self ? self : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = new AndroidJavaObject(className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return result is T t ? t : default(T);
        }

        // A string field reads as its own name (ACTION_SEND, EXTRA_TEXT...).
        public T GetStatic<T>(string fieldName)
        {
            object result = typeof(T) == typeof(string) ? fieldName : new AndroidJavaObject(className + "." + fieldName);
            return result is T t ? t : default(T);
        }

        public override string ToString()
        {
            return className + (calls.Count > 0 ? " " + string.Join(" ", calls) : "");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
