/*
 * Drives Unity behaviours by reflection in the order the engine would. Add sets fields and then
 * sends Awake and OnEnable. Frame sends Start once per behaviour, then Update and LateUpdate, then
 * clears per-frame input and advances the clock by 0.02 s. Reset removes the scene and clears the
 * static state that would otherwise carry over between tests. Native calls into cytaLixWin32 and
 * BriteZaNavLib to read back the window, cursor and clipboard. Because this state is static and
 * shared, test parallelisation is turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace EngineScripts.Tests
{
    /// <summary>
    /// Plays the engine's part: builds the scene's objects, sends the messages in the engine's
    /// order and feeds the input.
    /// </summary>
    static class Engine
    {
        /// <summary>
        /// Non-public members are included so that private serialized fields and private message
        /// methods such as Start can be reached.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Holds every behaviour that has already been sent Start, so Frame sends it only once per
        /// object.
        /// </summary>
        static readonly HashSet<object> started = new HashSet<object>();

        public static void Reset()
        {
            // OnDisable is sent before the objects are destroyed, so behaviours can unhook
            // themselves first.
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Send(b, "OnDisable");
            // Passing true also finds inactive objects, so hidden panels are destroyed as well.
            foreach (var t in Object.FindObjectsOfType<Transform>(true)) Object.Destroy(t.gameObject);
            started.Clear();
            // PlayerPrefs, the input sets, the clock and the NLSettings flags are static and
            // outlive the destroyed objects, so each is reset here.
            PlayerPrefs.DeleteAll();
            Input.HeldKeys.Clear(); Input.KeysDown.Clear(); Input.HeldButtons.Clear(); Input.ButtonsDown.Clear();
            Time.time = Time.timeSinceLevelLoad = 0;
            cytaLix.NL.NLSettings.IsActive = false;
            cytaLix.NL.NLSettings.IsPerspective = true;
        }

        /// <summary>
        /// The true argument makes a missing type throw instead of returning null.
        /// </summary>
        public static Type Script(string name) { return typeof(cytaLix.UI).Assembly.GetType(name, true); }

        public static Component Add(GameObject go, Type type, params object[] fields)
        {
            var c = go.AddComponent(type);
            // Fields come in name/value pairs, so ("blurPanel", a, "startPanel", b) sets two
            // fields; they are set before Awake so Awake sees them. An odd count throws
            // IndexOutOfRangeException.
            for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
            Send(c, "Awake");
            Send(c, "OnEnable");
            return c;
        }

        public static T Add<T>(GameObject go, params object[] fields) where T : Component { return (T)Add(go, typeof(T), fields); }

        public static void Set(object target, string field, object value)
        {
            // Walks up the base types one at a time, because a DeclaredOnly lookup only sees
            // fields declared on each type, including private ones.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Members | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Get(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Members | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static object Send(object target, string message, params object[] args)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                // Matches on name and parameter count only, taking the first match; argument types
                // are not checked.
                var m = t.GetMethods(Members | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                if (m != null)
                {
                    // Rethrows the inner exception, so tests see the script's own exception type.
                    try { return m.Invoke(m.IsStatic ? null : target, args); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                }
            }
            // Null is returned both when no method matches and when the method returns void.
            return null;
        }

        public static void Frame()
        {
            // Takes a snapshot of the enabled behaviours, so anything added during this frame is
            // first handled in the next one.
            var behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in behaviours) if (started.Add(b)) Send(b, "Start");
            // Unity's bool conversion is false for destroyed objects, so behaviours destroyed
            // earlier in this frame are skipped.
            foreach (var b in behaviours) if (b) Send(b, "Update");
            foreach (var b in behaviours) if (b) Send(b, "LateUpdate");
            // Down sets last for a single frame, while the held sets stay until a test clears
            // them.
            Input.ButtonsDown.Clear();
            Input.KeysDown.Clear();
            Time.time += 0.02f;
            Time.timeSinceLevelLoad += 0.02f;
        }

        /// <summary>
        /// Sets the pointer, marks the button as pressed, and runs one frame so scripts see the
        /// press in Update.
        /// </summary>
        public static void Click(Vector3 at, int button = 0)
        {
            Input.mousePosition = at;
            Input.ButtonsDown.Add(button);
            Frame();
        }

        public static Camera MainCamera()
        {
            // The MainCamera tag is what makes Camera.main return this camera.
            var go = new GameObject("Main Camera") { tag = "MainCamera" };
            return go.AddComponent<Camera>();
        }

        public static T UI<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

        public static GameObject Cube(string name, Vector3 position, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.localPosition = position;
            var mesh = new Mesh();
            // Bits 0, 1 and 2 of i choose x, y and z as -0.5 or 0.5. For example, i=5 gives (0.5,
            // -0.5, 0.5), so the eight corners form a unit cube centred on the object.
            mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)).ToArray();
            mesh.RecalculateBounds();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            // The collider uses the same mesh, so each part has a collider matching its bounds.
            go.AddComponent<MeshCollider>().sharedMesh = mesh;
            return go;
        }
    }

    /// <summary>
    /// The stand-ins' own calls, as the user and the device would make them.
    /// </summary>
    static class Native
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT { public int left, top, right, bottom; }

        [DllImport("cytaLixWin32")] public static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
        [DllImport("cytaLixWin32")] public static extern bool SetCursorPos(int x, int y);
        [DllImport("cytaLixWin32")] public static extern bool IsIconic(IntPtr hWnd);
        [DllImport("cytaLixWin32")] public static extern IntPtr GetClipboardData(uint format);
        [DllImport("cytaLixWin32")] public static extern uint RegisterClipboardFormatA(string name);
        [DllImport("cytaLixWin32")] public static extern UIntPtr GlobalSize(IntPtr h);
        [DllImport("BriteZaNavLib")] public static extern int NlStubMove(ulong handle, double x, double y, double z);

        /// <summary>
        /// The result of GetWindowRect is not checked, so a failed call returns an unset RECT.
        /// </summary>
        public static RECT Window() { RECT r; GetWindowRect(cytaLix.Window.Handle, out r); return r; }

        /// <summary>
        /// Returns null when the clipboard holds nothing in that format; otherwise the length comes
        /// from GlobalSize.
        /// </summary>
        public static byte[] Clipboard(uint format)
        {
            var h = GetClipboardData(format);
            if (h == IntPtr.Zero) return null;
            var bytes = new byte[(int)GlobalSize(h)];
            Marshal.Copy(h, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
