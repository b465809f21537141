/*
 * Provides a window base that owns a device profile object while Enable is true and forwards its
 * change notifications to derived classes. Turning Enable on creates a FocusAppProfile for Pid
 * with the desired icon and image sizes and subscribes to it, and turning Enable off unsubscribes
 * and disposes it. While one change is being handled, the profile's event raising is paused and is
 * switched back on after OnProfileChanged runs. Closing the window turns Enable off.
 */
using System;
using System.Windows;


namespace BriteZa.VirtualLCD
{
    /// <summary>Base class for windows which show the device profile.</summary>
    public abstract class ProfileClient : Window
    {
        #region Fields

        bool enable;

        DeviceProfile profile;

        #endregion

        #region Protected Properties

        #endregion
        #region Public Properties

        /// <summary>
        /// Only a change of value acts. Pid and both desired sizes are read when the profile is
        /// created, so they must be set before enabling.
        /// </summary>
        public bool Enable
        {
            set
            {
                if (this.enable != value)
                {
                    this.enable = value;
                    if (value)
                    {
                        this.profile = new FocusAppProfile
                        {
                            ProductID = this.Pid.ToString("x"),
                            DesiredIconSize = this.DesiredIconSize,
                            DesiredImageSize = this.DesiredImageSize,

                            EnableRaisingEvents = true,
                        };
                        this.profile.ProfileChanged += this.Profile_ProfileChanged;
                    }
                    else
                    {
                        if (this.profile != null)
                        {
                            this.profile.ProfileChanged -= this.Profile_ProfileChanged;
                            this.profile.Dispose();
                            // Cleared so that Profile_ProfileChanged and the dispatched callback
                            // can detect that the profile is gone.
                            this.profile = null;
                        }
                    }
                }
            }
            get
            {
                return this.enable;
            }
        }

        public int Pid { get; protected set; }
        #endregion

        #region Constructors

        #endregion
        #region Overrides

        protected override void OnClosed(EventArgs e)
        {
            this.Enable = false;

            base.OnClosed(e);
        }
        #endregion
        #region Methods

        #endregion
        #region Events

        protected abstract void OnProfileChanged(ProfileChangedEventArgs e);

        private void Profile_ProfileChanged(object sender, ProfileChangedEventArgs e)
        {
            var currentProfile = this.profile;
            if (this.Enable && currentProfile != null)
            {
                // Pauses further notifications until this one has been handled.
                currentProfile.EnableRaisingEvents = false;
            }

            try
            {
                this.InvokeIfRequired(w =>
                {
                    // If Enable became false meanwhile, the change is dropped. The old profile was
                    // disposed and stays paused.
                    if (w.Enable)
                    {
                        w.OnProfileChanged(e);
                        if (w.profile != null)
                        {
                            w.profile.EnableRaisingEvents = true;
                        }
                    }
                });
            }
            catch (Exception)
            {
                if (currentProfile != null)
                {
                    // After a failure, raising is switched back on for the captured profile so
                    // that later changes still arrive.
                    currentProfile.EnableRaisingEvents = true;
                }
            }
        }
        #endregion
        #region ProfileClient

        /// <summary>このウィンドウで使用可能な仮想LCDの画像領域の最大サイズを指定する。</summary>
        public Size DesiredIconSize { get; protected set; } = new Size(24, 24);
        /// <summary>仮想LCDの画像領域の最大サイズと表示サイズを指定する。表示サイズは最大サイズより同じか小さくなる。</summary>
        public Size DesiredImageSize { get; protected set; } = new Size(24, 24);
        #endregion
    }
}
