/*
 * Provides a change-tracked base object that reports no changes until it is marked loaded. A
 * database load marks it loaded, and so does ReportObjectCreation, which also marks it dirty.
 */
using GarreVex.Windows.DataBaseObjects;

namespace GarreVex.Windows.DataAccessLayer
{
	public class LazyLoadedObservableDataBaseObject : ObservableDataBaseObject, ILazyLoaded
	{
		bool loaded;

		protected void ReportObjectCreation()
		{
			loaded = true;
			MarkAsDirty();
		}
		public override void OnObjectLoadedFromDataBase()
		{
			loaded = true;
			base.OnObjectLoadedFromDataBase();
		}
		public bool IsFullyLoaded()
		{
			return loaded;
		}

		protected override bool EvaluateHasChanged()
		{
			if (!loaded)
				return false;
			return base.EvaluateHasChanged();
		}
	}
}
