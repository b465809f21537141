/*
 * Connects a Unity scene to a native navigation library. It registers a table of named property
 * callbacks with the library, which then reads camera, pivot, selection and model values from
 * Unity and writes back camera matrices, field of view, extents and hit-test inputs. Callbacks may
 * run off the Unity thread, so they read cached static fields. Work that needs the Unity API is
 * queued with AddTask and run by PerformMouseTasks in LateUpdate, and the caller can block on it
 * up to a timeout. Camera matrices written by the library are stored under matrixLock and applied
 * on the next LateUpdate, and the component also handles mouse selection, wheel zoom and
 * middle-button pan and orbit, converting between Unity's left-handed frame and the library's
 * right-handed one.
 */
using System;
using System.Threading;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace cytaLix.NL
{
    /// <summary>
    /// Nearly all state is static, so the static native callbacks and the Unity event methods share
    /// one set of fields; a second instance's Start would replace the shared model, camera and
    /// scene references.
    /// </summary>
    public class NavLib : MonoBehaviour
    {
        /// <summary>
        /// Opens a library session: handle receives the new session id, and the capability array
        /// with its element count tells the library which property names have getters and setters.
        /// The code treats a result equal to S_OK as success.
        /// </summary>
        [DllImport("BriteZaNavLib", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int NlCreate([In, Out]ref UInt64 handle, [In]string name, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)]capability_t[] cabilities, [In]uint size, [In]ref nlCreateOptions_t options);

        /// <summary>
        /// Ends the session opened by NlCreate; it is called from OnApplicationQuit only when a
        /// handle exists.
        /// </summary>
        [DllImport("BriteZaNavLib", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NlClose([In]UInt64 handle);

        /// <summary>
        /// Reads a named property into value, whose type tag tells which union member holds the
        /// data.
        /// </summary>
        [DllImport("BriteZaNavLib", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int NlReadValue([In]UInt64 handle, 
                                              [In, MarshalAs(UnmanagedType.LPStr)] string property,
                                              [In, Out]ref value_t value);

        /// <summary>
        /// Pushes a value for a named property; value.type must name the union member that was
        /// filled, and every caller sets it before the call.
        /// </summary>
        [DllImport("BriteZaNavLib", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int NlWriteValue([In]UInt64 handle, 
                                               [In, MarshalAs(UnmanagedType.LPStr)] string property,
                                               [In, Out]ref value_t value);

        #region private fields

        /// <summary>
        /// Milliseconds a callback waits for a queued task on the Unity thread; after that the
        /// caller goes on with whatever the cached field holds.
        /// </summary>
        const int taskWaitTimeout = 1000;

        /// <summary>
        /// Booleans cross the boundary as 32-bit unsigned integers in union_t.b, so these two
        /// constants stand for true and false there.
        /// </summary>
        const uint TRUE = 1u;
        const uint FALSE = 0u;
        /// <summary>
        /// Success code returned by each callback that filled or accepted a value, and compared
        /// against NlWriteValue results.
        /// </summary>
        const int S_OK = 0;

        /// <summary>
        /// Session id from NlCreate; zero means no session, which is exactly what IsInitialized
        /// tests.
        /// </summary>
        static UInt64 handle = 0u;

        /// <summary>
        /// Set by PutCameraMatrix on a library thread and cleared by ChangeCameraMatrix on the
        /// Unity thread after matrix has been applied; both touch it under matrixLock.
        /// </summary>
        static bool changeCameraMatrix = false;
        /// <summary>
        /// Written through PutPivotVisible; SetPivot shows the pivot marker while this or
        /// isRotating is true.
        /// </summary>
        static bool pivotVisible = false;
        /// <summary>
        /// Stored for the hit.selectionOnly getter and setter.
        /// </summary>
        static bool isHitSelectionOnly = false;
        /// <summary>
        /// True while the middle button drags without Shift, which keeps the pivot marker visible
        /// during an orbit.
        /// </summary>
        static bool isRotating = false;

        /// <summary>
        /// Guards matrix and changeCameraMatrix between the library's setter thread and the Unity
        /// thread's apply and mouse code.
        /// </summary>
        static object matrixLock = new object();
        /// <summary>
        /// Working world-to-camera matrix: the library setter, zoom, pan, orbit and projection
        /// switches write it and then copy it into the camera.
        /// </summary>
        static Matrix4x4 matrix = new Matrix4x4();
        /// <summary>
        /// Snapshot of the camera's world-to-camera matrix, refreshed every frame on the Unity
        /// thread so GetCameraMatrix can answer without touching the camera.
        /// </summary>
        static Matrix4x4 matrixCamera = new Matrix4x4();
        /// <summary>
        /// Identity frame reported through GetCoordinateSystem once LoadNavLib fills it.
        /// </summary>
        static Matrix4x4 matrixCoordSystem = new Matrix4x4();
        /// <summary>
        /// Diagonal 1, 1, -1, 1 after LoadNavLib; it flips z, and since it is its own inverse the
        /// same matrix converts in both directions.
        /// </summary>
        static Matrix4x4 lh_to_rh_affine = new Matrix4x4();

        /// <summary>
        /// Set by Start or SetModelToGameObject; GetModelExtents and the per-frame mouse code do
        /// nothing until IsModelReady reports it loaded.
        /// </summary>
        static Model m_model = null;        // a graphic model

        static GameObject m_light = null;   // a light for a model
        static GameObject m_pivot = null;   // simple pivot point
        static GameObject m_sky = null;     // sky box or some background object

        static Camera m_cam = null;         // main camera
        /// <summary>
        /// Camera values are cached by Start so callbacks on any thread can compute frustum,
        /// extents and field of view; near, far and aspect are not refreshed after Start.
        /// </summary>
        static float camNearPlane = 1f;     // near plane
        static float camFarPlane = 1000f;   // far plane
        static float camFov = 0f;           // field of view angle in degrees
        static float camAspect = 0f;        // width/height aspect of view
        /// <summary>
        /// Half the vertical view height in orthographic mode, as Unity defines orthographicSize;
        /// GetViewExtents reports it, and zoom, PutViewExtents and projection switches change it.
        /// </summary>
        static float camOrthographicSize = 0f;

        /// <summary>
        /// Side length of the first box in HitRay; each further cast doubles it. Written by
        /// PutHitAperture.
        /// </summary>
        static float hitAperture = 0.5f;    // a hit test aperture

        /// <summary>
        /// Center for middle-button orbit; set by the library, by the click raycast in
        /// CalcRotationCenter, by Shift pan, or to the model bounds center when a model loads.
        /// </summary>
        static Vector3 pivotPosition = Vector3.zero;
        /// <summary>
        /// Ray start and direction for HitRay, set through the hit.lookfrom and hit.direction
        /// setters.
        /// </summary>
        static Vector3 hitLookFrom = Vector3.zero;
        static Vector3 hitDirection = Vector3.zero;
        /// <summary>
        /// cursorWorldPosition, target and the selection bounds below are outputs of queued tasks
        /// (CalcCursorWorldPosition, CalcTarget, CalcSelectionBounds) that the matching getters
        /// read after waiting.
        /// </summary>
        static Vector3 cursorWorldPosition = Vector3.zero;
        static Vector3 target = Vector3.zero;
        static Vector3 selectionBoundsMin = Vector3.zero;
        static Vector3 selectionBoundsMax = Vector3.zero;

        /// <summary>
        /// Mouse position from the previous frame; the viewport difference to it drives pan and
        /// orbit.
        /// </summary>
        static Vector3 lastMousePosition = Vector3.zero;

        /// <summary>
        /// Nearest box-cast hit from HitRay, or null when no cast hit; null makes GetHitLookAt
        /// return an error code.
        /// </summary>
        static Vector3? hitLookingAt = null;

        /// <summary>
        /// Current selection: a plain click clears it, Ctrl toggles single objects, SelectAll fills
        /// it and loading a model empties it.
        /// </summary>
        static HashSet<SelectedObject> selectedObjects = new HashSet<SelectedObject>();
        
        /// <summary>
        /// Work queue for the Unity thread; the list itself is the lock object for both adding and
        /// draining.
        /// </summary>
        static IList<IMouseTask> mouseTasks = new List<IMouseTask>();

        /// <summary>
        /// Maps command ids from the library to actions run on the Unity thread; null until
        /// SetActionCommands is called.
        /// </summary>
        static IDictionary<string, Action> m_commands = null;

        /// <summary>
        /// Keeps the callback delegates handed to the driver reachable for the library's lifetime.
        /// </summary>
        static capability_t[] m_capabilities = null;
        #endregion

        #region Structs and Delegates

        /// <summary>
        /// Sequential layout, so fields are marshalled in declaration order into the options block
        /// that NlCreate receives.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct nlCreateOptions_t
        {
            public uint size;
            public bool bMultiThreaded;
            public nlOptions_t nlOptions;

            public nlCreateOptions_t(bool multiThreaded, nlOptions_t options)
            {
                // size holds the marshalled size of the whole struct, computed with Marshal.SizeOf
                // rather than written by hand.
                size = (uint)Marshal.SizeOf(typeof(nlCreateOptions_t));
                bMultiThreaded = multiThreaded;
                nlOptions = options;
            }
        }

        /// <summary>
        /// One row of the capability table: a property name plus getter and setter delegates, which
        /// are marshalled as function pointers; a null delegate leaves that direction unregistered.
        /// </summary>
        public struct capability_t
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string property;
            public del fnGet;
            public del fnPut;
            public UInt64 param;

            public capability_t(string prop, del get, del put, UInt64 par = 0u)
            {
                property = prop;
                fnGet = get;
                fnPut = put;
                param = par;
            }
        }

        /// <summary>
        /// Shared signature of every getter and setter: the property name and a value_t passed by
        /// reference, so getters fill the tag and union in place and setters read them; the int
        /// return is a result code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int del([In]UInt64 param, [In, MarshalAs(UnmanagedType.LPStr)] string property, [In, Out]ref value_t value);

        /// <summary>
        /// Sixteen doubles in Unity's mRC order, row 0 first; the constructor copies element by
        /// element, so any transposition for the library must happen before construction.
        /// </summary>
        public struct matrix_t
        {
            public double m00;
            public double m01;
            public double m02;
            public double m03;
            public double m10;
            public double m11;
            public double m12;
            public double m13;
            public double m20;
            public double m21;
            public double m22;
            public double m23;
            public double m30;
            public double m31;
            public double m32;
            public double m33;

            public matrix_t(Matrix4x4 matrix)
            {
                m00 = matrix.m00;
                m01 = matrix.m01;
                m02 = matrix.m02;
                m03 = matrix.m03;
                m10 = matrix.m10;
                m11 = matrix.m11;
                m12 = matrix.m12;
                m13 = matrix.m13;
                m20 = matrix.m20;
                m21 = matrix.m21;
                m22 = matrix.m22;
                m23 = matrix.m23;
                m30 = matrix.m30;
                m31 = matrix.m31;
                m32 = matrix.m32;
                m33 = matrix.m33;
            }
        }

        /// <summary>
        /// Owns an unmanaged ANSI copy of a string; length counts the terminator, so "abc" gives 4.
        /// Copies of the struct share one pointer, so only one copy may be disposed.
        /// </summary>
        public struct string_t : IDisposable
        {
            public IntPtr p;
            public int length;

            public string_t(string s)
            {
                p = Marshal.StringToHGlobalAnsi(s);
                length = s.Length + 1;
            }

            public void Dispose()
            {
                if (p != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(p);
                }
                Log("string_t is disposed");
            }
        }

        /// <summary>
        /// Double-precision xyz, widened from Vector3 and narrowed back to float by ToVector3; it
        /// carries the hit direction.
        /// </summary>
        public struct vector_t
        {
            public double x;
            public double y;
            public double z;

            public vector_t(Vector3 vec)
            {
                x = vec.x;
                y = vec.y;
                z = vec.z;
            }

            public Vector3 ToVector3()
            {
                return new Vector3((float)x, (float)y, (float)z);
            }
        }

        /// <summary>
        /// Same layout as vector_t but used for points: pivot, target, cursor and hit positions.
        /// </summary>
        public struct position_t
        {
            public double x;
            public double y;
            public double z;

            public position_t(Vector3 vec)
            {
                x = vec.x;
                y = vec.y;
                z = vec.z;
            }

            public Vector3 ToVector3()
            {
                return new Vector3((float)x, (float)y, (float)z);
            }
        }

        /// <summary>
        /// Pointer to a packed unmanaged array of SiImage_s plus its count, as built by GetPointer
        /// when images are saved.
        /// </summary>
        public struct imagearray_t
        {
            public IntPtr data;
            public uint count;

            public imagearray_t(IntPtr images, uint count)
            {
                data = images;
                this.count = count;
            }
        }

        #endregion

        #region Regiser functions

        /// <summary>
        /// Raised through MainThread.Invoke when the library reports a motion change via PutMotion.
        /// </summary>
        public static event CPUManager.PropertyChanged OnMotionChanged;

        /// <summary>
        /// True once NlCreate has written a nonzero handle; the public methods call LoadNavLib
        /// first while it is false.
        /// </summary>
        public static bool IsInitialized
        {
            get { return handle != 0ul; }
        }

        /// <summary>
        /// A Model component exists and reports its data loaded; mouse handling and model queries
        /// are skipped until then.
        /// </summary>
        static bool IsModelReady
        {
            get
            {
                return m_model != null && m_model.IsModelLoaded;
            }
        }

        /// <summary>
        /// Reports the scene frame as identity times the z flip, so the library sees a right-handed
        /// frame with no extra transform; it answers even when navigation is inactive.
        /// </summary>
        public static int GetCoordinateSystem(UInt64 param, string property, ref value_t value)
        {
            Log("GetCoordinateSystem");
            value.u.matrix = new matrix_t(matrixCoordSystem * lh_to_rh_affine);
            value.type = propertyType_e.matrix_type;
            return S_OK;
        }

        /// <summary>
        /// Front view is the identity orientation, returned whatever NLSettings.IsActive says.
        /// </summary>
        public static int GetFrontView(UInt64 param, string property, ref value_t value)
        {
            Log("GetFrontView");
            value.u.matrix = new matrix_t(Matrix4x4.identity);
            value.type = propertyType_e.matrix_type;
            return S_OK;
        }

        /// <summary>
        /// A nonzero flag means motion; the handler gets the property name, the flag and a CPU flag
        /// and is run through MainThread.Invoke.
        /// </summary>
        public static int PutMotion(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutMotion");
                bool isMotion = Convert.ToBoolean(value.u.b);
                if (OnMotionChanged != null)
                {
                    MainThread.Invoke(() => OnMotionChanged("motion", isMotion, CPU_Flags.FPS));
                }
                return S_OK;
            }
            return 5;// Not supported
        }

        public static int GetFrustum(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetFrustum");
                // tg is half the near-plane height: near 1 and fov 60 give tan 30° ≈ 0.577, so top
                // is 0.577 and bottom -0.577; with aspect 1.778, left and right are ∓1.026.
                float tg = camNearPlane * Mathf.Tan(camFov * 0.5f * Mathf.Deg2Rad);
                value.u.frustum.left = -tg * camAspect;
                value.u.frustum.right = tg * camAspect;

                value.u.frustum.top = tg;
                value.u.frustum.bottom = -tg;

                value.u.frustum.nearVal = camNearPlane;
                value.u.frustum.farVal = camFarPlane;
                value.type = propertyType_e.frustum_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// Sends camera-to-world in the right-handed frame: the inverse of the cached
        /// world-to-camera snapshot, z flipped, then transposed so the element order matches what
        /// PutCameraMatrix reads back.
        /// </summary>
        public static int GetCameraMatrix(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetCameraMatrix\n" + matrixCamera);
                value.u.matrix = new matrix_t((matrixCamera.inverse * lh_to_rh_affine).transpose);
                value.type = propertyType_e.matrix_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        public static int PutCameraMatrix(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                // The incoming matrix_t is read column by column into Unity rows, which undoes the
                // transpose done in GetCameraMatrix.
                Matrix4x4 m = new Matrix4x4();
                m.SetRow(0, new Vector4((float)value.u.matrix.m00, (float)value.u.matrix.m10, (float)value.u.matrix.m20, (float)value.u.matrix.m30));
                m.SetRow(1, new Vector4((float)value.u.matrix.m01, (float)value.u.matrix.m11, (float)value.u.matrix.m21, (float)value.u.matrix.m31));
                m.SetRow(2, new Vector4((float)value.u.matrix.m02, (float)value.u.matrix.m12, (float)value.u.matrix.m22, (float)value.u.matrix.m32));
                m.SetRow(3, new Vector4((float)value.u.matrix.m03, (float)value.u.matrix.m13, (float)value.u.matrix.m23, (float)value.u.matrix.m33));

                // An all-zero matrix cannot be inverted, so it is ignored and the not-supported
                // code is returned.
                if (!m.Equals(Matrix4x4.zero))
                {
                    lock (matrixLock)
                    {
                        // Flips z back and inverts to get Unity's world-to-camera; the camera is
                        // only updated later by ChangeCameraMatrix on the Unity thread when it
                        // sees the flag set here.
                        matrix = (m * lh_to_rh_affine).inverse;

                        Log("PutCameraMatrix\n" + matrix);

                        changeCameraMatrix = true;
                    }
                    return S_OK;
                }
            }
            return 5;// Not supported
        }

        /// <summary>
        /// Reads the camera's orthographic size on the Unity thread, waiting up to the timeout,
        /// then reports a camera-space box: x spans size times aspect each side, y spans size, and
        /// z runs from -far to -near.
        /// </summary>
        public static int GetViewExtents(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetViewExtents");
                AddTask(() =>
                {
                    camOrthographicSize = m_cam.orthographicSize;
                }, true);
                // With size 5 and aspect 2, x runs from -10 to 10 and y from -5 to 5; if the task
                // has not finished within the wait, the previous cached size is used.
                value.u.box.min_x = -camOrthographicSize * camAspect;
                value.u.box.min_y = -camOrthographicSize;
                value.u.box.min_z = -camFarPlane;
                value.u.box.max_x = camOrthographicSize * camAspect;
                value.u.box.max_y = camOrthographicSize;
                value.u.box.max_z = -camNearPlane;
                value.type = propertyType_e.box_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// Only the box height matters: min_y -5 and max_y 5 give an orthographic size of 5. The
        /// cache updates at once, and the camera assignment is queued without waiting.
        /// </summary>
        public static int PutViewExtents(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutViewExtents");
                camOrthographicSize = (float)(value.u.box.max_y - value.u.box.min_y) / 2f;
                AddTask(() =>
                {
                    m_cam.orthographicSize = camOrthographicSize;
                });
                return S_OK;
            }
            return 5;// Not supported
        }

        /// <summary>
        /// Unity keeps the vertical field of view in degrees and the library gets radians, so 60°
        /// is sent as about 1.047.
        /// </summary>
        public static int GetFov(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetFov");
                value.u.d = camFov * Mathf.Deg2Rad;
                value.type = propertyType_e.double_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// Converts back to degrees and caches the value before queueing the camera update, so a
        /// GetFov or GetFrustum that arrives before the next frame already sees it.
        /// </summary>
        public static int PutFov(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutFov");
                camFov = (float)(value.u.d * Mathf.Rad2Deg);
                AddTask(() =>
                {
                    m_cam.fieldOfView = camFov;
                });
                return S_OK;
            }
            return 5;// Not supported
        }

        /// <summary>
        /// Projection mode comes from NLSettings, not from the camera; ChangeProjection keeps the
        /// camera in step with it.
        /// </summary>
        public static int GetPerspective(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetPerspective");
                value.u.b = NLSettings.IsPerspective ? TRUE : FALSE;
                value.type = propertyType_e.bool_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// Queues CalcTarget and waits, then reports the world point at the view center on the near
        /// plane.
        /// </summary>
        public static int GetTarget(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetTarget");
                AddTask(CalcTarget, true);
                value.u.position = new position_t(target);
                value.type = propertyType_e.position_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// The construction plane is reported as fixed values: a zero normal and d of 1.
        /// </summary>
        public static int GetPlane(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetPlane");
                value.u.plane.x = 0d;
                value.u.plane.y = 0d;
                value.u.plane.z = 0d;
                value.u.plane.d = 1d;
                value.type = propertyType_e.plane_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// The cursor's world point needs Input and the camera, so it is computed on the Unity
        /// thread while this caller waits up to the timeout.
        /// </summary>
        public static int GetPointerPosition(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetPointerPosition");
                AddTask(CalcCursorWorldPosition, true);
                value.u.position = new position_t(cursorWorldPosition);
                value.type = propertyType_e.position_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// Reports the cached pivot directly, with no queued task.
        /// </summary>
        public static int GetPivotPosition(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetPivotPosition");
                value.u.position = new position_t(pivotPosition);
                value.type = propertyType_e.position_type;
                return S_OK;
            }
            return 96; // Included but inactive
        }

        /// <summary>
        /// Only stores the point; SetPivot moves the marker on the next frame, and a later
        /// middle-button press replaces the value through CalcRotationCenter.
        /// </summary>
        public static int PutPivotPosition(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutPivotPosition");
                pivotPosition = value.u.position.ToVector3();
                return S_OK;
            }
            return 5;// Not supported
        }

        /// <summary>
        /// Any nonzero value shows the marker.
        /// </summary>
        public static int PutPivotVisible(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutPivotVisible");
                pivotVisible = value.u.b == 0 ? false : true;
                return S_OK;
            }
            return 5; // Not supported
        }

        public static int PutHitLookFrom(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutHitLookfrom");
                hitLookFrom = value.u.position.ToVector3();
                return S_OK;
            }
            return 5; // Not supported
        }

        /// <summary>
        /// HitRay scales this vector by the cast offsets, so its length changes where each cast
        /// starts.
        /// </summary>
        public static int PutHitDirection(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutHitDirection");
                hitDirection = value.u.vector.ToVector3();
                return S_OK;
            }
            return 5; // Not supported
        }

        /// <summary>
        /// Narrowed from double to float; HitRay uses it as the side of the first box.
        /// </summary>
        public static int PutHitAperture(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutHitAperture");
                hitAperture = (float)value.u.d;
                return S_OK;
            }
            return 5; // Not supported
        }

        /// <summary>
        /// Runs HitRay on the Unity thread and waits; a miss leaves hitLookingAt null, and the
        /// inactive code is returned instead of a position.
        /// </summary>
        public static int GetHitLookAt(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetHitLookat");
                AddTask(HitRay, true);
                if (hitLookingAt != null)
                {
                    value.u.position = new position_t(hitLookingAt.Value);
                    value.type = propertyType_e.position_type;
                    return S_OK;
                }
            }
            return 96; // Included but inactive
        }

        public static int GetHitSelectionOnly(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetHitSelection");
                value.u.b = isHitSelectionOnly ? TRUE : FALSE;
                value.type = propertyType_e.bool_type;
                return S_OK;
            }
            return 5; // Not supported
        }

        public static int PutHitSelectionOnly(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutHitSelection");
                isHitSelectionOnly = value.u.b == 0 ? false : true;
                return S_OK;
            }
            return 5; // Not supported
        }

        /// <summary>
        /// Reports true when nothing is selected, reading the set directly from the calling thread.
        /// </summary>
        public static int GetSelectionEmpty(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetSelectionEmpty");
                value.u.b = selectedObjects.Count == 0 ? TRUE : FALSE;
                value.type = propertyType_e.bool_type;
                return S_OK;
            }
            return 5;// Not supported
        }

        /// <summary>
        /// Bounds are computed only when something is selected, because CalcSelectionBounds starts
        /// from the first element; an empty selection returns the not-supported code.
        /// </summary>
        public static int GetSelectionExtents(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("GetSelectionExtents");
                if (selectedObjects.Count > 0)
                {
                    AddTask(CalcSelectionBounds, true);
                    value.u.box.min_x = selectionBoundsMin.x;
                    value.u.box.min_y = selectionBoundsMin.y;
                    value.u.box.min_z = selectionBoundsMin.z;
                    value.u.box.max_x = selectionBoundsMax.x;
                    value.u.box.max_y = selectionBoundsMax.y;
                    value.u.box.max_z = selectionBoundsMax.z;
                    value.type = propertyType_e.box_type;
                    return S_OK;
                }
            }
            return 5; // Not supported
        }

        /// <summary>
        /// Needs a loaded model as well as active navigation, and reports the bounds held by the
        /// Model component.
        /// </summary>
        public static int GetModelExtents(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive && IsModelReady)
            {
                Log("GetModelExtents");
                value.u.box.min_x = m_model.minBounds.x;
                value.u.box.min_y = m_model.minBounds.y;
                value.u.box.min_z = m_model.minBounds.z;
                value.u.box.max_x = m_model.maxBounds.x;
                value.u.box.max_y = m_model.maxBounds.y;
                value.u.box.max_z = m_model.maxBounds.z;
                value.type = propertyType_e.box_type;
                return S_OK;
            }
            return 5;// Not supported
        }

        /// <summary>
        /// Accepts extents from the library without storing them and returns success either way.
        /// </summary>
        public static int PutModelExtents(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutModelExtents");
            }
            return S_OK;
        }

        /// <summary>
        /// Runs whatever NLSettings.IsActive says. The id arrives as a pointer plus a length that
        /// counts the terminator, so length - 1 characters are read: length 5 gives a
        /// four-character id. Known ids are queued without waiting; unknown ids and zero length are
        /// dropped, and success is returned in every case.
        /// </summary>
        public static int PutCommandsActive(UInt64 param, string property, ref value_t value)
        {
            if (m_commands != null && value.u.s.length > 0)
            {
                string s = Marshal.PtrToStringAnsi(value.u.s.p, value.u.s.length - 1);
                Log("PutCommandsActive " + s);
                if (m_commands.ContainsKey(s))
                {
                    AddTask(m_commands[s]);
                }
            }
            return S_OK;
        }

        /// <summary>
        /// Key releases are only logged; success is always returned.
        /// </summary>
        public static int PutKeyRelease(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutKeyRelease");
            }
            return S_OK;
        }

        /// <summary>
        /// Key presses are only logged; success is always returned.
        /// </summary>
        public static int PutKeyPress(UInt64 param, string property, ref value_t value)
        {
            if (NLSettings.IsActive)
            {
                Log("PutKeyPress");
            }
            return S_OK;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Opens the session on first use, then hands the library the caller's pointer to an action
        /// tree; this method does not free it.
        /// </summary>
        public static bool SaveActionsTo3Dxware(IntPtr actionTree)
        {
            if (!IsInitialized)
            {
                LoadNavLib();
            }
            value_t value = new value_t();
            value.type = propertyType_e.actionnodeptr_type;
            value.u.pnode = actionTree;
            int result = NlWriteValue(handle, "commands.tree", ref value);
            Log(("Set commands, NlWriteValue returns " + result));
            return result == S_OK;
        }

        /// <summary>
        /// A null or empty list returns true without calling the library, which also keeps
        /// GetPointer from throwing. Otherwise the images are packed into one unmanaged block,
        /// written, and the block is freed right after the write returns.
        /// </summary>
        public static bool SaveImagesTo3Dxware(List<SiImage_s> images)
        {
            if (!IsInitialized)
            {
                LoadNavLib();
            }
            if (images == null || images.Count == 0)
            {
                Log("Images array is empty, do not save images to obviRoWare");
                return true;
            }
            IntPtr ptr = GetPointer(images);
            imagearray_t imageArray = new imagearray_t(ptr, (uint)images.Count);
            value_t value = new value_t();
            value.type = propertyType_e.imagearray_type;
            value.u.imagearray = imageArray;
            int result = NlWriteValue(handle, "images", ref value);
            Log(("Set images array, NlWriteValue returns " + result));
            Marshal.FreeHGlobal(ptr);
            return result == S_OK;
        }

        /// <summary>
        /// The id is copied to unmanaged memory and freed when the using block ends, after
        /// NlWriteValue has returned; the result is only logged.
        /// </summary>
        public static void ActivateCommandsSet(string actionSetId)
        {
            if (!IsInitialized)
            {
                LoadNavLib();
            }
            using (string_t option = new string_t(actionSetId))
            {
                value_t value = new value_t();
                value.type = propertyType_e.string_type;
                value.u.s = option;
                int result = NlWriteValue(handle, "commands.activeSet", ref value);
                Log(("Set active commands set " + actionSetId + ", NlWriteValue returns " + result));
            }
        }

        /// <summary>
        /// Replaces the command map as a whole; null makes PutCommandsActive skip every lookup.
        /// </summary>
        public static void SetActionCommands(IDictionary<string, Action> commands)
        {
            m_commands = commands;
            Log("Set " + (m_commands != null ? m_commands.Count.ToString() : "none") + " action commands to NavLib");
        }

        /// <summary>
        /// Switches the camera to match NLSettings.IsPerspective and carries the apparent size
        /// across. Going to perspective, the view translation keeps its direction and is rescaled
        /// to size / tan(fov/2), so size 5 and fov 60 give 5 / 0.577 ≈ 8.66. Going to orthographic,
        /// size becomes tan(fov/2) times the model distance, with a floor of 0.1.
        /// </summary>
        public static void ChangeProjection()
        {
            if (!NLSettings.IsActive || !IsModelReady)
            {
                return;
            }
            m_cam.orthographic = !NLSettings.IsPerspective;
            if (NLSettings.IsPerspective)
            {
                float length = camOrthographicSize / Mathf.Tan(camFov * 0.5f * Mathf.Deg2Rad);
                // Column 3 holds the translation; w is saved and cleared so only xyz is normalized
                // and scaled, then it is restored.
                Vector4 vector = m_cam.worldToCameraMatrix.GetColumn(3);
                float w = vector.w;
                vector.w = 0;
                vector.Normalize();
                vector *= length;
                vector.w = w;
                // Writes into the shared matrix, so later mouse and library updates continue from
                // this view.
                matrix.SetColumn(3, vector);
                m_cam.worldToCameraMatrix = matrix;
            }
            else
            {
                float dist = GetDistanceFromCameraToModel();
                camOrthographicSize = Mathf.Tan(camFov * 0.5f * Mathf.Deg2Rad) * dist;
                camOrthographicSize = Mathf.Max(camOrthographicSize, 0.1f);
                m_cam.orthographicSize = camOrthographicSize;
            }
        }

        /// <summary>
        /// Rebuilds the selection from every Renderer under the model, tinting each one when
        /// selection color is on.
        /// </summary>
        public static void SelectAll()
        {
            if (!NLSettings.IsActive || !IsModelReady)
            {
                return;
            }
            ClearSelection();
            Renderer[] renderers = m_model.gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in renderers)
            {
                SelectedObject so = new SelectedObject(r.gameObject);
                if (NLSettings.UseSelectionColor)
                {
                    so.SetSelectionColor();
                }
                selectedObjects.Add(so);
            }
        }

        /// <summary>
        /// Restores original colors before clearing, so no object stays tinted after it leaves the
        /// selection.
        /// </summary>
        public static void ClearSelection()
        {
            if (!NLSettings.IsActive || !IsModelReady)
            {
                return;
            }
            if (NLSettings.UseSelectionColor)
            {
                foreach (SelectedObject so in selectedObjects)
                {
                    so.ResetColor();
                }
            }
            selectedObjects.Clear();
        }

        /// <summary>
        /// A null GameObject leaves the current model unchanged; an existing Model component is
        /// reused and bounds is then ignored, so only a newly added component receives it.
        /// </summary>
        public static void SetModelToGameObject(GameObject modelGO, Bounds? bounds = null)
        {
            if (modelGO != null)
            {
                m_model = modelGO.GetComponent<Model>();
                if (m_model == null)
                {
                    m_model = modelGO.AddComponent<Model>();
                    if (bounds != null)
                    {
                        m_model.SetBounds(bounds.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The sky object is turned with the camera orientation in OnModelLoaded,
        /// ChangeCameraMatrix and orbit.
        /// </summary>
        public static void SetSkyObject(GameObject sky)
        {
            m_sky = sky;
        }

        #endregion

        #region Core Methods

        /// <summary>
        /// Returns early once a handle exists. Otherwise it fills the two constant matrices, builds
        /// the capability table and opens a multi-threaded session; the result code is only logged,
        /// and while the handle stays zero the next public call tries again.
        /// </summary>
        public static void LoadNavLib()
        {
            if (IsInitialized)
            {
                return;
            }
            //            1 0 0 0                     
            //            0 1 0 0                     
            //            0 0 1 0      This identity matrix is used here to
            //            0 0 0 1      express that we don't use a reference frame
            matrixCoordSystem.SetRow(0, new Vector4(1f, 0f, 0f, 0f));
            matrixCoordSystem.SetRow(1, new Vector4(0f, 1f, 0f, 0f));
            matrixCoordSystem.SetRow(2, new Vector4(0f, 0f, 1f, 0f));
            matrixCoordSystem.SetRow(3, new Vector4(0f, 0f, 0f, 1f));

            //            1  0  0  0               RH : Right Handed Frame
            //            0  1  0  0
            //            0  0 -1  0   // transform between LH and RH
            //            0  0  0  1
            lh_to_rh_affine.SetRow(0, new Vector4(1f, 0f, 0f, 0f));
            lh_to_rh_affine.SetRow(1, new Vector4(0f, 1f, 0f, 0f));
            lh_to_rh_affine.SetRow(2, new Vector4(0f, 0f, -1f, 0f));
            lh_to_rh_affine.SetRow(3, new Vector4(0f, 0f, 0f, 1f));

            // Each row names a property and the callbacks that read and write it; a null in either
            // column means that direction is not offered.
            capability_t[] cabilities = m_capabilities = new capability_t[]
                    {
                      new capability_t("coordinateSystem",              GetCoordinateSystem,    null),
                      new capability_t("motion",                        null,                   PutMotion),
                      new capability_t("view.frustum",                  GetFrustum,             null),
                      new capability_t("view.affine",                   GetCameraMatrix,        PutCameraMatrix),
                      new capability_t("view.extents",                  GetViewExtents,         PutViewExtents),
                      new capability_t("view.fov",                      GetFov,                 PutFov),
                      new capability_t("view.perspective",              GetPerspective,         null),
                      new capability_t("view.target",                   GetTarget,              null),
                      new capability_t("view.constructionPlane",        GetPlane,               null),
                      new capability_t("views.front",                   GetFrontView,           null),
                      new capability_t("pointer.position",              GetPointerPosition,     null),
                      new capability_t("pivot.position",                GetPivotPosition,       PutPivotPosition),
                      new capability_t("pivot.visible",                 null,                   PutPivotVisible),
                      new capability_t("hit.lookfrom",                  null,                   PutHitLookFrom),
                      new capability_t("hit.direction",                 null,                   PutHitDirection),
                      new capability_t("hit.aperture",                  null,                   PutHitAperture),
                      new capability_t("hit.lookat",                    GetHitLookAt,           null),
                      new capability_t("hit.selectionOnly",             GetHitSelectionOnly,    PutHitSelectionOnly),
                      new capability_t("selection.empty",               GetSelectionEmpty,      null),
                      new capability_t("selection.extents",             GetSelectionExtents,    null),
                      new capability_t("model.extents",                 GetModelExtents,        PutModelExtents),
                      new capability_t("commands.activeCommand",        null,                   PutCommandsActive),
                      new capability_t("events.keyPress",               null,                   PutKeyPress),
                      new capability_t("events.keyRelease",             null,                   PutKeyRelease)
                    };

            bool multi = true; /* using multiple threads allows querying value of properties. */
            nlCreateOptions_t options = new nlCreateOptions_t(multi, nlOptions_t.none);

            // The program name from NLSettings is passed as the session name, together with the
            // table and its length.
            int err_code = NlCreate(ref handle, NLSettings.ProgramName, cabilities, (uint)cabilities.Length, ref options);

            Log("NlCreate returns " + err_code);
            Log("Handle is " + handle);
        }

        /// <summary>
        /// This method is called once when application starts
        /// </summary>
        void Start()
        {
            // Copies the inspector references into the statics, adding a Model if none exists and
            // falling back to Camera.main. The session itself is opened later, by LoadNavLib.
            if (modelGameObject != null)
            {
                m_model = modelGameObject.GetComponent<Model>();
                if (m_model == null)
                {
                    m_model = modelGameObject.AddComponent<Model>();
                }
            }
            m_light = lightGameObject;
            m_pivot = pivotGameObject;
            m_sky = skyGameObject;

            if (cameraGameObject != null)
            {
                m_cam = cameraGameObject.GetComponent<Camera>();
            }

            if (m_cam == null)
            {
                m_cam = Camera.main;
            }

            // Cached once for the callbacks; a null camera throws here, so a main camera must
            // exist when no camera object is assigned.
            camNearPlane = m_cam.nearClipPlane;
            camFarPlane = m_cam.farClipPlane;
            camFov = m_cam.fieldOfView;
            camAspect = m_cam.aspect;
            camOrthographicSize = m_cam.orthographicSize;
        }

        /// <summary>
        /// This method is called once per frame
        /// </summary>
        void LateUpdate()
        {
            // The pivot marker and queued tasks are handled first and unconditionally, so
            // callbacks waiting in AddTask are released even while navigation is inactive or no
            // model is loaded.
            SetPivot();
            PerformMouseTasks();
            if (!NLSettings.IsActive || !IsModelReady)
            {
                return;
            }
            // A matrix from the library is applied before mouse handling, so zoom, pan and orbit
            // build on the newest view in matrix.
            ChangeCameraMatrix();

            CheckSelection();
            ZoomVia2DMouse();
            PanAndRotateVia2DMouse();
        }

        /// <summary>
        /// Subscribes while the component is enabled, so every newly loaded model resets the view
        /// through OnModelLoaded.
        /// </summary>
        void OnEnable()
        {
            Model.OnLoaded += OnModelLoaded;
        }

        void OnDisable()
        {
            Model.OnLoaded -= OnModelLoaded;
        }

        /// <summary>
        /// Closes the session if one exists, pauses 50 ms, then ends the process itself.
        /// </summary>
        void OnApplicationQuit()
        {
            if (IsInitialized)
            {
                Log("NlClose returns " + NlClose(handle));
            }
            Thread.Sleep(50);
            Process process = Process.GetCurrentProcess();
            process.Kill();
        }

        /// <summary>
        /// Places the camera on the -z axis at the model's preferred distance with no rotation, and
        /// copies that view into matrix and matrixCamera. It also aligns light and sky, centers the
        /// pivot on the model bounds, clears the selection and pushes the bounds to the library as
        /// model.extents.
        /// </summary>
        static void OnModelLoaded()
        {
            m_cam.ResetWorldToCameraMatrix();
            m_cam.transform.rotation = new Quaternion();
            m_cam.transform.position = new Vector3(0f, 0f, -m_model.DistanceToCamera);
            matrix = m_cam.worldToCameraMatrix;
            if (m_light != null)
            {
                m_light.transform.localEulerAngles = GetRotation(m_cam.worldToCameraMatrix);
            }
            if (m_sky != null)
            {
                m_sky.transform.localEulerAngles = GetRotation(m_cam.worldToCameraMatrix);
            }
            matrixCamera = m_cam.worldToCameraMatrix;

            SetShaderViewVector();

            // Bounds center: min (0, 0, 0) and max (2, 4, 6) give (1, 2, 3).
            pivotPosition = (m_model.maxBounds + m_model.minBounds) / 2f;

            if (m_cam == null)
            {
                m_cam = Camera.main;
            }

            selectedObjects.Clear();

            // The library gets the new extents right away, without waiting for a GetModelExtents
            // call.
            value_t value = new value_t();
            value.u.box.min_x = m_model.minBounds.x;
            value.u.box.min_y = m_model.minBounds.y;
            value.u.box.min_z = m_model.minBounds.z;
            value.u.box.max_x = m_model.maxBounds.x;
            value.u.box.max_y = m_model.maxBounds.y;
            value.u.box.max_z = m_model.maxBounds.z;
            value.type = propertyType_e.box_type;

            int result = NlWriteValue(handle, "model.extents", ref value);

            Log(("Set model.extents , NlWriteValue returns " + result));
            Log("OnModelLoaded completed");
        }

        /// <summary>
        /// Add a task that should be perfomed by mouse handler method in the Unity thread.
        /// </summary>
        /// <param name="action">A mouse callback method.</param>
        /// <param name="waitOne">True if the caller should wait until a task is completed in the Unity thread.</param>
        static void AddTask(Action action, bool waitOne = false)
        {
            // The task becomes visible to PerformMouseTasks once the lock is released; with
            // waitOne the caller blocks on IsFinished for at most taskWaitTimeout ms. Waiting on
            // the Unity thread itself would stall until the timeout, because the queue is drained
            // only in LateUpdate.
            IMouseTask task = new MouseTask(action);
            lock (mouseTasks)
            {
                mouseTasks.Add(task);
            }

            if (waitOne) // Wait until a task is completed in the Unity thread.
            {
                task.IsFinished.WaitOne(taskWaitTimeout);
            }
        }

        /// <summary>
        /// Perform tasks from Navigation Library in the main thread
        /// </summary>
        static void PerformMouseTasks()
        {
            // Runs and signals each queued task while holding the list lock, then empties the
            // list, so callbacks trying to enqueue meanwhile block until it finishes. A task with
            // no action is dropped without a signal, and its waiter returns only at the timeout.
            lock (mouseTasks)
            {
                foreach (IMouseTask task in mouseTasks)
                {
                    if (task.MouseAction != null)
                    {
                        task.MouseAction();
                        task.IsFinished.Set();
                    }
                }
                mouseTasks.Clear();
            }
        }

        /// <summary>
        /// Shows the pivot marker while the library asks for it or an orbit drag is under way,
        /// placing it at the screen coordinates from WorldToScreenPoint; with navigation inactive,
        /// the marker is hidden.
        /// </summary>
        static void SetPivot()
        {
            if (m_pivot != null)
            {
                if (NLSettings.IsActive)
                {
                    m_pivot.SetActive(pivotVisible || isRotating);
                    if (pivotVisible || isRotating)
                    {
                        Vector3 v = m_cam.WorldToScreenPoint(pivotPosition);
                        m_pivot.transform.position = v;
                    }
                }
                else if (m_pivot.activeSelf)
                {
                    m_pivot.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Applies a pending library matrix under the lock, turns light and sky to the new
        /// orientation, updates the shader view vector and clears the flag. Whether or not anything
        /// was pending, matrixCamera is refreshed from the camera, so GetCameraMatrix also sees
        /// mouse-driven changes.
        /// </summary>
        static void ChangeCameraMatrix()
        {
            if (changeCameraMatrix)
            {
                lock (matrixLock)
                {
                    m_cam.worldToCameraMatrix = matrix;
                    if (m_light != null)
                    {
                        m_light.transform.localEulerAngles = GetRotation(m_cam.worldToCameraMatrix);
                    }
                    if (m_sky != null)
                    {
                        m_sky.transform.localEulerAngles = GetRotation(m_cam.worldToCameraMatrix);
                    }
                    Log("Camera matrix set to\n" + matrix);
                    SetShaderViewVector();
                    changeCameraMatrix = false;
                }
            }
            if (m_cam != null)
            {
                matrixCamera = m_cam.worldToCameraMatrix;
            }
        }

        /// <summary>
        /// Left-click selection: a click over UI is ignored. Without Ctrl the selection is cleared
        /// first and the hit object is added; with Ctrl a hit object that is already selected is
        /// removed and any other is added.
        /// </summary>
        static void CheckSelection()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    return; // GUI was pressed, do not process further.
                }
                bool isControl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
                if (!isControl)
                {
                    if (NLSettings.UseSelectionColor)
                    {
                        foreach (SelectedObject so in selectedObjects)
                        {
                            so.ResetColor();
                        }
                    }
                    selectedObjects.Clear();
                }

                RaycastHit hit;
                Ray ray = m_cam.ScreenPointToRay(Input.mousePosition);
                // An orthographic ray is rebuilt with the view's central direction and an origin
                // at the cursor on the near plane.
                if (!NLSettings.IsPerspective) // For orthographic camera we have to calculate a ray ourselves
                {
                    ray.direction = m_cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, camNearPlane)).direction;
                    ray.origin = m_cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, camNearPlane));
                }

                // Only colliders are hit, so objects without one cannot be selected by clicking.
                if (Physics.Raycast(ray, out hit))
                {
                    SelectedObject so = null;
                    if (isControl)
                    {
                        // With Ctrl, the first selected entry whose name equals the hit object's
                        // name is taken as the match and removed, which toggles it off.
                        string name = hit.transform.gameObject.name;
                        foreach (SelectedObject o in selectedObjects)
                        {
                            if (o.name.Equals(name))
                            {
                                so = o;
                                break;
                            }
                        }
                        if (so != null)
                        {
                            if (NLSettings.UseSelectionColor)
                            {
                                so.ResetColor();
                            }
                            selectedObjects.Remove(so);
                        }
                    }
                    if (so == null)
                    {
                        so = new SelectedObject(hit.transform.gameObject);
                        if (NLSettings.UseSelectionColor)
                        {
                            so.SetSelectionColor();
                        }
                        selectedObjects.Add(so);
                    }
                }
            }
        }

        /// <summary>
        /// Scrolling moves the camera along the view translation in perspective, or shrinks the
        /// orthographic size, both scaled by the model distance. For example, distance 10 and
        /// scroll 0.1 give a new distance of 9, never below a third of the model's preferred
        /// distance.
        /// </summary>
        static void ZoomVia2DMouse()
        {
            // Move camera closer or further
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            if (Mathf.Abs(scroll) > float.Epsilon)
            {
                float dist = GetDistanceFromCameraToModel();
                float backLimit = m_model.DistanceToCamera / 3f; // to avoid getting behind the model
                if (NLSettings.IsPerspective)
                {
                    Vector4 vector = m_cam.worldToCameraMatrix.GetColumn(3);
                    float w = vector.w;
                    vector.w = 0;
                    vector.Normalize();
                    vector *= Mathf.Max(dist - scroll * dist, backLimit);
                    vector.w = w;
                    matrix.SetColumn(3, vector);
                    m_cam.worldToCameraMatrix = matrix;
                }
                else
                {
                    // With fov 60 the factor is 0.577, so distance 10 and scroll 0.1 shrink the
                    // size by 0.577, with a floor of the back limit times that factor.
                    float fov = Mathf.Tan(camFov * 0.5f * Mathf.Deg2Rad);
                    camOrthographicSize -= scroll * dist * fov;
                    camOrthographicSize = Mathf.Max(camOrthographicSize, backLimit * fov);
                    m_cam.orthographicSize = camOrthographicSize;
                }
            }
        }

        /// <summary>
        /// A middle-button press picks a rotation center; while the button is held, the viewport
        /// movement since the last frame pans with Shift and orbits otherwise. lastMousePosition is
        /// updated every frame, pressed or not, so the first drag frame measures from the previous
        /// frame.
        /// </summary>
        static void PanAndRotateVia2DMouse()
        {
            if (Input.GetMouseButtonDown(2))
            {
                CalcRotationCenter();
            }

            if (Input.GetMouseButton(2))
            {
                // Camera right and up are read from the camera-to-world matrix after the z flip.
                Matrix4x4 m_c2w = m_cam.cameraToWorldMatrix * lh_to_rh_affine;
                Vector3 right = m_c2w.GetColumn(0);
                Vector3 up = m_c2w.GetColumn(1);
                Vector3 curr_pos = m_cam.ScreenToViewportPoint(Input.mousePosition);
                Vector3 prev_pos = m_cam.ScreenToViewportPoint(lastMousePosition);
                Vector3 diff = curr_pos - prev_pos;
                lock (matrixLock)
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    {
                        Log("Shift MMB");
                        float dist = GetDistanceFromCameraToModel();
                        Vector4 vector = m_cam.worldToCameraMatrix.GetColumn(3);
                        // Pan moves the view translation by the viewport delta times the model
                        // distance, with y divided by aspect; distance 10 and a delta of 0.05
                        // shift x by 0.5.
                        vector.x += diff.x * dist;
                        vector.y += diff.y * dist / camAspect;
                        matrix.SetColumn(3, vector);
                        m_cam.worldToCameraMatrix = matrix;
                        // We need to update a pivot position so that the next mouse rotation will be applied in the correct direction
                        pivotPosition = m_model.transform.position;
                    }
                    else
                    {
                        Log("MMB");
                        Vector4 temp = pivotPosition;
                        temp.w = 1;
                        // Angles are viewport deltas times 2, in radians, so dragging across the
                        // full viewport width turns 2 rad, about 115°. Vertical drags turn about
                        // right, horizontal ones about up.
                        Matrix4x4 xm = GetRotationMatrix(right, -diff.y * 2);
                        Matrix4x4 ym = GetRotationMatrix(up, diff.x * 2);
                        Matrix4x4 zm = Matrix4x4.identity;
                        zm.SetColumn(3, temp);
                        // Wrapping the rotation between the translation to the pivot and its
                        // inverse makes it turn around pivotPosition instead of the origin; the
                        // product is applied on the right of the world-to-camera matrix.
                        matrix *= zm * ym * xm * zm.inverse;
                        m_cam.worldToCameraMatrix = matrix;
                        SetShaderViewVector();
                        if (m_light != null)
                        {
                            m_light.transform.localEulerAngles = GetRotation(m_cam.worldToCameraMatrix);
                        }
                        if (m_sky != null)
                        {
                            m_sky.transform.localEulerAngles = GetRotation(m_cam.worldToCameraMatrix);
                        }
                        isRotating = true;
                    }
                    // Keeps the snapshot in step, so the library sees a mouse change without
                    // waiting a frame.
                    matrixCamera = matrix;
                }
            }
            else
            {
                isRotating = false;
            }
            lastMousePosition = Input.mousePosition;
        }

        #endregion

        #region Static Helper Methods

        /// <summary>
        /// All diagnostics go through here and are dropped unless NLSettings.WriteLog is on.
        /// </summary>
        static void Log(string message)
        {
            if (NLSettings.WriteLog)
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// Simple distance between a camera and the model's center. 
        /// </summary>
        static float GetDistanceFromCameraToModel()
        {
            // Measures from Model.startPosition to the translation column of the world-to-camera
            // matrix.
            Vector3 cameraPosition = m_cam.worldToCameraMatrix.GetColumn(3);
            return Vector3.Distance(Model.startPosition, cameraPosition);
        }

        /// <summary>
        /// Converts a left-handed world-to-camera matrix into right-handed Euler angles in degrees.
        /// </summary>
        static Vector3 GetRotation(Matrix4x4 source)
        {
            // Left to Right Handed transform
            source *= lh_to_rh_affine;

            // x is asin(m21). When x lies strictly between -90° and 90°, z and y come from atan2
            // of terms in the first two columns; otherwise only z is set and y stays 0. The result
            // is in degrees.
            Vector3 euler_hpb = new Vector3();
            euler_hpb.x = Mathf.Asin(source.m21);
            if (euler_hpb.x < Mathf.PI / 2)
            {
                if (euler_hpb.x > -Mathf.PI / 2)
                {
                    euler_hpb.z = Mathf.Atan2(-source.m01, source.m11);
                    euler_hpb.y = Mathf.Atan2(-source.m20, source.m22);
                }
                else
                {
                    euler_hpb.z = -Mathf.Atan2(-source.m02, source.m00);
                }
            }
            else
            {
                euler_hpb.z = Mathf.Atan2(source.m02, source.m00);
            }
            return euler_hpb * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Returns a rotation matrix from a rotation direction axis and a rotation angle
        /// </summary>
        static Matrix4x4 GetRotationMatrix(Vector3 direction, float angle)
        {
            // Builds an axis-angle rotation in the upper 3x3 of an identity matrix, with diagonal
            // a²(1 - cos) + cos and sine terms off the diagonal; here c holds the sine and s the
            // cosine. The axis must be unit length for the result to be a pure rotation.
            Matrix4x4 m = Matrix4x4.identity;
            float c = Mathf.Sin(angle);
            float s = Mathf.Cos(angle);
            m.m00 = direction.x * direction.x * (1 - s) + s;
            m.m01 = direction.x * direction.y * (1 - s) + direction.z * c;
            m.m02 = direction.x * direction.z * (1 - s) - direction.y * c;
            m.m10 = direction.y * direction.x * (1 - s) - direction.z * c;
            m.m11 = direction.y * direction.y * (1 - s) + s;
            m.m12 = direction.y * direction.z * (1 - s) + direction.x * c;
            m.m20 = direction.z * direction.x * (1 - s) + direction.y * c;
            m.m21 = direction.z * direction.y * (1 - s) - direction.x * c;
            m.m22 = direction.z * direction.z * (1 - s) + s;
            return m;
        }

        /// <summary>
        /// Calculates a rotation center for a camera.
        /// </summary>
        static void CalcRotationCenter()
        {
            // A ray through the cursor picks the first collider point as the center; with no hit,
            // the model object's position is used.
            RaycastHit hit = new RaycastHit();
            Ray ray = m_cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                pivotPosition = hit.point;
            }
            else
            {
                // The center of the model's gameObject is used because the mesh itself can have another center.
                pivotPosition = m_model.transform.position;
            }
        }

        /// <summary>
        /// Performs a forward raycast to determine what is under the cursor.
        /// </summary>
        static void HitRay()
        {
            // Box-casts along hitDirection from hitLookFrom and keeps the nearest hit. The eight
            // bounds corners give the largest squared distance from the view translation, and that
            // distance divided by the near plane sets how many doubling casts are made.
            Vector3[] bounds = new Vector3[]
                { m_model.minBounds, 
                  m_model.maxBounds,
                  new Vector3(m_model.maxBounds.x, m_model.minBounds.y, m_model.minBounds.z),
                  new Vector3(m_model.minBounds.x, m_model.maxBounds.y, m_model.minBounds.z),
                  new Vector3(m_model.minBounds.x, m_model.minBounds.y, m_model.maxBounds.z),
                  new Vector3(m_model.minBounds.x, m_model.maxBounds.y, m_model.maxBounds.z),
                  new Vector3(m_model.maxBounds.x, m_model.minBounds.y, m_model.maxBounds.z),
                  new Vector3(m_model.maxBounds.x, m_model.maxBounds.y, m_model.minBounds.z)
                };
            float maxDist = Single.MinValue;
            Vector3 cameraPosition = m_cam.worldToCameraMatrix.GetColumn(3);
            foreach (Vector3 v in bounds)
            {
                float dist = (cameraPosition - v).sqrMagnitude;
                if (dist > maxDist)
                {
                    maxDist = dist;
                }
            }
            // Maximum distance in the box cast is the max distance from the camera to a vertex of the model's bounds.
            float maxHitLength = Mathf.Sqrt(maxDist) / camNearPlane;
            // A reach of 100 with near 1 gives log2(100) ≈ 6.6, so 7 perspective casts with boxes
            // scaled 1, 2, 4 up to 64; a reach of 0.5 gives zero casts and no hit. Orthographic
            // always uses one cast.
            int numCasts = NLSettings.IsPerspective ? (int)Mathf.Log(maxHitLength, 2f) + 1 : 1;
            Matrix4x4 m_c2w = m_cam.cameraToWorldMatrix * lh_to_rh_affine;
            // Orients the box along the hit direction, with the camera's right-handed up as its up
            // vector.
            Quaternion direction = Quaternion.LookRotation(hitDirection, m_c2w.GetColumn(1));
            hitLookingAt = null;
            float minDist = Single.MaxValue;
            RaycastHit hit = new RaycastHit();
            for (int i = 0; i < numCasts; i++)
            {
                // With aperture 0.5 and near 1, cast 0 has half-size 0.25 and starts 1.25 out, and
                // cast 1 has half-size 0.5 and starts 2.5 out. A hit wins if its distance plus
                // that start is the smallest so far.
                int aperturePrefix = (int)Mathf.Pow(2, i); // 1, 2, 4, 8, ...
                float sqrt = (hitAperture / 2) * aperturePrefix;
                float nearPlane = camNearPlane * aperturePrefix + sqrt;
                if (Physics.BoxCast(hitLookFrom + (hitDirection * nearPlane), Vector3.one * sqrt, hitDirection, out hit, direction)
                    && (hit.distance + nearPlane) < minDist)
                {
                    minDist = hit.distance + nearPlane;
                    hitLookingAt = hit.point;
                }
            }
        }

        /// <summary>
        /// Returns a world position of a mouse cursor.
        /// </summary>
        static void CalcCursorWorldPosition()
        {
            // Perspective uses the near plane as depth; orthographic uses the start position's
            // depth along the view's third column, negated.
            float depth = camNearPlane;
            if (!NLSettings.IsPerspective)
            {
                Vector3 forward = matrix.GetColumn(2);
                depth = -Vector3.Dot(forward, Model.startPosition);
            }
            cursorWorldPosition = m_cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth));
        }

        /// <summary>
        /// Returns an eye point without taking the model's position into account
        /// </summary>
        static void CalcTarget()
        {
            // The viewport center (0.5, 0.5) at near-plane depth is converted to world space on
            // the Unity thread.
            float depth = camNearPlane;
            target = m_cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, depth));
        }

        /// <summary>
        /// Returns a minimum and a maximum bounds of the selection
        /// </summary>
        static void CalcSelectionBounds()
        {
            // Copies the set to an array so the first element can seed the bounds, which needs at
            // least one selected object; GetSelectionExtents checks that.
            SelectedObject[] sos = new SelectedObject[selectedObjects.Count];
            selectedObjects.CopyTo(sos);
            Bounds bounds = sos[0].Bounds;
            for (int i = 1; i < sos.Length; i++)
            {
                bounds.Encapsulate(sos[i].Bounds);
            }
            selectionBoundsMin = bounds.min;
            selectionBoundsMax = bounds.max;
        }

        /// <summary>
        /// Sets a _ViewDir property for all shaders.
        /// </summary>
        static void SetShaderViewVector()
        {
            // Publishes the third column of matrix as the global _ViewDir, so any shader reading
            // it follows the current view.
            Shader.SetGlobalVector("_ViewDir", matrix.GetColumn(2));
        }

        /// <summary>
        /// Copies a list of structures into a block of unmanaged memory.
        /// </summary>
        /// <typeparam name="T">A structure type</typeparam>
        /// <param name="items">A list of items</param>
        static IntPtr GetPointer<T>(IList<T> items)
        {
            // Packs the items back to back. Each one is marshalled into a temporary block and
            // copied into a managed buffer at its offset, and the buffer is then copied into one
            // AllocHGlobal block; three 40-byte items give a 120-byte block at offsets 0, 40 and
            // 80. The caller owns the result and frees it with FreeHGlobal.
            if (items == null || items.Count == 0) throw new ArgumentException("items array should not be null or empty", "items");
            IntPtr ptr;
            // Element size is taken from the first item, so every item is treated as having that
            // marshalled size.
            int size = Marshal.SizeOf(items[0]);
            int bigSize = size * items.Count;
            ptr = Marshal.AllocHGlobal(bigSize);
            int offset = 0;
            byte[] buffer = new byte[bigSize];
            foreach (T item in items)
            {
                IntPtr intPtr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(item, intPtr, false);
                Marshal.Copy(intPtr, buffer, offset, size);
                Marshal.FreeHGlobal(intPtr);
                offset += size;
            }
            Marshal.Copy(buffer, 0, ptr, bigSize);
            return ptr;
        }

        #endregion

        #region Public Fields

        /// <summary>
        /// Assigned in the inspector and copied into the statics by Start; a null camera falls back
        /// to Camera.main.
        /// </summary>
        public GameObject modelGameObject;
        public GameObject cameraGameObject;
        public GameObject lightGameObject;
        public GameObject pivotGameObject;
        public GameObject skyGameObject;

        #endregion

        #region Native Types

        /// <summary>
        /// Tags which member of SiImage_union_s an SiImage_s carries; the values count up from 0.
        /// </summary>
        public enum SiImageType_t
        {
            e_none = 0,
            e_image_file,
            e_resource_file,
            e_image
        }

        /// <summary>
        /// One image entry as packed by GetPointer: size, type tag and id, followed by the union of
        /// descriptions.
        /// </summary>
        public struct SiImage_s
        {
            public int size;
            public SiImageType_t type;
            public IntPtr id;
            public SiImage_union_s u;
        }

        public struct siImageData_s
        {
            public IntPtr data;
            public uint size;
            public int index;
        }

        public struct siResource_s
        {
            public IntPtr file_name;
            public IntPtr id;
            public IntPtr type;
            public int index;
        }

        public struct siImageFile_s
        {
            public IntPtr file_name;
            public int index;
        }

        /// <summary>
        /// All members start at offset 0, so only the one named by the entry's type is meaningful,
        /// and the union is as large as its biggest member.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct SiImage_union_s
        {
            [FieldOffset(0)]
            public siImageData_s image;
            [FieldOffset(0)]
            public siResource_s resource;
            [FieldOffset(0)]
            public siImageFile_s file;
        }

        /// <summary>
        /// Axis-aligned box, min corner then max corner, used for view, selection and model
        /// extents.
        /// </summary>
        public struct box_t
        {
            public double min_x;
            public double min_y;
            public double min_z;
            public double max_x;
            public double max_y;
            public double max_z;
        }

        /// <summary>
        /// Tags which union_t member a value_t holds. The numbers are sent as they are, counting up
        /// from 0 at voidptr_type, so inserting or reordering members changes their meaning on the
        /// native side.
        /// </summary>
        public enum propertyType_e
        {
            unknown_type = -1,
            voidptr_type = 0,
            bool_type,
            long_type,
            float_type,
            double_type,
            position_type,
            vector_type,
            matrix_type,
            string_type,
            actionnodeptr_type,
            plane_type,
            box_type,
            frustum_type,
            cstr_type,
            imagearray_type
        };

        /// <summary>
        /// Near-plane rectangle and clip distances, as filled by GetFrustum.
        /// </summary>
        public struct frustum_t
        {
            public double left;
            public double right;
            public double bottom;
            public double top;
            public double nearVal;
            public double farVal;
        }

        /// <summary>
        /// Plane as normal x, y, z plus d, as filled by GetPlane.
        /// </summary>
        public struct plane_t
        {
            public double x;
            public double y;
            public double z;
            public double d;
        }

        /// <summary>
        /// Every member overlays offset 0, so writing one overwrites the others, and b, i and f
        /// share the first four bytes. The union is as big as its largest member, the sixteen
        /// doubles of matrix_t.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct union_t
        {
            [FieldOffset(0)]
            public uint b; // uint32
            [FieldOffset(0)]
            public int i; // int32
            [FieldOffset(0)]
            public float f; // float
            [FieldOffset(0)]
            public double d; // double
            [FieldOffset(0)]
            public matrix_t matrix;
            [FieldOffset(0)]
            public box_t box;
            [FieldOffset(0)]
            public frustum_t frustum;
            [FieldOffset(0)]
            public vector_t vector;
            [FieldOffset(0)]
            public position_t position;
            [FieldOffset(0)]
            public plane_t plane;
            [FieldOffset(0)]
            public string_t s;
            [FieldOffset(0)]
            public IntPtr pnode;
            [FieldOffset(0)]
            public imagearray_t imagearray;
        }

        /// <summary>
        /// Tagged value exchanged with the library; each getter that returns success sets type next
        /// to the data it writes.
        /// </summary>
        public struct value_t
        {
            public propertyType_e type;
            public union_t u;
        }

        /// <summary>
        /// Action node in unmanaged form; next and children are raw pointers, so sibling and child
        /// links live in unmanaged memory.
        /// </summary>
        public struct SiActionNodeEx_t
        {
            public uint size;
            public SiActionNodeType_t type;
            public IntPtr next;
            public IntPtr children;
            public IntPtr id;
            public IntPtr label;
            public IntPtr description;
        }

        public enum SiActionNodeType_t
        {
            SI_ACTIONSET_NODE = 0,
            SI_CATEGORY_NODE = (SI_ACTIONSET_NODE + 1),
            SI_ACTION_NODE = (SI_CATEGORY_NODE + 1),
        }

        /// <summary>
        /// Create options carried inside nlCreateOptions_t; LoadNavLib passes none, and the other
        /// values are distinct powers of two.
        /// </summary>
        public enum nlOptions_t
        {
            none = 0,
            NonQueuedMessages = 1,
            RowMajorOrder = 2
        };

        #endregion

    }
}
