/*
 * Prism event type and payload for AFAMUpdatePropertyCodeEvent; each publish hands subscribers one
 * string, Code.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using System;

namespace AFAMAssayConverter
{
    public class AFAMUpdatePropertyCodeEvent : CompositePresentationEvent<AFAMUpdatePropertyCodeEventArgs>
    {
        public AFAMUpdatePropertyCodeEvent() { }
    }

    public class AFAMUpdatePropertyCodeEventArgs : EventArgs
    {
        public string Code { get; set; }
    }
}
