/*
 * Carries the positions of the items checked in SelectDialog to its OnSelect handlers.
 */
using System;
using System.Collections.Generic;

namespace gui
{
    public class SubscriberSelectEventArgs : EventArgs
    {
        public List<int> Selection;

        public SubscriberSelectEventArgs(List<int> selection)
        {
            Selection = selection;
        }
    }
}
