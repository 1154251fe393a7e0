/*
 * Watches WMI for Win32_USBHub instances being created or deleted and calls the connection or
 * disconnection action supplied through the setters. Builder and the setters return the same
 * instance, so they can be chained before Start. Both actions must be set before Start, since the
 * handlers invoke them directly. Events arrive on a WMI worker thread, not the UI thread.
 */
using System;
using System.Management;
using System.Threading;
using System.Windows;

namespace Multi_Tool
{
    class USBChecker
    {
        private Action connectionAction;
        private Action disconnetAction;
        public USBChecker Builder()
        {
            return this;
        }
        public USBChecker SetDeviceConnectionAction(Action connectionAction)
        {
            this.connectionAction = connectionAction;
            return this;
        }
        public USBChecker SetDeviceDisconnectAction(Action disconnetAction)
        {
            this.disconnetAction = disconnetAction;
            return this;
        }
        public void Start()
        {
            try
            {

                // WITHIN 2 makes WMI poll every 2 seconds, so an event can lag the physical change
                // by up to that long.
                ManagementEventWatcher insertWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'"));
                insertWatcher.EventArrived += new EventArrivedEventHandler(DeviceConnection);
                insertWatcher.Start();
                ManagementEventWatcher removeWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'"));
                removeWatcher.EventArrived += new EventArrivedEventHandler(DeviceDisconnect);
                removeWatcher.Start();
                // Blocks the caller for one second after both watchers have started.
                Thread.Sleep(1000);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }

        }
        /// <summary>
        /// Runs on the watcher's event thread, so any UI work inside the action must go through the
        /// dispatcher.
        /// </summary>
        public void DeviceConnection(object sender, EventArrivedEventArgs e)
        {
            connectionAction();
        }
        public void DeviceDisconnect(object sender, EventArrivedEventArgs e)
        {
            disconnetAction();
        }
    }

}
