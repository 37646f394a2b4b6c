/*
 * Prism event type and payload for AFAMPropertyUnitChangedEvent; each publish hands subscribers
 * one string, PropCode.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using System;

namespace AFAMAssayConverter
{
    public class AFAMPropertyUnitChangedEvent : CompositePresentationEvent<AFAMPropertyUnitChangedEventArgs>
    {
        public AFAMPropertyUnitChangedEvent() { }
    }

    public class AFAMPropertyUnitChangedEventArgs : EventArgs
    {
        public string PropCode { get; set; }
    }
}
