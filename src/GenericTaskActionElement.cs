using System;

namespace Installer
{
    /// <summary>
    /// One notice for the GUI: what happened (ActionName), its detail (ActionInfo), the object it
    /// is about, and progress counters.
    /// </summary>
    public class GenericTaskActionElement
    {
        public string ActionName;
        public string ActionInfo;
        public object MyObject;
        public int StatusCounter;
        public int StatusCounterMax;

        public GenericTaskActionElement()
        {
            ActionName = string.Empty;
            ActionInfo = string.Empty;
            MyObject = null;
        }
    }

    public class NotifyGuiEventArgs : EventArgs
    {
        public GenericTaskActionElement actionInfo;

        public NotifyGuiEventArgs(GenericTaskActionElement element)
        {
            actionInfo = element;
        }
    }
}
