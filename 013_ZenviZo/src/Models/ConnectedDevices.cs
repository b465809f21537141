/*
 * Keeps an observable list of the attached devices matching one product ID. The list is filled
 * from a fresh DeviceSnapshot at construction and resynchronised by device path whenever
 * DeviceListener reports a change. Every query takes a new snapshot, so Device objects already in
 * the list keep reading from the snapshot they came from. It also works out once, on demand, which
 * receiver type a forced pairing should target.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZenviZo.Models
{
    /// <summary>
    /// Find the attached supported devices
    /// </summary>
    public class ConnectedDevices : ObservableCollection<DeviceSnapshot.Device>
    {

        /// <summary>
        /// Set only in the constructor; it filters every enumeration this collection makes.
        /// </summary>
        public ProductID ProductID { get; private set; }
        public bool ForcePair { get; set; } = false;

        /// <summary>
        /// Computed on first read and cached, so ForcePair must be set before that read. With
        /// ForcePair true, only a UR connected gives UR, only a KBP_C668 gives KBP, both give Any,
        /// and neither gives None. The lazy computation writes the field directly and raises no
        /// PropertyChanged.
        /// </summary>
        public ForcePairState ForcePairState { 
            get {
                if (forcePairState == null)
                {
                    forcePairState = ForcePairState.None;
                    if (ForcePair)
                    {
                        bool hasUR = IsProductTypeConnected(ProductID.UR);
                        bool hasKBP = IsProductTypeConnected(ProductID.KBP_C668);
                        if (hasUR && !hasKBP)
                            forcePairState = ForcePairState.UR;
                        else if (!hasUR && hasKBP)
                            forcePairState = ForcePairState.KBP;
                        else if (hasUR && hasKBP)
                            forcePairState = ForcePairState.Any;
                    }
                }
                return forcePairState.Value; 
            } 
            private set
            {
                if (forcePairState != value)
                {
                    forcePairState = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(ForcePairState)));
                }
            }
        }
        private ForcePairState? forcePairState = null;

        public ConnectedDevices(ProductID pid)
        {
            this.ProductID = pid;
            RefreshConnectedDevices();
        }

        /// <summary>
        /// Overrides the cached state. Any product ID other than UR or KBP_C668, for example CMW,
        /// maps to Any, and the setter notifies only when the value actually changes.
        /// </summary>
        public void SetReceiverType(ProductID pid)
        {
            if (pid == ProductID.UR)
                ForcePairState = ForcePairState.UR;
            else if (pid == ProductID.KBP_C668)
                ForcePairState = ForcePairState.KBP;
            else 
                ForcePairState = ForcePairState.Any;
        }

        /// <summary>
        /// Takes its own snapshot, so the result does not depend on this collection's contents.
        /// </summary>
        public bool IsProductTypeConnected(ProductID pid)
        {
            var deviceSnapshot = new DeviceSnapshot();
            return deviceSnapshot.GetDevices(pid).Count > 0;
        }

        /// <summary>
        /// The listener and its handler subscription are created only once, so repeated starts do
        /// not attach duplicate handlers.
        /// </summary>
        public void StartListener()
        {
            if (listener == null)
            {
                listener = new DeviceListener();
                listener.ConnectedDeviceChange += OnConnectedDeviceChange;
            }
            listener.Start();
        }

        public void StopListener() { listener?.Stop(); }

        private DeviceListener? listener;

        /// <summary>
        /// Clear raises a Reset, but adding through Items bypasses per-item collection-changed
        /// events.
        /// </summary>
        public void RefreshConnectedDevices()
        {
            this.Clear();
            var deviceSnapshot = new DeviceSnapshot();
            foreach (var device in deviceSnapshot.GetDevices(this.ProductID))
                this.Items.Add(device);
        }

        /// <summary>
        /// Reconciles the list by Path. Items whose path is absent from the new snapshot are
        /// removed, and discovered devices with an unseen path are added. Devices that stay keep
        /// their existing Device object. Edits go through Items, so notifications are raised once
        /// at the end.
        /// </summary>
        private void OnConnectedDeviceChange(object? sender, EventArgs? e)
        {
            bool changed = false;
            int count = this.Items.Count;
            var deviceSnapshot = new DeviceSnapshot();
            var discovered = deviceSnapshot.GetDevices(this.ProductID);
            // The copy allows items to be removed from Items while iterating.
            var current = new List<DeviceSnapshot.Device>(this.Items);

            // Remove missing devices
            foreach (var dev in current)
                if (!discovered.Exists((d) => d.Path.Equals(dev.Path)))
                {
                    this.Items.Remove(dev);
                    changed = true;
                }

            // Add new devices
            foreach (var dev in discovered)
            {
                bool exists = false;
                foreach (var i in this.Items)
                    if (i.Path.Equals(dev.Path))
                    {
                        exists = true;
                        break;
                    }
                if (!exists)
                {
                    this.Items.Add(dev);
                    changed = true;
                }
            }
            // Fire events as necessary 
            if (changed)
            {
                // Count is announced only if it moved. For example, one device unplugged and
                // another plugged in leaves the count at 2, so only Item[] and Reset fire.
                if (count != this.Items.Count)
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }
        }

    }
}
