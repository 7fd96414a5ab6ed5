/*
 * Watches the project's levels for changes. The constructor records a snapshot of id, elevation
 * and name for each floor that has a level. GetChangedFloorLevels clears the cached BIMFloors and
 * rebuilds the list. It returns the new list and makes it the snapshot only when it differs from
 * the last one, and returns null otherwise.
 */
using Autodesk.Revit.DB;
using MibeRio.LDBIM.Import;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MibeRio.EaoRevit
{
	public class FloorObserver
	{
		private readonly Document _document;
		private IEnumerable<MibeRio.EaoRevit.Common.XML.FloorLevel> _lastFloorLevels;
		private BIMFloors _floorsFromRevit = null;

		public FloorObserver(Document document)
		{
			_document = document;
			_lastFloorLevels = GetFloorLevels();
		}

		/// <summary>
		/// Built lazily and cached; only GetChangedFloorLevels clears it, so other calls to
		/// GetFloorLevels may reuse an older read.
		/// </summary>
		internal BIMFloors FloorsFromRevit
		{
			get
			{
				if (_floorsFromRevit == null)
				{
					_floorsFromRevit = new BIMFloors();
					_floorsFromRevit.FillFrom(_document, null, null);
					return _floorsFromRevit;
				}
				return _floorsFromRevit;
			}
		}

		public Document Document => _document;

		public IEnumerable<MibeRio.EaoRevit.Common.XML.FloorLevel> GetFloorLevels()
		{
			BIMFloors floorsFromRevit = FloorsFromRevit;
			var ret = new List<MibeRio.EaoRevit.Common.XML.FloorLevel>();
			foreach (BIMFloor bimFloor in floorsFromRevit.GetFloors())
			{
				if (bimFloor.RevitLevelID != null)
				{
					Level floorLevel = bimFloor.RevitLevel;
					Guid floorLevelId = Helper.GetIfcGuid(floorLevel);
					// A missing level gives elevation 0 and a null name.
					var level = new MibeRio.EaoRevit.Common.XML.FloorLevel(floorLevelId, floorLevel?.Elevation ?? 0, floorLevel?.Name);
					ret.Add(level);
				}
			}
			return ret;
		}

		public IEnumerable<MibeRio.EaoRevit.Common.XML.FloorLevel> GetChangedFloorLevels()
		{
			_floorsFromRevit = null;
			IEnumerable<MibeRio.EaoRevit.Common.XML.FloorLevel> latestFloorLevels = GetFloorLevels();
			if (FloorLevelsDiffer(latestFloorLevels, _lastFloorLevels))
			{
				_lastFloorLevels = latestFloorLevels;
				return latestFloorLevels;
			}
			return null;
		}

		/// <summary>
		/// Compares in order, pair by pair, so the same levels in another order count as a change,
		/// as does any exact elevation difference.
		/// </summary>
		private static bool FloorLevelsDiffer(IEnumerable<MibeRio.EaoRevit.Common.XML.FloorLevel> first, IEnumerable<MibeRio.EaoRevit.Common.XML.FloorLevel> second)
		{
			if (first.Count() != second.Count()) return true;
			var differences = first.Zip(second, (a, b) =>
			{
				if (a.Id != b.Id) return true;
				if (a.ElevationInFeet != b.ElevationInFeet) return true;
				if (a.Name != b.Name) return true;
				return false;
			});
			return differences.Any(b => b);
		}
	}
}
