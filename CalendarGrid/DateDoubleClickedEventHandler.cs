using System;

namespace CalendarGrid
{
    /// <summary>
    /// EventArgs class containing the double-clicked DateTime data.
    /// </summary>
    public class DateDoubleClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the date passed at construction; there is no setter, so handlers all see the same
        /// value for one raise.
        /// </summary>
        private DateTime eeDateTime;

        /// <summary>
        /// Constructs a DateDoubleClickedEventArgs instance.
        /// </summary>
        /// <param name="eDateTime">The selected DateTime</param>
        public DateDoubleClickedEventArgs(DateTime eDateTime)
        {
            eeDateTime = eDateTime;
        }
        public DateTime EDateTime
        {
            get { return eeDateTime; }
        }
    }

    /// <summary>
    /// Handlers receive the control as sender and read the clicked date from EDateTime.
    /// </summary>
    public delegate void DateDoubleClickedEventHandler(Object sender, DateDoubleClickedEventArgs e2);
}
