/*
 * Shows the earth's remaining health as a horizontal fill bar. Every frame, Update turns the
 * health percent into a target fill width in m_Value. It then moves the drawn width,
 * TransitoryValue, toward that target at ProgressSpeed pixels per second and resizes the fill rect
 * and the optional percent text to match. Value and the increment methods work in whole percents
 * of the full width.
 */
using UnityEngine;
using UnityEngine.UI;
using ProgressBar.Utils;

namespace ProgressBar
{
	public class EarthProgressBar : MonoBehaviour, IIncrementable, IDecrementable
	{

		#region Variables

		#region private

		[SerializeField]
		RectTransform m_FillRect;

		/// <summary>
		/// Created on the first read of FillerInfo from the fill rect's width at that moment, so
		/// later resizes of the rect don't change MaxWidth.
		/// </summary>
		FillerProperty m_FillerInfo;
		ProgressValue m_Value;

		[SerializeField]
        Text m_AttachedText;

		float m_XOffset = float.NaN;
		#endregion

		#region public 

		[Range(1,1000)]
		public int ProgressSpeed;

		public bool TriggerOnComplete;

        [SerializeField]
        OnCompleteEvent OnCompleteMethods;

		#endregion

		#endregion


		#region Property

		public FillerProperty FillerInfo
		{
			get
			{
				if (m_FillerInfo == null)
				{
					m_FillerInfo = new FillerProperty(0,m_FillRect.rect.width);
				}
				return m_FillerInfo;
			}
		}

		public float Value
		{
			get
			{
				return Mathf.Round((m_Value.AsFloat / m_FillerInfo.MaxWidth) * 100);
			}

			set
			{
				SetFillerSizeAsPercentage(value);
			}
		}

		public float TransitoryValue { get; private set; }

		public bool isDone
		{
			get
			{
				return m_Value.AsFloat == m_FillerInfo.MaxWidth;
			}
		}

		public bool isPaused
		{
			get
			{
				return TransitoryValue == m_Value.AsFloat;
			}

		}

		public float XOffset
		{
			get
			{
				if(float.IsNaN(m_XOffset))
				{
					// Centers the fill in the bar: a 220-wide bar around a 200-wide fill gives 10.
					// NaN means not computed yet.
					m_XOffset = (transform.GetComponent<RectTransform>().rect.width - m_FillRect.rect.width) / 2;
				}
				return m_XOffset;
			}
		}

		#endregion

		void OnEnable ()
		{
			SetFillerSize (0);
			m_Value = new ProgressValue(0, FillerInfo.MaxWidth);
		}

		void Update ()
		{
			SetFillerSizeAsPercentage(EarthDamage.getEarthPercentHP());
			if (TransitoryValue != m_Value.AsFloat) {

				float rest = m_Value.AsFloat - TransitoryValue;

				if (rest > 0)
				{

					// With ProgressSpeed 100 and a 0.02 s frame, the drawn width moves 2 pixels
					// and stops at the target rather than passing it.
					TransitoryValue += ProgressSpeed * Time.deltaTime;

					if (TransitoryValue > m_Value.AsFloat)
					{
						TransitoryValue = m_Value.AsFloat;
					}

				} 

				else if (rest < 0)
				{					
					TransitoryValue -= ProgressSpeed * Time.deltaTime;
					if (TransitoryValue < m_Value.AsFloat)
					{
						TransitoryValue = m_Value.AsFloat;
					}
				}

				if (TransitoryValue >= FillerInfo.MaxWidth)
				{
					TransitoryValue = FillerInfo.MaxWidth;
				} 

				else if (TransitoryValue < 0)
				{
					TransitoryValue = 0;
				}



				SetFillerSize (TransitoryValue);

				// The outer check skips frames where the drawn width already equals the target, so
				// this fires once, on the frame the bar catches up at full width.
				if (TriggerOnComplete && isPaused && isDone)
				{
					OnComplete ();
				}

			}		
		}

		public void SetFillerSize (float Width)
		{
			if (m_AttachedText)
			{
				m_AttachedText.text = Mathf.Round(Width / FillerInfo.MaxWidth*100).ToString()+" %";
			}
			
			m_FillRect.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Left, XOffset, Width);
		}

		public void SetFillerSizeAsPercentage (float Percent)
		{
			// Converts percent to pixels: 75 percent of a 200-wide fill is 150. The clamps below
			// go back through the Value setter, which calls this method again with 0 or 100.
			m_Value.Set(FillerInfo.MaxWidth * Percent/100);

            if (Value < 0)
            {
                Value = 0;
            }

            if (Value > 100)
            {
                Value = 100;
            }
		}

	
		public void OnComplete ()
		{		
			OnCompleteMethods.Invoke();
		}

		public void IncrementValue (float inc)
		{
			Value += inc;

			if (Value > 100)
			{
				Value = 100;
			}
		}

		public void DecrementValue (float dec)
		{
			Value -= dec;

			if (Value < 0)
			{
				Value = 0;
			}
		}

	}
}
