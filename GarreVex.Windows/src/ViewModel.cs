using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace GarreVex.Windows
{
    /// <summary>
    /// An abstract view model
    /// </summary>
    public abstract class ViewModel : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// IDataErrorInfo implementation. Defaults to validation.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // WPF queries this indexer for each bound property; a null result means the
                // property is valid.
                return OnValidate(columnName);
            }
        }
        /// <summary>
        /// IDataErrorInfo implementation. Not implemented.
        /// </summary>
        /// <returns>A string "Not implemented. ViewModel.cs"</returns>
        public string Error
        {
            // Always returns this text, so callers reading Error always see a non-empty message.
            get { return "Not implemented. ViewModel.cs"; }
        }
        /// <summary>
        /// Runs validation for the view model
        /// </summary>
        /// <param name="propertyName">The name of the property to validate</param>
        /// <returns>The error message, Value is NULL if there is no error</returns>
        protected virtual string OnValidate(string propertyName)
        {
            var results = new Collection<ValidationResult>();
            var context = new ValidationContext(this)
            {
                MemberName = propertyName
            };
            // The whole object is validated with all attributes, and MemberName does not narrow
            // it. Results are filtered to the property below.
            bool valid = Validator.TryValidateObject(this, context, results, true);

            if (!valid)
            {
                // Several results may name the property; the first one is shown.
                var result = results.FirstOrDefault(x => x.MemberNames.Any(memberName => memberName == propertyName));

                if (result != null)
                {
                    return result.ErrorMessage;
                }
            }
            return null;
        }
    }
}
