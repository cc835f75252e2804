// Stand-in for the progress bar asset's utilities (ProgressBar.Utils) that EarthProgressBar builds on.
using UnityEngine.Events;

namespace ProgressBar.Utils {
	public class FillerProperty {
		public float MinWidth, MaxWidth;

		public FillerProperty (float min, float max) {
			MinWidth = min;
			MaxWidth = max;
		}
	}

	public class ProgressValue {
		float m_Value;
		public float MaxValue;

		public ProgressValue (float value, float max) {
			m_Value = value;
			MaxValue = max;
		}

		public float AsFloat => m_Value;

		public void Set (float value) {
			m_Value = value;
		}
	}

	public interface IIncrementable {
		void IncrementValue (float inc);
	}

	public interface IDecrementable {
		void DecrementValue (float dec);
	}

	public class OnCompleteEvent : UnityEvent {
	}
}
