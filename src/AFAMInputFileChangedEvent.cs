/*
 * Prism event that hands any subscribing view model the list of input file paths chosen in the
 * open-file step.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.Collections.Generic;

namespace AFAMAssayConverter
{
    public class AFAMInputFileChangedEvent : CompositePresentationEvent<AFAMInputFileChangedEventArgs>
    {
        public AFAMInputFileChangedEvent() { }
    }

    public class AFAMInputFileChangedEventArgs : EventArgs
    {
        public List<string> FileNames { get; set; }
    }
}
