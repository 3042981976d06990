// Stand-in for the TouchScript plug-in's PointerEventArgs (not the real library): how many pointers an event is about.
using System;

namespace TouchScript
{
    public class PointerEventArgs : EventArgs
    {
        public PointerEventArgs(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }
}
