// Plain stand-in of the 3D mouse navigation SDK. There is no driver here: a connection keeps what
// the application sent it (profile, commands, images), and RequestCommand plays the driver asking
// the application to run one of its commands. The navigation interfaces are declared for the
// application to implement; no motion is sent.
using System;
using System.Collections.Generic;

namespace BriteZa.SpaceMouse.Navigation3D
{
    public struct Point { public double X, Y, Z; }
    public struct Vector { public double X, Y, Z; }
    public struct Box { public Point Min, Max; }
    public struct Plane { public Vector Normal; public double Distance; }
    public struct Frustum { public double Left, Right, Bottom, Top, Near, Far; }

    public struct Matrix
    {
        public double M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Identity => new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };
    }

    public interface IHit
    {
        Point GetLookAt();
        void SetLookFrom(Point value);
        void SetLookDirection(Vector value);
        void SetLookAperture(double value);
        void SetSelectionOnly(bool value);
    }

    public interface IModel
    {
        Box GetModelExtents();
        Box GetSelectionExtents();
        bool IsSelectionEmpty();
        void SetSelectionTransform(Matrix transform);
        Matrix GetSelectionTransform();
    }

    public interface IPivot
    {
        Point GetPivotPosition();
        void SetPivotPosition(Point value);
        void SetPivotVisible(bool value);
        bool IsUserPivot();
    }

    public interface ISpace3D
    {
        Matrix GetCoordinateSystem();
        Matrix GetFrontView();
    }

    public interface IView
    {
        Matrix GetCameraMatrix();
        void SetCameraMatrix(Matrix matrix);
        Box GetViewExtents();
        void SetViewExtents(Box extents);
        double GetViewFOV();
        void SetViewFOV(double fov);
        Frustum GetViewFrustum();
        void SetViewFrustum(Frustum frustum);
        bool IsViewPerspective();
        Point GetCameraTarget();
        void SetCameraTarget(Point target);
        Plane GetViewConstructionPlane();
        bool IsViewRotatable();
        void SetPointerPosition(Point position);
        Point GetPointerPosition();
    }

    public interface INavigation3D : IHit, IModel, IPivot, ISpace3D, IView
    {
    }

    public interface INavlibProperty
    {
    }

    public class NoDataException : Exception
    {
        public NoDataException(string message) : base(message) { }
    }

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string command) { Command = command; }

        public string Command { get; }
        public bool Handled { get; set; }
    }

    public class KeyEventArgs : EventArgs { }
    public class MotionEventArgs : EventArgs { }
    public class TransactionEventArgs : EventArgs { }

    public class Label
    {
        public Label(string text) { String = text; }

        public string String { get; }
    }

    public class Image
    {
        public string Id { get; set; }
        public byte[] Data { get; private set; }

        public static Image FromData(byte[] data) => new Image { Data = data };

        public Image Copy() => (Image)MemberwiseClone();
    }

    public class CommandTreeNode
    {
        public CommandTreeNode(string id, string label)
        {
            Id = id;
            Label = new Label(label);
        }

        public string Id { get; }
        public Label Label { get; }
        public List<CommandTreeNode> Children { get; } = new List<CommandTreeNode>();

        public CommandTreeNode Add(CommandTreeNode child)
        {
            Children.Add(child);
            return child;
        }
    }

    public class CommandSet : CommandTreeNode
    {
        public CommandSet(string id, string label) : base(id, label) { }
    }

    public class Category : CommandTreeNode
    {
        public Category(string id, string label) : base(id, label) { }
    }

    public class Command : CommandTreeNode
    {
        public Command(string id, string label, string description, Image image) : base(id, label)
        {
            Description = description;
            Image = image;
        }

        public string Description { get; }
        public Image Image { get; }
    }

    public class CommandTree : List<CommandSet>
    {
    }

    public class Navigation3D
    {
        public enum TimingSource { APPLICATION, NATIVE_CALLBACK }

        /// <summary>The connections the application has open to the driver.</summary>
        public static readonly List<Navigation3D> Connections = new List<Navigation3D>();

        /// <summary>
        /// In this stub the client and multiThreaded are ignored, so nothing ever calls the
        /// client's INavigation3D members; in the SDK the connection reads and sets the camera,
        /// model and pivot through them.
        /// </summary>
        public Navigation3D(INavigation3D client, bool multiThreaded)
        {
        }

        public event EventHandler<CommandEventArgs> ExecuteCommand;
        public event EventHandler<KeyEventArgs> KeyDown;
        public event EventHandler<KeyEventArgs> KeyUp;
        public event EventHandler<MotionEventArgs> MotionChanged;
        public event EventHandler<EventArgs> SettingsChanged;
        public event EventHandler<TransactionEventArgs> TransactionChanged;

        public bool FilterCommands { get; set; }
        public TimingSource FrameTiming { get; set; }
        public bool EnableRaisingEvents { get; set; }
        public string ActiveCommandSet { get; set; }
        public INavlibProperty Properties => null;

        public string Profile { get; private set; }
        public CommandTree Commands { get; } = new CommandTree();
        public List<Image> Images { get; } = new List<Image>();

        /// <summary>
        /// Here opening only records the profile and lists the connection, and Close only unlists
        /// it; in the SDK, opening connects the application to the driver under that profile.
        /// </summary>
        public void Open3DMouse(string profile)
        {
            Profile = profile;
            Connections.Add(this);
        }

        public void Close()
        {
            Connections.Remove(this);
        }

        public void AddCommands(CommandTree commands) => Commands.AddRange(commands);

        public void AddImages(IEnumerable<Image> images) => Images.AddRange(images);

        /// <summary>
        /// The driver asks the application to run a command. The command counts as handled unless
        /// the application says otherwise; with events off nothing is raised and it is unhandled.
        /// </summary>
        public bool RequestCommand(string commandId)
        {
            if (!EnableRaisingEvents || ExecuteCommand == null)
            {
                return false;
            }
            var e = new CommandEventArgs(commandId) { Handled = true };
            ExecuteCommand(this, e);
            return e.Handled;
        }
    }
}
