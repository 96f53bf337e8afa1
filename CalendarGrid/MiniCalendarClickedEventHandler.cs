using System;

namespace CalendarGrid
{
    /// <summary>
    /// EventArgs class containing the selected DateTime data.
    /// </summary>
    public class MiniCalendarClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so the picked day cannot change after the event is raised.
        /// </summary>
        private DateTime selectedDateTime;

        /// <summary>
        /// Constructs a MiniCalendarClickedEventArgs instance.
        /// </summary>
        /// <param name="eDateTime">The selected DateTime</param>
        public MiniCalendarClickedEventArgs(DateTime eDateTime)
        {
            selectedDateTime = eDateTime;
        }

        /// <summary>
        /// A published variable that will tell the program what year, month and day was selected by the user on the mini-calendar.
        /// </summary>
        /// <remarks>
        /// This is a property.
        /// </remarks>
        public DateTime SelectedDateTimeReturner
        {
            // DateTime is a value type, so callers get their own copy and cannot alter the stored
            // date through it.
            get { return selectedDateTime; }
        }
    }

    /// <summary>
    /// Subscribers read SelectedDateTimeReturner from the args parameter to learn the picked day.
    /// </summary>
    public delegate void MiniCalendarClickedEventHandler(Object sender, MiniCalendarClickedEventArgs e1);
}
