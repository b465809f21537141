/*
 * Carries a new profile name as event data, set once at construction.
 */
using System;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
  public class ProfileNameChangedEventArgs : EventArgs
  {
    public ProfileNameChangedEventArgs(string name)
    {
      Name = name;
    }

    public string Name { get; private set; }
  }
}
