// Stand-in for the Unity engine (a host that is not rebuilt): only the members that src/ and example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
    public class MonoBehaviour {
        /// <summary>
        /// This stub runs the whole coroutine at once, blocking the thread for each WaitForSeconds.
        /// Unity instead steps it over frames and returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator Routine) {
            while (Routine.MoveNext()) {
                var Wait = Routine.Current as WaitForSeconds;
                if (Wait != null) {
                    Thread.Sleep((int)(Wait.Seconds * 1000));
                }
            }
        }
    }

    public class WaitForSeconds {
        public float Seconds;

        public WaitForSeconds(float seconds) {
            Seconds = seconds;
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public class GameObject {
        List<MonoBehaviour> Components = new List<MonoBehaviour>();
        public bool activeSelf = true;

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T GetComponent<T>() {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : MonoBehaviour, new() {
            T Component = new T();
            Components.Add(Component);
            return Component;
        }

        public void SendMessage(string methodName) {
            foreach (MonoBehaviour Component in Components) {
                MethodInfo Method = Component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (Method != null) {
                    Method.Invoke(Component, null);
                }
            }
        }
    }

    public static class Screen {
        public static void SetResolution(int width, int height, bool fullscreen) {
        }
    }

    public static class Application {
        /// <summary>
        /// This stub prints the URL instead of opening it, and the tests check for the URL in the
        /// output.
        /// </summary>
        public static void OpenURL(string url) {
            Console.WriteLine(url);
        }

        public static void Quit() {
            Environment.Exit(0);
        }
    }
}
