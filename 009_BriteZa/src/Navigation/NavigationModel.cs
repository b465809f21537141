/*
 * Wraps a Navigation3D session for the 3D mouse and relays its events to the application. The
 * constructor captures the creating thread's Dispatcher and subscribes to the session's events.
 * Enable opens and closes the device connection with the current Profile, and changing Profile
 * while enabled reopens it. AddCommands registers a command tree and gathers its images on a
 * worker thread. ExecuteCommand is marshaled through the captured dispatcher, while motion and
 * settings events are raised on the thread that delivers them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using BriteZa.SpaceMouse.Navigation3D;
using Point = BriteZa.SpaceMouse.Navigation3D.Point;
using Vector = BriteZa.SpaceMouse.Navigation3D.Vector;

namespace BriteZa.Navigation
{
    /// <summary>
    /// Carries a frame timestamp that is fixed at construction.
    /// </summary>
    public class FrameTimeChangedEventArgs : EventArgs
    {
        public FrameTimeChangedEventArgs(double timestamp)
        {
            TimeStamp = timestamp;
        }

        public double TimeStamp { get; private set; }
    }

    /// <summary>
    /// Passed to the Navigation3D session as `this`, so the session queries these interface members
    /// for hit, model, space, view and pivot data.
    /// </summary>
    public class NavigationModel : IHit, IModel, INavigation3D, ISpace3D, IView, IPivot
    {
        public NavigationModel()
        {
            // The dispatcher of the constructing thread is the one ExecuteCommand handlers later
            // run on, so the model should be created on that thread.
            this.Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            this.navigation3D =
                new BriteZa.SpaceMouse.Navigation3D.Navigation3D(this, false) { FilterCommands = true };
            this.navigation3D.ExecuteCommand += this.Navigation3D_ExecuteCommand;
            this.navigation3D.KeyUp += this.Navigation3D_KeyUp;
            this.navigation3D.KeyDown += this.Navigation3D_KeyDown;
            this.navigation3D.MotionChanged += this.Navigation3D_MotionChanged;
            this.navigation3D.SettingsChanged += this.Navigation3D_SettingsChanged;
            this.navigation3D.TransactionChanged += this.Navigation3D_TransactionChanged;
        }

        #region IHit
        /// <summary>
        /// Always reports that nothing was hit.
        /// </summary>
        Point IHit.GetLookAt()
        {
            throw new NoDataException("Nothing Hit");
        }

        void IHit.SetLookFrom(Point value)
        {
            this.hitLookFrom = value.AsPoint3D();
        }

        void IHit.SetLookDirection(Vector value)
        {
            this.hitDirection = value.AsVector3D();
        }

        void IHit.SetLookAperture(double value)
        {
            this.hitAperture = value;
        }

        void IHit.SetSelectionOnly(bool value)
        {
            this.isHitSelectionOnly = value;
        }
        #endregion

        #region IModel
        Box IModel.GetModelExtents()
        {
            throw new NotImplementedException();
        }

        Box IModel.GetSelectionExtents()
        {
            throw new NotImplementedException();
        }

        bool IModel.IsSelectionEmpty()
        {
            throw new NotImplementedException();
        }

        void IModel.SetSelectionTransform(Matrix transform)
        {
            throw new NotImplementedException();
        }

        Matrix IModel.GetSelectionTransform()
        {
            throw new NotImplementedException();
        }

        #endregion

        public event EventHandler<CommandEventArgs> ExecuteCommand;

        public event EventHandler<EventArgs> SettingsChanged;

        public event EventHandler<MotionEventArgs> MotionChanged;

        public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Setting the current value does nothing. Enabling opens the device with the current
        /// profile and sets native-callback frame timing before events are switched on. Disabling
        /// switches events off before closing.
        /// </summary>
        public bool Enable
        {
            get
            {
                return this.enable;
            }

            set
            {
                if (value == this.enable)
                    return;
                
                this.enable = value;
                if (value)
                {
                    this.navigation3D.Open3DMouse(profile);
                    this.navigation3D.FrameTiming = BriteZa.SpaceMouse.Navigation3D.Navigation3D.TimingSource.NATIVE_CALLBACK;
                    this.navigation3D.EnableRaisingEvents = value;
                }
                else
                {
                    this.navigation3D.EnableRaisingEvents = value;
                    this.navigation3D.Close();
                }
            }
        }

        /// <summary>
        /// A new value set while disabled is only stored and is used by the next Enable. While
        /// enabled, the connection is closed and reopened with the new profile, and the
        /// event-raising setting is left as it was.
        /// </summary>
        public string Profile
        {
            get
            {
                return this.profile;
            }

            set
            {
                if (this.profile != value)
                {
                    this.profile = value;
                    if (this.enable)
                    {
                        this.navigation3D.Close();
                        this.navigation3D.Open3DMouse(this.profile);
                    }
                }
            }
        }

        public INavlibProperty Properties
        {
            get { return this.navigation3D.Properties; }
        }

        /// <summary>
        /// Passes straight through to the session's active command set.
        /// </summary>
        public string ActiveCommands
        {
            get
            {
                return this.navigation3D.ActiveCommandSet;
            }

            set
            {
                this.navigation3D.ActiveCommandSet = value;
            }
        }

        /// <summary>
        /// The worker collects images while the calling thread registers the commands. Wait ensures
        /// the list is complete, and rethrows any GetImages failure as an AggregateException,
        /// before images are sent. AddImages is skipped when no command has an image.
        /// </summary>
        public void AddCommands(CommandTree commands)
        {
            var images = new List<Image>();
            var task = Task.Run(() =>
            {
                foreach (var set in commands)
                {
                    GetImages(set, images);
                }
            });
            this.navigation3D.AddCommands(commands);
            task.Wait();
            if (images.Count > 0)
            {
                this.navigation3D.AddImages(images);
            }
        }

        /// <summary>
        /// Wraps a single set in a tree so it takes the same path as AddCommands.
        /// </summary>
        public void AddCommandSet(CommandSet commands)
        {
            var c = new CommandTree { commands };
            this.AddCommands(c);
        }

        /// <summary>
        /// Handlers run via the captured Dispatcher. The delegate re-reads ExecuteCommand with ?.
        /// because handlers may be removed before it runs.
        /// </summary>
        protected virtual void OnExecuteCommand(CommandEventArgs e)
        {
            if (this.ExecuteCommand != null)
            {
                this.Dispatcher.InvokeIfRequired(
                    () => this.ExecuteCommand?.Invoke(this, e));
            }
        }

        protected virtual void OnMotionChanged(MotionEventArgs e)
        {
            this.MotionChanged?.Invoke(this, e);
        }

        protected virtual void OnSettingsChanged(EventArgs e)
        {
            this.SettingsChanged?.Invoke(this, e);
        }

        private void Navigation3D_ExecuteCommand(object sender, CommandEventArgs eventArgs)
        {
            // A command event with no command name is marked handled and not forwarded.
            if (string.IsNullOrEmpty(eventArgs.Command))
            {
                eventArgs.Handled = true; // Stop bubbling up event
                return;
            }

            this.OnExecuteCommand(eventArgs);
        }

        private void Navigation3D_KeyDown(object sender, KeyEventArgs eventArgs)
        {
        }

        private void Navigation3D_KeyUp(object sender, KeyEventArgs eventArgs)
        {
        }

        private void Navigation3D_MotionChanged(object sender, MotionEventArgs e)
        {
            this.OnMotionChanged(e);
        }

        private void Navigation3D_SettingsChanged(object sender, EventArgs e)
        {
            this.OnSettingsChanged(e);
        }

        private void Navigation3D_TransactionChanged(object sender, TransactionEventArgs e)
        {
        }

        /// <summary>
        /// Walks the tree depth-first. Commands contribute their image, and any other node is
        /// recursed into. An image whose Id differs from its command's Id is copied and re-keyed,
        /// so the command's own image is left unchanged. For example, image "img1" on command
        /// "cmdA" is added as a copy with Id "cmdA".
        /// </summary>
        private void GetImages(CommandTreeNode set, List<Image> images)
        {
            foreach (var child in set.Children)
            {
                if (child is Command)
                {
                    var cmd = child as Command;
                    if (cmd?.Image != null)
                    {
                        if (cmd.Image.Id == child.Id)
                        {
                            images.Add(cmd.Image);
                        }
                        else
                        {
                            var copy = cmd.Image.Copy();
                            copy.Id = child.Id;
                            images.Add(copy);
                        }
                    }
                }
                else
                {
                    this.GetImages(child, images);
                }
            }
        }

        #region IPivot

        Point IPivot.GetPivotPosition()
        {
            throw new NotImplementedException();
        }

        void IPivot.SetPivotPosition(Point value)
        {
            throw new NotImplementedException();
        }

        void IPivot.SetPivotVisible(bool value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always reports that no user-defined pivot is set.
        /// </summary>
        bool IPivot.IsUserPivot()
        {
            return false;
        }
		
        #endregion

        #region ISpace3D
        /// <summary>
        /// The identity matrix is returned for both the coordinate system and the front view.
        /// </summary>
        Matrix ISpace3D.GetCoordinateSystem()
        {
            return Matrix.Identity;
        }

        Matrix ISpace3D.GetFrontView()
        {
            return Matrix.Identity;
        }
        #endregion

        #region IView
        Matrix IView.GetCameraMatrix()
        {
            throw new NotImplementedException();
        }

        void IView.SetCameraMatrix(Matrix matrix)
        {
            throw new NotImplementedException();
        }

        Box IView.GetViewExtents()
        {
            throw new NotImplementedException();
        }

        void IView.SetViewExtents(Box extents)
        {
            throw new NotImplementedException();
        }

        double IView.GetViewFOV()
        {
            throw new NotImplementedException();
        }

        void IView.SetViewFOV(double fov)
        {
            throw new NotImplementedException();
        }

        Frustum IView.GetViewFrustum()
        {
            throw new NotImplementedException();
        }

        void IView.SetViewFrustum(Frustum frustum)
        {
            throw new NotImplementedException();
        }

        bool IView.IsViewPerspective()
        {
            throw new NotImplementedException();
        }

        Point IView.GetCameraTarget()
        {
            throw new NotImplementedException();
        }

        void IView.SetCameraTarget(Point target)
        {
            throw new NotImplementedException();
        }

        Plane IView.GetViewConstructionPlane()
        {
            throw new NotImplementedException();
        }

        bool IView.IsViewRotatable()
        {
            throw new NotImplementedException();
        }

        void IView.SetPointerPosition(Point position)
        {
            throw new NotImplementedException();
        }

        Point IView.GetPointerPosition()
        {
            throw new NotImplementedException();
        }
        #endregion

        private bool isHitSelectionOnly;
        private double hitAperture;

        private Point3D hitLookFrom;
        private Vector3D hitDirection;
        private string profile = string.Empty;

        /// <summary>
        /// One session for the model's lifetime. Enable and Profile open and close it repeatedly
        /// rather than replacing it.
        /// </summary>
        private readonly BriteZa.SpaceMouse.Navigation3D.Navigation3D navigation3D;
        /// <summary>
        /// Holds the last value set through Enable. Profile reads it to decide whether to reopen
        /// the connection.
        /// </summary>
        private bool enable;

    }
}
