using System;

namespace CalendarGrid
{
    /// <summary>
    /// EventArgs class containing the selected DateTime data.
    /// </summary>
    public class SelectedDateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only in the constructor; the args are immutable once created.
        /// </summary>
        private DateTime eeDateTime;

        /// <summary>
        /// Constructs a SelectedDateChangedEventArgs instance.
        /// </summary>
        /// <param name="eDateTime">The selected DateTime</param>
        public SelectedDateChangedEventArgs(DateTime eDateTime)
        {
            eeDateTime = eDateTime;
        }
        public DateTime EDateTime
        {
            get { return eeDateTime; }
        }
    }

    /// <summary>
    /// Same shape as the double-click handler, but signals a change of selection.
    /// </summary>
    public delegate void SelectedDateChangedEventHandler(Object sender, SelectedDateChangedEventArgs e);
}
