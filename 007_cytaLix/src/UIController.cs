using System;
using UnityEngine;
using UnityEngine.UI;
using cytaLix.Loaders;
using cytaLix.NL;


namespace cytaLix
{
    /// <summary>
    /// Drives the main UI. It handles button callbacks for file, selection and projection commands,
    /// and it owns the current rendering type. When the type changes it raises
    /// RenderingTypeChanged, and its own handler disables the button of the active mode. Changing
    /// the type swaps the shader on every renderer under the object tagged "Model".
    /// </summary>
    public class UIController : Singleton<UIController>
    {
        [SerializeField]
        private GameObject panelWithCommands;

        [SerializeField]
        private Button shadedButton;

        [SerializeField]
        private Button wireframeButton;

        [SerializeField]
        private Button shadedWithLineButton;

        [SerializeField]
        private Button parallelViewButton;

        [SerializeField]
        private Button perspectiveViewButton;

        public event RenderingTypeChanged RenderingTypeChanged;

        private RenderingType _renderingType;

        protected UIController() { }

        public RenderingType RenderingType
        {
            get
            {
                return _renderingType;
            }

            private set
            {
                // The event is raised only when the value actually changes.
                if (_renderingType == value)
                    return;

                _renderingType = value;
                if (RenderingTypeChanged != null)
                    RenderingTypeChanged(this, new RenderingTypeEventArgs(_renderingType));
            }
        }

        void Awake()
        {                  
            // Called directly, because Awake runs before OnEnable subscribes the handler; this
            // sets the buttons to match the initial rendering type.
            UIController_RenderingTypeChanged(this, new RenderingTypeEventArgs(RenderingType));

            SetPerspectiveProjection();

            var debug = Debug.isDebugBuild;
            if (!debug && panelWithCommands)
            {
                panelWithCommands.SetActive(false);
                // With the reference cleared, the Shift + right-click toggle in Update does
                // nothing.
                panelWithCommands = null;   //  it is not needed in the release version
            }         
        }

        void Update()
        {     
            if (Input.GetMouseButtonDown(1))
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    if (panelWithCommands)
                        panelWithCommands.SetActive(!panelWithCommands.activeSelf);
                }
            }
        }

        void OnEnable()
        {
            RenderingTypeChanged += new RenderingTypeChanged(UIController_RenderingTypeChanged);
        }

        void OnDisable()
        {
            RenderingTypeChanged -= new RenderingTypeChanged(UIController_RenderingTypeChanged);
            // Clearing the event also removes every other subscriber, not just this class's own
            // handler.
            RenderingTypeChanged = null;
        }
        #region UI callbacks

        public void SelectAll()
        {
            NavLib.SelectAll();
        }

        public void ClearSelection()
        {
            NavLib.ClearSelection();
        }

        public void CloseFile()
        {
            LoaderManager.CloseFile();
        }

        public void ChangeProjection()
        {
            // Only flips the setting; the projection buttons keep their current interactable
            // state.
            NLSettings.IsPerspective = !NLSettings.IsPerspective;
        }

        public void SetPerspectiveProjection()
        {
            NLSettings.IsPerspective = true;
            perspectiveViewButton.interactable = false;
            parallelViewButton.interactable = true;
            // OnDeselect clears the button's selected look, so the newly enabled button does not
            // stay highlighted.
            parallelViewButton.OnDeselect(null);
        }

        public void SetParallelProjection()
        {
            NLSettings.IsPerspective = false;
            perspectiveViewButton.interactable = true;
            perspectiveViewButton.OnDeselect(null);
            parallelViewButton.interactable = false;
        }

        public void SetRenderingTypeInt(int type)
        {
            // Accepts an int from UI events; values that are not defined in RenderingType are
            // ignored.
            if (Enum.IsDefined(typeof(RenderingType), type))
                SetRenderingType((RenderingType)type);
        }

        public void SetRenderingType(RenderingType type)
        {
            if (type == RenderingType)
                return;

            // The type changes only if a "Model" object exists and a shader is found for the type;
            // otherwise nothing changes, including the buttons.
            var model = GameObject.FindGameObjectWithTag("Model");
            if (model != null)
            {
                var shader = LoaderHelper.GetShader(type);
                if (shader != null)
                {
                    RenderingType = type;
                    SetShader(model, shader);
                }
            }
        }
  
        public void CancelModelLoading()
        {
            LoaderManager.CancelLoading();
        }

        public void ButtonOpenClick()
        {
            LoaderManager.OpenFile();
        }

        public void ButtonAboutClick()
        {
            Singleton<AboutPanel>.Instance.Show();
        }

        #endregion

        #region Shader setting

        private void SetShader(GameObject go, Shader shader)
        {
            if (go != null)
            {
                var renders = go.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renders.Length; ++i)
                    renders[i].material.shader = shader;
            }
        }

        #endregion

        #region Private methods
        private void UIController_RenderingTypeChanged(object sender, RenderingTypeEventArgs e)
        {
            // The button of the active mode is disabled and the other two are enabled; each is
            // deselected so none keeps a stale highlight.
            wireframeButton.interactable = (e.Type != RenderingType.Wireframe);
            shadedButton.interactable = (e.Type != RenderingType.Shaded);
            shadedWithLineButton.interactable = (e.Type != RenderingType.ShadedWithLines);
            wireframeButton.OnDeselect(null);
            shadedButton.OnDeselect(null);
            shadedWithLineButton.OnDeselect(null);
        }

        #endregion
    }
}
