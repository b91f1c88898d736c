/*
 * Keeps the registered days in order and treats each day's list position as its offset from the
 * start date, with Monday first. Clicks from any day go to the ClickReported callback. Setting a
 * new start date empties every day.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraTor.Controls.CalendarDay
{
    public class DaysManager : IDaysManager
    {
        private List<IDayManager> DayManagers { get; set; } = new List<IDayManager>();


        public DaysManager(Action<IDayManager, double> clickReportedAction)
        {
            ClickReported = clickReportedAction;
        }

        public Action<IDayManager, double> ClickReported { get; set; }

        public void DeregisterDay(IDayManager dayManager)
        {
            if (DayManagers.Contains(dayManager))
            {
                DayManagers.Remove(dayManager);
            }
        }

        public void RegisterDay(IDayManager dayManager)
        {
            // Duplicates are not checked, and a duplicate would shift every later index.
            DayManagers.Add(dayManager);
        }

        private DateTime StartDate { get; set; }
        public void SetStartDate (DateTime date)
        {
            StartDate = date;

            foreach (var day in DayManagers)
            {
                day.RemoveAll();
            }
        }

        public IDayManager GetByDate(DateTime date)
        {
            // Sunday (0) becomes 7, so the indexes run Monday 0 to Sunday 6. For example,
            // Wednesday (3) gives index 2. The day for that index must already be registered.
            int day = (int)date.DayOfWeek;
            if (day == 0)
            {
                day = 7;
            }

            return DayManagers[day - 1];
        }

        public DateTime GetDateByManager (IDayManager manager)
        {
            // A manager that is not registered gives -1, which returns the day before StartDate.
            int index = DayManagers.IndexOf(manager);
            return StartDate.AddDays(index);
        }

        public void ReportClick (IDayManager manager, double currentClick)
        {
            ClickReported?.Invoke(manager, currentClick);
        }


        public void ClearAll()
        {
            foreach (var manager in DayManagers)
            {
                manager.RemoveAll();
            }
        }
    }

    public interface IDaysManager
    {
        void RegisterDay(IDayManager dayManager);

        void DeregisterDay(IDayManager dayManager);

        void SetStartDate(DateTime date);

        IDayManager GetByDate(DateTime date);

        DateTime GetDateByManager(IDayManager manager);

        void ClearAll();

        void ReportClick(IDayManager dayManager, double currentClick);

        Action<IDayManager, double> ClickReported { get; set; }
    }
}
