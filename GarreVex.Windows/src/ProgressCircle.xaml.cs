/*
 * Command parameter naming a progress-circle change and carrying its value.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace GarreVex.Windows
{
    public class ProgressCircleCommandParam
    {
        /// <summary>
        /// Inside this class, Task means the nested enum, not System.Threading.Tasks.Task.
        /// </summary>
        public ProgressCircleCommandParam(Task task, int ivalue)
        {
            this.task = task;
            this.ivalue = ivalue;
        }
        /// <summary>
        /// Each constructor fills only its own value field. The others keep defaults (0,
        /// Visibility.Visible, false), and nothing ties the chosen task to the field that was
        /// filled.
        /// </summary>
        public ProgressCircleCommandParam(Task task, Visibility vvalue)
        {
            this.task = task;
            this.vvalue = vvalue;
        }
        public ProgressCircleCommandParam(Task task, bool bvalue)
        {
            this.task = task;
            this.bvalue = bvalue;
        }
        public enum Task
        {
            ChangeState, ChangeVisiblity, ChangePercentage
        }
        public Task task;
        public int ivalue;
        public Visibility vvalue;
        public bool bvalue;
    }
}
