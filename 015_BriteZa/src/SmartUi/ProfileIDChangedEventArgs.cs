using static System.Diagnostics.Debug;
using System;

namespace BriteZa.SmartUi {
  /// <summary>
  /// Carries the profile ID handed to the constructor; it cannot be changed afterwards.
  /// </summary>
  public class ProfileIDChangedEventArgs : EventArgs {
    public ProfileIDChangedEventArgs(string id) => ID = id;
    public string ID { get; private set; }
  }
}
