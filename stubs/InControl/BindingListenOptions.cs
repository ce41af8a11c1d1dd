// Stand-in for InControl's BindingListenOptions: what listening for a new binding accepts and what it reports.
using System;

namespace InControl
{
    public class BindingListenOptions
    {
        public bool IncludeControllers = true;
        public bool IncludeUnknownControllers = false;
        public bool IncludeKeys = true;
        public bool IncludeMouseButtons = false;
        public bool AllowDuplicateBindingsPerSet = false;
        public bool UnsetDuplicateBindingsOnSet = false;
        public uint MaxAllowedBindingsPerType = 0;

        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
    }
}
