/*
 * Data objects built on this class raise property-change events and keep a list of IDs that may
 * access them. Share and MakePublic call MarkAsDirty before changing that list, and HasAccess
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;
using GarreVex.Windows.DataBaseObjects;

namespace GarreVex.Windows.DataAccessLayer
{
    public class ObservableDataBaseObject : ChangableObject, INotifyPropertyChanged, IAccessRestricted {
        public static int counter = 0;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public List<string> AllowedIDs { get; set; } = new List<string>();

        /// <summary>
        /// Access is granted if the list holds the id, a null entry or "all". A null list denies
        /// every id.
        /// </summary>
        public virtual bool HasAccess(string id) {
            return AllowedIDs != null &&
                (AllowedIDs.Contains(id) || AllowedIDs.Contains(null) || AllowedIDs.Contains("all"));
        }

        public void Share(IEnumerable<string> ids) {
            // A null list is recreated before appending, and duplicate IDs are kept.
            MarkAsDirty();
            (AllowedIDs = AllowedIDs ?? new List<string>()).AddRange(ids);
        }

        public void MakePublic() {
            MarkAsDirty();
            // Replaces any earlier IDs with only "all", which HasAccess accepts for every id.
            AllowedIDs = new List<string> {"all"};
        }
    }
}
