/*
 * Maps Unity quality levels, found by name in QualitySettings.names, to the fixed Level numbers 1
 * to 6 and back. Both lookup tables are shared statically and built on the first Current or Set
 * call. Increase and Decrease step Unity's level directly. They pass the expensive-changes flag as
 * whether Current is Beautiful (Increase) or Fantastic (Decrease).
 */
using UnityEngine;

namespace BelleBex.Util
{
	public class Quality
	{
		public enum Level {
			Fastest=1,
			Fast,
			Simple,
			Good,
			Beautiful,
			Fantastic
		}

		static bool _initialized = false;
		/// <summary>
		/// Indexed by Unity level index and gives the Level number; unmatched names stay 0.
		/// </summary>
		static int[]	   _nameIndexToQuality;
		/// <summary>
		/// Indexed by Level number and gives the Unity level index; slot 0 is unused.
		/// </summary>
		static int[]	   _qualityToNameIndex;

		public static int Current() {
			if (!_initialized) {
				Initialize ();
			}
			int levelIndex = QualitySettings.GetQualityLevel ();
			// Example: with names in Unity's default order, index 3 ("Good") returns 4.
			return _nameIndexToQuality [levelIndex];
		}

		public static void Set(int quality) {
			if (!_initialized) {
				Initialize ();
			}
			// A quality outside 0 to 6 throws IndexOutOfRangeException; a Level with no matching
			// name maps to index 0.
			int qualityIndex = _qualityToNameIndex [quality];
			Debug.Log (string.Format ("QUALITY SETTINGS: Set to {0}", qualityIndex));
			QualitySettings.SetQualityLevel (qualityIndex, true);
		}

		public static void Increase() {
			bool isMax = Current () == (int)Level.Beautiful;
			Debug.Log ("QUALITY INCREASE");
			QualitySettings.IncreaseLevel (isMax);
		}

		public static void Decrease() {
			bool isMin = Current () == (int)Level.Fantastic;
			Debug.Log ("QUALITY DECREASE");
			QualitySettings.DecreaseLevel (isMin);
		}

		static void Initialize() {
			_nameIndexToQuality = new int[6];
			_qualityToNameIndex = new int[7]; // one-based index

			string[] qualityLevelNames = QualitySettings.names;
			if (qualityLevelNames.Length != 6) {
				// A mismatch is only logged; setup goes on with whichever names match.
				Log.Error ("Missing all quality types");
			}

			for (int i = 0; i < qualityLevelNames.Length; ++i) {
				switch (qualityLevelNames[i]) {
				case "Fastest": 
					_nameIndexToQuality[i] = (int)Level.Fastest; 
					_qualityToNameIndex[(int)Level.Fastest] = i;
					break;
				case "Fast":
					_nameIndexToQuality[i] = (int)Level.Fast;
					_qualityToNameIndex[(int)Level.Fast] = i;
					break;
				case "Simple": 
					_nameIndexToQuality[i] = (int)Level.Simple; 
					_qualityToNameIndex[(int)Level.Simple] = i;
					break;
				case "Good":
					_nameIndexToQuality[i] = (int)Level.Good;
					_qualityToNameIndex[(int)Level.Good] = i;
					break;
				case "Beautiful":
					_nameIndexToQuality[i] = (int)Level.Beautiful;
					_qualityToNameIndex[(int)Level.Beautiful] = i;
					break;
				case "Fantastic": 
					_nameIndexToQuality[i] = (int)Level.Fantastic; 
					_qualityToNameIndex[(int)Level.Fantastic] = i;
					break;
				}
			}

			// Set only after both tables are filled, so a run that throws is retried on the next
			// call.
			_initialized = true;
		}
	}
}
