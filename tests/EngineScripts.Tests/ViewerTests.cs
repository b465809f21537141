/*
 * Exercises the viewer scripts on an emulated engine. ViewerScene builds one scene per test,
 * adding each script with its serialized fields set by name, and runs a first frame. Each test
 * then opens a model through the loader and acts on it with clicks, UIController calls or the
 * native navigation call. It checks the mesh, material, camera, buttons and message text. Open
 * keeps pumping frames until the loader yields a loaded model or stops, so every check after it
 * sees a finished load or null.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using cytaLix;
using cytaLix.Loaders;
using cytaLix.NL;

namespace EngineScripts.Tests
{
    /// <summary>
    /// The model viewer of 007: its scene, as the scripts' fields expect it.
    /// </summary>
    class ViewerScene
    {
        public Camera Camera;
        public UIController UI;
        /// <summary>
        /// The five toolbar buttons handed to UIController; tests read their interactable flags to
        /// tell which rendering mode or projection is current.
        /// </summary>
        public Button Shaded, Wireframe, ShadedWithLines, Parallel, Perspective;
        public Text Message;
        /// <summary>
        /// Resolved next to the test binaries. The assertions expect it to load as a red cube of 8
        /// vertices centred at the origin.
        /// </summary>
        public static readonly string Fbx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "part.fbx");

        public ViewerScene()
        {
            // The engine and its singletons are reached statically, so whatever a previous test
            // left is cleared before anything is added.
            Engine.Reset();
            // A 64 by 48 screen fixes the snapshot size checked later: 64 pixels per row, 48 rows.
            Screen.width = 64;
            Screen.height = 48;
            Camera = Engine.MainCamera();
            Engine.UI<EventSystem>("EventSystem");
            // Each Add takes pairs of a field name and a value that are assigned to the new
            // component; NavLib gets the camera it moves.
            Engine.Add<NavLib>(new GameObject("NavLib"), "cameraGameObject", Camera.gameObject);
            Engine.Add<MainThread>(new GameObject("MainThread"));
            Engine.Add<CPUManager>(new GameObject("CPUManager"));
            Message = Engine.UI<Text>("Message");
            // Notifications are written into Message, which the tests read for the load error and
            // the snapshot confirmation.
            Engine.Add<NotificationManager>(new GameObject("Notification"), "messageText", Message);
            Engine.Add<LoaderManager>(new GameObject("Loader"));
            Shaded = Engine.UI<Button>("Shaded"); Wireframe = Engine.UI<Button>("Wireframe"); ShadedWithLines = Engine.UI<Button>("ShadedWithLines");
            Parallel = Engine.UI<Button>("Parallel"); Perspective = Engine.UI<Button>("Perspective");
            UI = Engine.Add<UIController>(new GameObject("UI"), "shadedButton", Shaded, "wireframeButton", Wireframe, "shadedWithLineButton", ShadedWithLines,
                "parallelViewButton", Parallel, "perspectiveViewButton", Perspective);
            // Runs the scripts' start-up before any test reads button states; with no model open,
            // the buttons start disabled.
            Engine.Frame();
        }

        public GameObject Open(string path)
        {
            // OpenFile only starts the load; the loop below pumps frames until it settles.
            LoaderManager.Instance.OpenFile(path);
            // At most 500 rounds with a 10 ms pause each, so a load that never finishes returns
            // null after about five seconds plus frame time.
            for (int i = 0; i < 500; i++)
            {
                Engine.Frame();
                var model = GameObject.FindGameObjectWithTag("Model");
                // A tagged object can exist before its data is in, so success also needs the Model
                // component and IsModelLoaded.
                if (model != null && model.GetComponent<Model>() != null && model.GetComponent<Model>().IsModelLoaded)
                    return model;
                // No model and no loader left means the load ended without producing one, as with
                // a missing file, so there is no point waiting longer.
                if (model == null && Engine.Get(LoaderManager.Instance, "loader") == null)
                    return null;
                System.Threading.Thread.Sleep(10);
            }
            return null;
        }

        /// <summary>
        /// Reads the material of the first child renderer. Tests compare its colour with red to see
        /// whether the part is selected, and its shader name to see the rendering mode.
        /// </summary>
        public Material Material(GameObject model) { return model.GetComponentInChildren<Renderer>().material; }
    }

    public class ViewerTests
    {
        [Fact]
        public void FbxModelOpensThroughTheAdapterCentredAndClosesAgain()
        {
            var scene = new ViewerScene();
            var model = scene.Open(ViewerScene.Fbx);
            Assert.NotNull(model);
            var mesh = model.GetComponentInChildren<MeshFilter>().sharedMesh;
            // 36 triangle indices make 12 triangles, which with 8 vertices is a cube sharing its
            // corners.
            Assert.Equal(8, mesh.vertices.Length);
            Assert.Equal(36, mesh.triangles.Length);
            Assert.Equal(new Color(1, 0, 0, 1), scene.Material(model).color);
            Assert.Equal("cytaLix/Shaded", scene.Material(model).shader.name);
            // Bounds centred on the origin plus the camera at (0, 0, -distance) show that the
            // model was moved to the centre and the camera set back along -z.
            Assert.Equal(Vector3.zero, model.GetComponentInChildren<Renderer>().bounds.center);
            Assert.True(NLSettings.IsActive);
            var distance = model.GetComponent<Model>().DistanceToCamera;
            Assert.Equal(new Vector3(0, 0, -distance), scene.Camera.transform.position);

            scene.UI.CloseFile();
            Assert.Null(GameObject.FindGameObjectWithTag("Model"));
            Assert.False(NLSettings.IsActive);

            // A missing file comes back as null through the no-model, no-loader branch of Open,
            // and the error lands in the message text.
            Assert.Null(scene.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "missing.fbx")));
            Assert.Equal("File return error: 2", scene.Message.text);
        }

        [Fact]
        public void DeviceMotionFromTheNavigationLibraryMovesTheCamera()
        {
            var scene = new ViewerScene();
            var model = scene.Open(ViewerScene.Fbx);
            var distance = model.GetComponent<Model>().DistanceToCamera;
            // Set to 60 beforehand; after one motion frame it reads 15.
            Application.targetFrameRate = 60;

            // The native call moves by (0.5, 0, 1) from (0, 0, -distance), giving (0.5, 0, 1 -
            // distance). It returns 0 while navigation is active and 96 once NLSettings.IsActive
            // is false.
            Assert.Equal(0, Native.NlStubMove(1, 0.5, 0, 1));
            Engine.Frame();
            // Column 3 of cameraToWorldMatrix is the camera's world position.
            var position = scene.Camera.cameraToWorldMatrix.GetColumn(3);
            Assert.Equal(new Vector3(0.5f, 0, 1 - distance), (Vector3)position);
            Assert.Equal(15, Application.targetFrameRate);

            NLSettings.IsActive = false;
            Assert.Equal(96, Native.NlStubMove(1, 0, 0, 1));
        }

        [Fact]
        public void ClickSelectsAPartControlClickTogglesItAndTheButtonsSelectAllOrNone()
        {
            var scene = new ViewerScene();
            var model = scene.Open(ViewerScene.Fbx);
            var red = new Color(1, 0, 0, 1);
            // The screen point of the origin lands on the centred part, while (1, 1) is a corner
            // pixel that hits nothing.
            var centre = scene.Camera.WorldToScreenPoint(Vector3.zero);

            // A plain click selects, moving the colour away from red; a Control-click on the same
            // part deselects it.
            Engine.Click(centre);
            Assert.NotEqual(red, scene.Material(model).color);
            Input.HeldKeys.Add(KeyCode.LeftControl);
            Engine.Click(centre);
            Assert.Equal(red, scene.Material(model).color);
            Input.HeldKeys.Clear();

            // A click on empty space clears a SelectAll selection, except while the pointer is
            // over UI, when the click is ignored.
            scene.UI.SelectAll();
            Assert.NotEqual(red, scene.Material(model).color);
            Engine.Click(new Vector3(1, 1, 0));
            Assert.Equal(red, scene.Material(model).color);

            scene.UI.SelectAll();
            EventSystem.current.PointerOverUI = true;
            Engine.Click(new Vector3(1, 1, 0));
            Assert.NotEqual(red, scene.Material(model).color);
            scene.UI.ClearSelection();
            Assert.Equal(red, scene.Material(model).color);
        }

        [Fact]
        public void RenderingModeSwapsTheModelsShaderAndTheButtonsOnlyWithAModel()
        {
            var scene = new ViewerScene();
            Assert.False(scene.Shaded.interactable);
            // Before a model is open, a mode change is ignored and the mode stays Shaded.
            scene.UI.SetRenderingTypeInt((int)RenderingType.Wireframe);
            Assert.Equal(RenderingType.Shaded, scene.UI.RenderingType);

            var model = scene.Open(ViewerScene.Fbx);
            // 7 is not a RenderingType value and is ignored.
            scene.UI.SetRenderingTypeInt(7);
            Assert.Equal(RenderingType.Shaded, scene.UI.RenderingType);
            scene.UI.SetRenderingTypeInt((int)RenderingType.Wireframe);
            Assert.Equal("cytaLix/Wireframe", scene.Material(model).shader.name);
            // The button of the current mode is disabled and the others are enabled.
            Assert.False(scene.Wireframe.interactable);
            Assert.True(scene.Shaded.interactable);
            scene.UI.SetRenderingType(RenderingType.ShadedWithLines);
            Assert.Equal("cytaLix/ShadedWithLines", scene.Material(model).shader.name);
            Assert.False(scene.ShadedWithLines.interactable);
            Assert.True(scene.Wireframe.interactable);
        }

        [Fact]
        public void ProjectionButtonsSwitchTheCameraKeepingTheVisibleHeight()
        {
            var scene = new ViewerScene();
            var model = scene.Open(ViewerScene.Fbx);
            var distance = model.GetComponent<Model>().DistanceToCamera;
            // Tangent of half the vertical field of view. A perspective camera at distance d sees
            // a height of 2·d·tan, and orthographicSize is half the height, so tan·d keeps the
            // visible height; for example, 60° and d = 10 give about 5.77.
            var tan = Mathf.Tan(scene.Camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            Assert.False(scene.Perspective.interactable);

            scene.UI.SetParallelProjection();
            Assert.True(scene.Camera.orthographic);
            Assert.Equal(tan * distance, scene.Camera.orthographicSize, 3);
            Assert.False(scene.Parallel.interactable);
            Assert.True(scene.Perspective.interactable);

            // ChangeProjection toggles back to perspective, with the camera still at -distance on
            // z.
            scene.UI.ChangeProjection();
            Assert.False(scene.Camera.orthographic);
            Assert.Equal(-distance, scene.Camera.cameraToWorldMatrix.GetColumn(3).z, 3);
        }

        [Fact]
        public void SnapshotPutsPngAndBitmapOfTheFrameOnTheClipboard()
        {
            var scene = new ViewerScene();
            scene.Camera.backgroundColor = new Color(0, 0.5f, 1, 1);
            // The tool is created from its type name and TakeSnapshot is invoked by name as a
            // message.
            var tool = Engine.Add(new GameObject("Snapshot"), Engine.Script("cytaLix.SnapshotTool"));
            Engine.Send(tool, "TakeSnapshot");

            // The PNG is stored under a clipboard format registered by name; its first four bytes
            // open the PNG signature.
            var png = Native.Clipboard(Native.RegisterClipboardFormatA("PNG"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            var dib = Native.Clipboard(8);
            // A 40-byte header followed by 48 rows of 64 pixels at 3 bytes each: 40 + 9216 = 9256
            // bytes. The width sits at offset 4 of the header.
            Assert.Equal(40 + 48 * 64 * 3, dib.Length);
            Assert.Equal(64, BitConverter.ToInt32(dib, 4));
            // Pixel bytes come in blue, green, red order, so the background (0, 0.5, 1) reads as
            // 255, 127, 0.
            Assert.Equal(new byte[] { 255, 127, 0 }, dib.Skip(40).Take(3));
            Assert.Equal("The snapshot is copied to the clipboard.", scene.Message.text);
            // A second read gives the same bytes, so reading does not take the data off the
            // clipboard.
            Assert.Equal(png, Native.Clipboard(Native.RegisterClipboardFormatA("PNG")));
        }
    }
}
