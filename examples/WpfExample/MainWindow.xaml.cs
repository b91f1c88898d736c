/*
 * A WPF window with seven Day controls sharing one DaysManager, and an RTF toolbar registered with
 * the Notes box. DaysManager calls AddAppointment with the clicked day and the click's fraction of
 * the day. Appointment rewrites its time text on each ReportChange during a drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SyraTor.Controls.CalendarDay;

namespace WpfExample
{
    /// <summary>
    /// A week of days that adds a one-hour appointment where an empty slot is clicked, and a
    /// rich-text box driven by the toolbar.
    /// </summary>
    public partial class MainWindow : Window
    {
        readonly DaysManager days;

        public MainWindow()
        {
            InitializeComponent();
            days = new DaysManager(AddAppointment);
            foreach (var day in new[] { Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday })
                day.DaysManager = days;
            // Monday of the current week: DayOfWeek counts from Sunday = 0, so (d + 6) % 7 gives
            // the days since Monday. Wednesday 3 gives 2, and Sunday 0 gives 6.
            days.SetStartDate(DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7)));
            Toolbar.RegisterRichtTextBox(Notes);
        }

        void AddAppointment(IDayManager day, double fraction)
        {
            // The fraction is of 24 hours: 0.375 gives 09:00 on that day.
            var appointment = new Appointment(days.GetDateByManager(day).AddHours(fraction * 24));
            day.AddItem(appointment);
            // Called after AddItem, because RequestChange stays null until a container sets it.
            // The end is one hour later but no later than 1: a fraction of 0.98 gives an end of 1.
            appointment.RequestChange(fraction, Math.Min(1, fraction + 1 / 24.0));
        }
    }

    /// <summary>An item of a day whose times follow its drags.</summary>
    public class Appointment : UserControl, IAdornerContent
    {
        /// <summary>
        /// Fixed per instance, so GetIdentifier always returns the same value.
        /// </summary>
        readonly string id = Guid.NewGuid().ToString();
        readonly DateTime date;

        public Appointment(DateTime start)
        {
            // Kept at midnight so that fractions convert to times on that day.
            date = start.Date;
            Background = System.Windows.Media.Brushes.LightSteelBlue;
            Content = new TextBlock { Text = start.ToString("t") };
        }

        public Action<double, double> RequestChange { get; set; }

        public string GetIdentifier() => id;

        public bool GetManipulationAllowed() => true;

        public void ReportChange(double currentStart, double currentEnd)
        {
            ((TextBlock)Content).Text = $"{date.AddHours(currentStart * 24):t}-{date.AddHours(currentEnd * 24):t}";
        }

        public void ReportFinalChange(double currentStart, double currentEnd)
        {
            ReportChange(currentStart, currentEnd);
        }
    }

    public static class Program
    {
        /// <summary>
        /// WPF requires its UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            new Application().Run(new MainWindow());
        }
    }
}
