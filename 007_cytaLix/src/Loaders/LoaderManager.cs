using System;
using System.Windows.Forms;
using UnityEngine;
using UnityEngine.UI;
using cytaLix.NL;

namespace cytaLix.Loaders
{
    /// <summary>
    /// Opens one model at a time: .fbx through the adapter, .3dm through Rhino3dm. The model
    /// replaces the one before and is handed to the navigation library once it is read.
    /// </summary>
    public class LoaderManager : Singleton<LoaderManager>
    {
        [SerializeField]
        private GameObject loadingPanel;

        [SerializeField]
        private Slider progressBar;

        private Loader loader;
        private GameObject model;

        protected LoaderManager() { }

        public static void OpenFile()
        {
            using (var dialog = new OpenFileDialog { Filter = "3D models (*.fbx;*.3dm)|*.fbx;*.3dm" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    Instance.OpenFile(dialog.FileName);
            }
        }

        public void OpenFile(string path)
        {
            if (loader != null)
                return;

            CloseFile();
            loader = path.EndsWith(".3dm", StringComparison.OrdinalIgnoreCase) ? (Loader)new Load3dm() : new LoadFbx();
            loader.Load(path);
            if (loadingPanel)
                loadingPanel.SetActive(true);
        }

        public static void CloseFile()
        {
            NavLib.ClearSelection();
            NLSettings.IsActive = false;
            if (Instance.model)
                Destroy(Instance.model);
        }

        public static void CancelLoading()
        {
            if (Instance.loader != null)
                Instance.loader.Cancel();
        }

        void Update()
        {
            if (loader == null)
                return;

            if (progressBar)
                progressBar.value = loader.Progress;

            var result = loader.Result;
            if (result == null)
                return;

            loader = null;
            if (loadingPanel)
                loadingPanel.SetActive(false);

            if (result.Error != null)
                NotificationManager.ShowMessage(result.Error.Message);
            else if (!result.Cancelled)
            {
                model = LoaderHelper.CreateGameObject((ModelData)result.Result, UIController.Instance.RenderingType);
                NavLib.LoadNavLib();
                NavLib.SetModelToGameObject(model);
                NLSettings.IsActive = true;
            }
        }
    }
}
